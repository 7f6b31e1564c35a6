/*
 * Base for level progress sliders. It writes the current and the next level number into two labels
 * at Start, and again on every LevelManager level change while enabled. Subclasses extend
 * Initialize to rebuild their own display.
 */
using UnityEngine;
using TMPro;

public abstract class ProgressSlider : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI currentLevelIndicator = default;
    [SerializeField]
    private TextMeshProUGUI nextLevelIndicator = default;

    public virtual void Initialize()
    {
        currentLevelIndicator.text = Singleton<LevelManager>.Instance.Level.ToString();
        // At level 4 the labels show 4 and 5.
        nextLevelIndicator.text = (Singleton<LevelManager>.Instance.Level + 1).ToString();
    }

    protected virtual void Start()
    {
        Initialize();
    }

    protected virtual void OnEnable()
    {
        Singleton<LevelManager>.Instance.OnLevelChange.AddListener(Initialize);
    }

    protected virtual void OnDisable()
    {
        if (Singleton<LevelManager>.Instance != null)
        {
            Singleton<LevelManager>.Instance.OnLevelChange.RemoveListener(Initialize);
        }
    }
}
