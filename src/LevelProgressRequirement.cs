/// <summary>
/// Holds one level's required progress; serializable so it appears in inspector lists.
/// </summary>
[System.Serializable]
public class LevelProgressRequirement
{
    public float RequiredProgress = 20f;
}
