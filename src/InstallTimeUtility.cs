/*
 * Remembers the first launch time: the first Awake stores the current Unix time in PlayerPrefs,
 * and every later Awake reads that stored value back instead.
 */
using UnityEngine;

public class InstallTimeUtility : MonoBehaviour
{
    public int InstallUnixSecondsTimestamp;

    private const string InstallTimePrefName = "InstallTime";

    private void Awake()
    {
        if (!PlayerPrefs.HasKey(InstallTimePrefName))
        {
            InstallUnixSecondsTimestamp = GetCurrentUnixSecondsTimestamp();
            PlayerPrefs.SetInt(InstallTimePrefName, InstallUnixSecondsTimestamp);
        }
        else
        {
            InstallUnixSecondsTimestamp = PlayerPrefs.GetInt(InstallTimePrefName);
        }
    }

    public int GetCurrentUnixSecondsTimestamp()
    {
        // Whole seconds since the Unix epoch in UTC, truncated to int.
        return (int)(System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1))).TotalSeconds;
    }
}
