/*
 * Handles the look of the player ball. Awake caches its renderers, original trail colour, starting
 * scale, the input panel and the SegmentBreakerBehaviour above it. OnEnable subscribes to game,
 * stack, perfect and input events, and OnDisable removes those listeners. Holding input stretches
 * the ball and shows a skin-coloured trail and particles, and releasing reverses this. Perfect
 * mode swaps the mesh colour type, death hides the mesh, and resume or awake shows it again.
 */
using DG.Tweening;
using UnityEngine;
using Belnolio.Panels;

public class SphereBehaviour : MonoBehaviour
{
    public ParticleSystem[] TrailParticleSystems;

    private MeshRenderer thisMeshRenderer;
    private TrailRenderer thisTrailRenderer;
    private SegmentBreakerBehaviour segmentBreaker;

    private InputPanel inputPanel;
    private Vector3 startingScale;

    /// <summary>
    /// Stretched shape tweened to while input is held.
    /// </summary>
    private Vector3 targetDashingScale = new Vector3(1.1f, 1.95f, 1.1f);
    /// <summary>
    /// Flattened shape that Update eases toward when a delayed death is pending during input.
    /// </summary>
    private Vector3 targetSquishedScale = new Vector3(1.7f, 1.1f, 1.7f);
    private Color startTrailColor;
    private SkinColorSetterBehaviour thisSkinColorSetter;

    private void Awake()
    {
        thisSkinColorSetter = GetComponent<SkinColorSetterBehaviour>();
        thisTrailRenderer = GetComponent<TrailRenderer>();
        thisMeshRenderer = GetComponent<MeshRenderer>();
        // Kept so HideTrail can restore the trail's original colour.
        startTrailColor = thisTrailRenderer.startColor;

        inputPanel = PanelManager.GetPanel<InputPanel>();

        startingScale = transform.localScale;
        segmentBreaker = GetComponentInParent<SegmentBreakerBehaviour>();
    }

    private void OnEnable()
    {
        Singleton<GameManager>.Instance.OnGameAwake.AddListener(OnGameAwake);
        Singleton<GameManager>.Instance.OnGameResume.AddListener(OnGameResume);
        Singleton<GameManager>.Instance.OnGameStart.AddListener(OnGameStart);
        Singleton<StackFallManager>.Instance.OnSegmentBroke.AddListener(OnSegmentBroke);
        Singleton<StackFallManager>.Instance.OnFinishReached.AddListener(OnFinishReach);
        Singleton<StackFallManager>.Instance.OnDie.AddListener(OnDie);
        Singleton<PerfectManager>.Instance.OnPerfectStart.AddListener(OnPerfectStart);
        Singleton<PerfectManager>.Instance.OnPerfectEnd.AddListener(OnPerfectEnd);

        if (inputPanel != null)
        {
            inputPanel.OnInputEnd.AddListener(OnInputEnd);
            inputPanel.OnInputStart.AddListener(OnInputStart);
        }
    }

    private void OnPerfectStart()
    {
        thisSkinColorSetter.MeshCT = SkinColorSetterBehaviour.SkinColorType.Hole_Perfect;
        thisSkinColorSetter.ChangeSkin(Singleton<SkinsManager>.Instance.ActiveSkin);
    }

    private void OnPerfectEnd()
    {
        thisSkinColorSetter.MeshCT = SkinColorSetterBehaviour.SkinColorType.Hole_Center;
        thisSkinColorSetter.ChangeSkin(Singleton<SkinsManager>.Instance.ActiveSkin);
    }

    private void OnDisable()
    {
        // Null-conditional calls let this run when a singleton's Instance is already null.
        Singleton<GameManager>.Instance?.OnGameAwake.RemoveListener(OnGameAwake);
        Singleton<GameManager>.Instance?.OnGameResume.RemoveListener(OnGameResume);
        Singleton<GameManager>.Instance?.OnGameStart.RemoveListener(OnGameStart);
        Singleton<StackFallManager>.Instance?.OnSegmentBroke.RemoveListener(OnSegmentBroke);
        Singleton<StackFallManager>.Instance?.OnFinishReached.RemoveListener(OnFinishReach);
        Singleton<StackFallManager>.Instance?.OnDie.RemoveListener(OnDie);
        Singleton<PerfectManager>.Instance?.OnPerfectStart.RemoveListener(OnPerfectStart);
        Singleton<PerfectManager>.Instance?.OnPerfectEnd.RemoveListener(OnPerfectEnd);

        if (inputPanel != null)
        {
            inputPanel.OnInputEnd.RemoveListener(OnInputEnd);
            inputPanel.OnInputStart.RemoveListener(OnInputStart);
        }

        if (Singleton<LevelManager>.Instance != null)
        {
            Singleton<LevelManager>.Instance.OnLevelChange.RemoveListener(OnLevelChange);
        }
    }

    private void ShowTrailParticles(bool isEnabled)
    {
        for (int i = 0; i < TrailParticleSystems.Length; i++)
        {
            var emission = TrailParticleSystems[i].emission;
            emission.enabled = isEnabled;

            var mainModule = TrailParticleSystems[i].main;
            // Particles always take the skin's Hole_Center colour, refreshed on each toggle.
            mainModule.startColor = Singleton<SkinsManager>.Instance.ActiveSkin.GetColor(SkinColorSetterBehaviour.SkinColorType.Hole_Center);
        }
    }

    private void ShowTrail()
    {
        var color = Singleton<SkinsManager>.Instance.ActiveSkin.GetColor(SkinColorSetterBehaviour.SkinColorType.Hole_Center);
        thisTrailRenderer.startColor = color;
        // Color is a struct, so clearing alpha on the copy only affects the end colour: the trail
        // fades from the skin colour to transparent over 0.5 s.
        color.a = 0;
        thisTrailRenderer.endColor = color;
        thisTrailRenderer.time = 0.5f;
    }

    private void HideTrail()
    {
        var color = startTrailColor;

        thisTrailRenderer.startColor = color;
        color.a = 0f;
        thisTrailRenderer.endColor = color;
        // A shorter 0.2 s trail in the original colour while not dashing.
        thisTrailRenderer.time = 0.2f;
    }

    private void OnGameStart()
    {
        HideTrail();
    }

    private void OnGameResume()
    {
        thisMeshRenderer.enabled = true;
    }

    private void OnGameAwake()
    {
        thisMeshRenderer.enabled = true;
    }

    bool hasInputStarted = false;

    private void OnInputStart(Vector2 pos)
    {
        ShowTrailParticles(true);
        ShowTrail();
        hasInputStarted = true;
        // DOKill(true) completes running tweens first, so a pending shrink snaps to its end scale
        // before the 0.55 s stretch starts.
        transform.DOKill(true);

        transform.DOScale(targetDashingScale, 0.55f);
    }

    private void OnInputEnd(Vector2 pos)
    {
        ShowTrailParticles(false);
        HideTrail();
        hasInputStarted = false;
        // DOKill() without completing leaves the ball at its current scale, from which it tweens
        // back to the starting scale in 0.35 s.
        transform.DOKill();

        transform.DOScale(startingScale, 0.35f);
    }

    private void OnDie(Vector3 position)
    {
        // Only the mesh is hidden, and the trail and particles are left as they are.
        thisMeshRenderer.enabled = false;
    }

    private void OnFinishReach(Vector3 position)
    {
    }

    private void OnLevelChange()
    {
    }

    private void OnSegmentBroke(Vector3 position)
    {
    }

    private void OnCollisionStay(Collision collision)
    {
    }

    private void UpdateScaleAccordingToDelayedDeath()
    {
        if (segmentBreaker.HasDelayedDeath)
        {
            if (hasInputStarted)
            {
                transform.DOKill();

                // Moves 10% of the remaining way each frame, so the squash speed depends on frame
                // rate; killing tweens first stops the stretch tween from fighting it.
                transform.localScale = Vector3.Lerp(transform.localScale, targetSquishedScale, 0.1f);
            }
        }
    }

    private void Update()
    {
        UpdateScaleAccordingToDelayedDeath();
    }
}
