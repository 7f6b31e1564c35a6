/*
 * Vibrate calls Handheld.Vibrate whatever feedback type is passed.
 */
using UnityEngine;

public class HapticManager : Singleton<HapticManager>
{
    public enum FeedbackType
    {
        medium
    }

    public void Vibrate(FeedbackType type)
    {
        Handheld.Vibrate();
    }
}
