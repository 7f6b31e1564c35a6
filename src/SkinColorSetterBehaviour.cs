using UnityEngine;

/// <summary>
/// Colours its renderer with the active skin's colour for MeshCT. While IsActive it does so itself
/// at start and on every skin change; otherwise only when ChangeSkin is called.
/// </summary>
public class SkinColorSetterBehaviour : MonoBehaviour
{
    public enum SkinColorType
    {
        Segment,
        Bad,
        Hole_Perfect,
        Hole_Center,
        Segments_Random_Color
    }

    public SkinColorType MeshCT;
    public bool IsActive = true;

    private Renderer thisRenderer;

    private void Awake()
    {
        thisRenderer = GetComponent<Renderer>();
    }

    private void OnEnable()
    {
        Singleton<SkinsManager>.Instance.OnSkinChange.AddListener(OnSkinChange);
    }

    private void OnDisable()
    {
        if (Singleton<SkinsManager>.Instance != null)
        {
            Singleton<SkinsManager>.Instance.OnSkinChange.RemoveListener(OnSkinChange);
        }
    }

    private void Start()
    {
        OnSkinChange(Singleton<SkinsManager>.Instance.ActiveSkin);
    }

    private void OnSkinChange(Skin skin)
    {
        if (IsActive)
        {
            ChangeSkin(skin);
        }
    }

    public void ChangeSkin(Skin skin)
    {
        thisRenderer.sharedMaterial.color = skin.GetColor(MeshCT);
    }
}
