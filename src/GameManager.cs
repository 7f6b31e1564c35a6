using UnityEngine.Events;

/// <summary>
/// OnGameAwake fires when a level is set up and waits for the first touch, OnGameStart when play
/// begins; EndGame leaves Running.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    public GameState State;

    public UnityEvent OnGameAwake = new UnityEvent();
    public UnityEvent OnGameStart = new UnityEvent();
    public UnityEvent OnGameResume = new UnityEvent();

    public void AwakeGame()
    {
        State = GameState.Awake;
        OnGameAwake.Invoke();
    }

    public void StartGame()
    {
        State = GameState.Running;
        OnGameStart.Invoke();
    }

    public void EndGame()
    {
        State = GameState.Ended;
    }
}
