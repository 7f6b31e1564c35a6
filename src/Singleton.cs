using UnityEngine;

/// <summary>
/// Gives access to the scene's one T: found the first time it is asked for and kept until it is
/// destroyed; null when the scene has none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }

            return instance;
        }
    }
}
