/*
 * Each physics step, this component gathers the colliders inside a small sphere just below itself
 * and handles each one. A "finish" collider completes the level. Touching an obstacle flags a
 * death. The front segment of a stack is broken, blown apart into pieces and hidden. An obstacle
 * hit before any segment was broken kills at once; otherwise a 0.1 or 0.2 second grace period runs
 * before StackFallManager's Die is called. InputPanel input-start events set the grace length, and
 * input-end events go to the cutter. Splashes and decals are left on jump platforms and the finish
 * at most every 0.1 seconds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Belnolio.Panels;
using static SkinColorSetterBehaviour;

public class SegmentBreakerBehaviour : MonoBehaviour
{
    // Instances
    private bool isDead => StackFallManager.Instance.IsDead;

    public ExampleUseof_MeshCut Cutter;
    /// <summary>
    /// Grace length picked by GetDelayDeathTime when a delayed death begins.
    /// </summary>
    private float DeathDelay;
    public ParticleSystem NearMissParticles;
    public AudioClip NearMissSound;
    /// <summary>
    /// Gates both obstacle/segment handling in ProcessCollision and the delayed-death check in
    /// FixedUpdate.
    /// </summary>
    public bool IsBreakingSegments;
    private bool ShouldContinueBreaking;
    private bool hasTouchedTheTower;
    public bool ShouldLeaveDecalsAndSplashes;
    bool shouldLeaveDecals = true;
    public ParticleSystem LittleSplash;
    public GameObject Decal;
    public bool HasDelayedDeath;
    /// <summary>
    /// Reset at the start of each overlap pass. Once HasDelayedDeath is set, FixedUpdate skips that
    /// pass, so the flag stays true until Die.
    /// </summary>
    bool collidedWithObstacle;
    float startDelayingDeathTime;

    // Inner variables
    float previousDecalTime;
    float timeInputStarted;

    private bool shouldCheckForNearMiss;
    /// <summary>
    /// The sphere is centred 1.3 units below the transform with radius 0.1, and is shared by the
    /// near-miss check and the collision pass.
    /// </summary>
    private Vector3 overlapOffset = new Vector3(0, -1.3f, 0);
    private float sphereCastRadius = 0.1f;
    private float nearMissPerfectBonus = 0.15f;
    /// <summary>
    /// Compared with a strict greater-than, so near misses start at a multiplier of 5.
    /// </summary>
    private int minimumHitCountBeforeNearMiss = 4;

    private InputPanel inputPanel;

    private void Awake()
    {
        inputPanel = PanelManager.GetPanel<InputPanel>();
    }

    private void Start()
    {
    }

    /// <summary>
    /// Example: input began 0.15 s ago, giving a 0.2 s grace; input began 0.5 s ago, giving 0.1 s.
    /// </summary>
    float GetDelayDeathTime()
    {
        if (Time.time - timeInputStarted < 0.2f)
            return .2f;
        return .1f;
    }

    void PerformNearMiss()
    {
        PanelManager.GetPanel<NearMissPanel>().Open();
        PerfectManager.Instance.UpdatePerfect(nearMissPerfectBonus);
        NearMissParticles.Play();
        PanelManager.GetPanel<PerfectPanel>().NearMiss();
        AudioManager.Instance.PlayOneShot(NearMissSound, AudioManager.AudioType.sfx_snd);
        HapticManager.Instance.Vibrate(HapticManager.FeedbackType.medium);
    }

    private void OnEnable()
    {
        HasDelayedDeath = false;

        // Listeners are added only when Awake found the panel; OnDisable removes the same pair.
        if (inputPanel != null)
        {
            inputPanel.OnInputEnd.AddListener(OnInputEnd);
            inputPanel.OnInputStart.AddListener(OnInputStart);
        }
        
    }
    private void OnDisable()
    {
        if (inputPanel != null)
        {
            inputPanel.OnInputEnd.RemoveListener(OnInputEnd);
            inputPanel.OnInputStart.RemoveListener(OnInputStart);
        }

        HasDelayedDeath = false;
        startDelayingDeathTime = Time.time;
    }

    void OnInputStart(Vector2 position)
    {
        timeInputStarted = Time.time;
    }

    void OnInputEnd(Vector2 position)
    {
        Cutter.PressEnd();
    }

	bool IsObstacle(Collider other)
    {
        // True only when the collider has a SkinColorSetterBehaviour whose MeshCT is Bad.
        return other.GetComponent<SkinColorSetterBehaviour>() != null && other.GetComponent<SkinColorSetterBehaviour>().MeshCT == SkinColorType.Bad;
    }
    bool IsJumpTrigger(Collider other)
    {
        return other.tag == "Jump Trigger";
    }

    public void ResetDelayedDeath()
	{
        HasDelayedDeath = false;
    }

    /// <summary>
    /// Needs both a broken segment (or Die) and a StopProcessingCollisions call; whichever comes
    /// second is the one that turns breaking off.
    /// </summary>
    void TryToStopBreakingSegments()
    {
        if (hasTouchedTheTower && !ShouldContinueBreaking)
            IsBreakingSegments = false;
    }

    public void CheckForNearMissIfNecessary()
    {
        if (StackFallManager.Instance.GetScoreMultiplier() > minimumHitCountBeforeNearMiss && !isDead)
            CheckForNearMiss();
    }

    void CheckForNearMiss()
    {
        Collider[] hitColliders = Physics.OverlapSphere(transform.position + overlapOffset, sphereCastRadius);
        // Clears the same flag the collision pass uses. Because of the break, one call plays at
        // most one near miss.
        collidedWithObstacle = false;

        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (IsObstacle(hitColliders[i]))
            {
                PerformNearMiss();
                break;
            }
        }
    }

    public void StopProcessingCollisions()
    {
        ShouldContinueBreaking = false;
        TryToStopBreakingSegments();
    }

	public void StartProcessingCollisions()
	{
		// Clearing this means an obstacle hit before the next broken segment kills at once instead
		// of after a delay.
		hasTouchedTheTower = false;
		ShouldContinueBreaking = true;
        IsBreakingSegments = true;
    }

    void TryToPlayFinishParticles(Collider other)
	{
        // Plays the first ParticleSystem found under the finish object, and does not restart it if
        // it is already playing.
        ParticleSystem finishParticles = other.GetComponentInChildren<ParticleSystem>();

        if (finishParticles != null && !finishParticles.isPlaying)
            finishParticles.Play();
    }

    void CheckIfFinish(Collider other)
	{
		if (other.gameObject.tag == "finish")
		{
            StackFallManager.Instance.CompleteLevel(other.gameObject.transform.position);
			TryToPlayFinishParticles(other);
		}
	}

    void TryToBreakSegment(Collider other)
	{
        // Skipped once any obstacle has been seen earlier in this pass, or while a delayed death
        // is pending.
        if (!IsJumpTrigger(other) && !IsObstacle(other) && !collidedWithObstacle && !HasDelayedDeath)
		{
            SegmentBehaviour segment = other.GetComponentInParent<SegmentBehaviour>();

            // Only the front segment, the one with no PreviousSegment, can break.
            if (segment != null && segment.PreviousSegment == null)
            {
                hasTouchedTheTower = true;
                TryToStopBreakingSegments();

                StackFallManager.Instance.BreakSegment(segment);

                PutSplashParticles(transform.position);
                DestroySegment(segment.gameObject);
            }
		}
	}

    void TryToDie(Collider other)
	{
        if (IsObstacle(other))
            collidedWithObstacle = true;
	}

	void ProcessCollision(Collider other)
	{
        // Runs ahead of the IsBreakingSegments gate, so the finish is detected even while breaking
        // is off.
        CheckIfFinish(other);

        if (IsBreakingSegments)
		{
            // Both checks run per collider in array order. A segment visited before an obstacle in
            // the same pass can still break.
            TryToDie(other);
            TryToBreakSegment(other);
        }

        // Throttles splashes and decals to one per 0.1 seconds.
        if (ShouldLeaveDecalsAndSplashes && (Time.time - previousDecalTime > .1f))
        {
            if (other.transform.tag == "Jump Platform" || other.tag == "finish")
            {
                if (!isDead)
                {
                    PutDecalAndSplash(other.transform);
                    previousDecalTime = Time.time;
                }
            }
        }
    }

    void PutSplashParticles(Vector3 pos)
	{
        LittleSplash.transform.position = pos;
        // Changing sharedMaterial recolours every renderer that uses that material, not just this
        // splash.
        LittleSplash.GetComponent<Renderer>().sharedMaterial.color = SkinsManager.Instance.ActiveSkin.GetColor(SkinColorType.Segment);

        LittleSplash.Play();
    }

    Vector3 GetRaycastPositionBelow()
    {
        Vector3 pos = Vector3.zero;
        RaycastHit hitInfo = new RaycastHit();

        // The ray starts 1 unit above the transform and reaches 10 units down on the Default
        // layer; on a miss the result stays Vector3.zero.
        if (Physics.Raycast(new Ray(transform.position + Vector3.up, Vector3.down), out hitInfo, 10, LayerMask.GetMask("Default")))
        {
            pos = hitInfo.point;
        }
        return pos;
    }

    void PutDecal(Vector3 pos, Transform decalParent)
    {
        Transform decal = Instantiate(this.Decal, pos, this.Decal.transform.rotation).transform;
        // Keeps the prefab's x and y scale; the z scale comes from SegmentsManager.DecalSizeY.
        decal.localScale = new Vector3(this.Decal.transform.localScale.x, this.Decal.transform.localScale.y, SegmentsManager.Instance.DecalSizeY);
        decal.SetParent(decalParent);
    }

    public void SetDecalsEnabled(bool isEnabled)
    {
        shouldLeaveDecals = isEnabled;
        if (!isEnabled)
        {
            // Turning decals off also destroys every DecalBehaviour already in the scene.
            DecalBehaviour[] decals = FindObjectsOfType<DecalBehaviour>();
            for (int i = decals.Length - 1; i >= 0; i--)
                Destroy(decals[i].gameObject);
        }
    }

    void PutDecalAndSplash(Transform other)
	{
        Vector3 raycastPos = GetRaycastPositionBelow();

        PutSplashParticles(raycastPos);

        if (shouldLeaveDecals)
            PutDecal(raycastPos, other);
    }

    void DestroySegment(GameObject segment)
	{
        Explode(segment);
        Destroy(segment);
        // Runs after Destroy, which only takes effect at the end of the frame, so the parent is
        // still reachable here.
        segment.transform.parent.gameObject.SetActive(false);
        
    }

    void Explode(GameObject segment)
	{
        Cutter.Cut();

        // Child index 1 of a segment holds the pieces that fly apart.
        Transform part = segment.transform.GetChild(1);
        for (int i = 0; i < part.childCount; i++)
        {
            Transform child = part.GetChild(i);
            child.tag = "Untagged";
            child.gameObject.layer = LayerMask.NameToLayer("Broken Segment");

            Rigidbody rgBody = child.gameObject.GetComponent<Rigidbody>();
            if (rgBody == null)
                rgBody = child.gameObject.AddComponent<Rigidbody>();
            
            // The layer ends up as Ignore Raycast, so the Default-layer ray in
            // GetRaycastPositionBelow does not land on debris.
            child.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
            rgBody.velocity = Vector3.zero;
            rgBody.ResetCenterOfMass();
            rgBody.SetDensity(1);

            Bounds bounds = child.GetComponent<MeshRenderer>().bounds;
            Vector3 direction = bounds.center - transform.position;
            direction = direction.normalized;
            // Example: a piece straight behind, with direction (0,0,-1), gives angle 0 (under 30),
            // so the extra force becomes (0,3.5,0) and the final force (0,52.5,-15). A piece to
            // the side, with direction (1,0,0), gives angle 90, so direction.x doubles to 2 and
            // the force is (30,22.5,0).
            float angle = Vector3.Angle(Vector3.back, direction);
            Vector3 extraUpForce = new Vector3(0, 1.5f, 0);

            if (angle < 30)
            {
                extraUpForce.y += 2;
                extraUpForce.x = direction.x * 9;
            }

            direction.x *= 2;
            Vector3 force = (direction + extraUpForce);
            force *= 15;
            rgBody.AddForce(force, ForceMode.Impulse);
            Vector3 torqueForce = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            torqueForce *= 100;
            rgBody.AddTorque(torqueForce);

            if (rgBody.gameObject.GetComponent<ExtraGravityBehaviour>() == null)
                rgBody.gameObject.AddComponent<ExtraGravityBehaviour>();

            // Pieces that the cutter keeps in Pieces are not destroyed here; all others are
            // removed after 2 seconds.
            if (!Cutter.Pieces.Contains(child.gameObject)) 
                Destroy(child.gameObject, 2);
        }

        // Detaching lets the pieces outlive the Destroy and deactivation in DestroySegment.
        part.DetachChildren();
    }

    void Die()
	{
        HasDelayedDeath = false;
        // Setting this before StopProcessingCollisions makes TryToStopBreakingSegments turn
        // IsBreakingSegments off, which ends further delayed-death checks.
        hasTouchedTheTower = true;

        StopProcessingCollisions();
        StackFallManager.Instance.Die(transform.position);
    }

	void ProcessDelayedDeath()
	{
        // If no segment has been broken yet, death is immediate. Otherwise the first obstacle hit
        // starts the timer, and Die fires once more than DeathDelay has passed.
        if (collidedWithObstacle && !hasTouchedTheTower)
        {
            Die();
            return;
        }

        if (!HasDelayedDeath && collidedWithObstacle)
		{
            HasDelayedDeath = true;
            DeathDelay = GetDelayDeathTime();
            startDelayingDeathTime = Time.time;
        }
        if (HasDelayedDeath)
        {
            if (Time.time - startDelayingDeathTime > DeathDelay)
            {
                Die();
            }
        }
    }

    void ProcessOverlapSphereCollisions()
	{
        Collider[] hitColliders = Physics.OverlapSphere(transform.position + overlapOffset, sphereCastRadius);
        collidedWithObstacle = false;

        for (int i = 0; i < hitColliders.Length; i++)
            ProcessCollision(hitColliders[i]);
    }

    private void FixedUpdate()
	{
        // While a death is pending, the overlap pass is skipped, so nothing else is broken or
        // collected.
        if (!HasDelayedDeath)
            ProcessOverlapSphereCollisions();

        if (IsBreakingSegments)
            ProcessDelayedDeath();
    }

}
