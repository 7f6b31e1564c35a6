/// <summary>
/// The game's phases, set by GameManager's AwakeGame, StartGame and EndGame.
/// </summary>
public enum GameState
{
    Awake,
    Running,
    Ended
}
