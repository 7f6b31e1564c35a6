using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Each level takes the next skin of the list, round and round; OnSkinChange fires when the level
/// changes.
/// </summary>
public class SkinsManager : Singleton<SkinsManager>
{
    public List<Skin> Skins = new List<Skin>();

    public UnityEvent<Skin> OnSkinChange = new UnityEvent<Skin>();

    public Skin ActiveSkin
    {
        get { return Skins[(Singleton<LevelManager>.Instance.Level - 1) % Skins.Count]; }
    }

    private void OnEnable()
    {
        Singleton<LevelManager>.Instance.OnLevelChange.AddListener(OnLevelChange);
    }

    private void OnDisable()
    {
        if (Singleton<LevelManager>.Instance != null)
        {
            Singleton<LevelManager>.Instance.OnLevelChange.RemoveListener(OnLevelChange);
        }
    }

    private void OnLevelChange()
    {
        OnSkinChange.Invoke(ActiveSkin);
    }
}
