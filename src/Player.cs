/*
 * Drives the player's rigidbody along a lane-based track. FixedUpdate builds a target speed from
 * hits, lane changes, turbo and combo and applies velocity-change forces, while LateUpdate, only
 * when running, checks for slipstream and ends hit slowdowns. Race, tutorial, pause and
 * lane-change events arrive through the public handlers; inherited Character members supply lane
 * steering, acceleration and grip values. A front collision with an opponent knocks the player
 * back and sideways and forces a lane change. Closing in behind an opponent, found by a forward
 * raycast, adds to the combo.
 */
using UnityEngine;
using System.Collections;
using static Tutorial;

public abstract class Player : Character
{
    // Components
    private BoxCollider myCollider;

    // SlipStream
    private bool ignoreSlipStream;
    /// <summary>
    /// True while smoothPause brakes the body. Clearing it ends the braking and stops the coroutine
    /// from freezing the body.
    /// </summary>
    private bool smoothingPause;
    // Hit
    private bool hitOn;
    /// <summary>
    /// Race time at which the current front hit began; hitOn stays set for HitDuration after it.
    /// </summary>
    private float hitTime;
    /// <summary>
    /// The last opponent counted for slipstream, so one opponent adds to the combo only once per
    /// approach.
    /// </summary>
    Collider lastHitCollider;
    float lastHitTime;

    int opponentLayer;

    #region Speed
    protected float accelTurbo = 100;
    #endregion Speed

    #region Unity
    private void Awake()
    {
        // Stored as a layer index; the raycasts turn it into a mask with 1 << opponentLayer.
        opponentLayer = LayerMask.NameToLayer("Opponent");

        rb = GetComponent<Rigidbody>();
        myCollider = GetComponent<BoxCollider>();
    }
    #endregion Unity

    #region Race
    public override void StartRunningHandler(object sender, System.EventArgs e)
    {
        // Hit and slipstream state are cleared first, then initSpeed sets the start velocity and
        // initPos resets the lane to the middle, before running lets the update loops act.
        initHit();
        initSlipStream();
        initSpeed();
        initPos();

        smoothingPause = false;
        running = true;
    }

    public override void EndRunningHandler(object sender, System.EventArgs e)
    {
        rb.velocity = Vector3.zero;
        running = false;
    }

    public void RaceTimeOutHandler(object sender, System.EventArgs e)
    {
        // Unlike EndRunningHandler, this keeps the velocity, so the dead grip in updateKinematics
        // slows the body down.
        running = false;
    }

    public void AbortRaceTimeOutHandler(object sender, System.EventArgs e)
    {
        continueRunning();
    }

    public void SaveMeHandler(object sender, System.EventArgs e)
    {
        continueRunning();
    }
    #endregion Race

    #region Tutorial
    public void StartTutorialHandler(object sender, System.EventArgs e)
    {
        ignoreSlipStream = true;
    }

    public void EndTutorialHandler(object sender, System.EventArgs e)
    {
        ignoreSlipStream = false;
    }

    public void StartTutorialStepHandler(object sender, StartTutorialStepEventArgs e)
    {
        // These tutorial steps grant a combo outright and flag the opponent ahead using a 20-unit
        // ray, twice the normal reach. lastHitCollider is left unchanged, so slipStreamDetected
        // can still count that opponent.
        if (e.Step == TutorialStep.SlipStream2 || e.Step == TutorialStep.Turbo)
        {
            onAddCombo();

            RaycastHit hit;
            Vector3 rayOrigin = transform.position + Vector3.forward * 3f + Vector3.up * 0.5f;
            LayerMask opponentLayerMask = 1 << opponentLayer;
            if (Physics.Raycast(rayOrigin, Vector3.forward, out hit, 20, opponentLayerMask))
            {
                if (hit.collider != null && lastHitCollider != hit.collider)
                {
                    EventManager.OnGetItemSlipSteam(hit.transform.GetInstanceID());
                }
            }
        }
    }
    #endregion Tutorial

    #region Pause
    private void continueRunning()
    {
        running = true;
        // The lane target is taken from where the body is now, since it may have drifted between
        // lanes while stopped.
        newLane = closestLane();
    }

    public void PauseHandler(object sender, PauseEventArgs e)
    {
        if (e.SmoothPause)
        {
            StartCoroutine(smoothPause());
        }
        else
        {
            pause();
        }
    }

    private void pause()
    {
        // The velocities are stored so ResumeHandler can restore them; a kinematic body ignores
        // forces until then.
        pauseVelocity = rb.velocity;
        pauseAngularVelocity = rb.angularVelocity;

        rb.isKinematic = true;
    }

    private IEnumerator smoothPause()
    {
        pauseVelocity = rb.velocity;
        pauseAngularVelocity = rb.angularVelocity;

        smoothingPause = true;

        // Waits frame by frame until the body drops below 0.1 units per second, the run stops, or
        // a resume clears smoothingPause. Meanwhile updateKinematics does the braking.
        while (smoothingPause && running && rb.velocity.magnitude > 0.1f)
        {
            yield return 0;
        }

        // Freezes the body only if no resume arrived while it was braking.
        if (smoothingPause)
        {
            smoothingPause = false;
            rb.isKinematic = true;
        }
    }

    public void ResumeHandler(object sender, System.EventArgs e)
    {
        StopCoroutine(smoothPause());

        // Clearing smoothingPause makes a running smoothPause loop exit without freezing the body.
        smoothingPause = false;
        rb.isKinematic = false;
        rb.velocity = pauseVelocity;
        rb.angularVelocity = pauseAngularVelocity;
    }
    #endregion Pause

    #region Init
    protected void initPos()
    {
        newLane = currentLane = Lane.Middle;
    }
    #endregion Init

    #region Update
    private void LateUpdate()
    {
        // The slipstream and hit timers act only while running, but FixedUpdate keeps applying
        // forces so a stopped body still brakes.
        if (GameplayData.Playing && !GameplayData.Pause && running)
        {
            updateSlipStream();
            updateHit();
        }
    }

    private void FixedUpdate()
    {
        if (GameplayData.Playing && !GameplayData.Pause)
        {
            updateTargetSpeed();

            updateAcceleration();
            updateKinematics();
        }
    }
    #endregion Update

    #region Speed
    protected override void initSpeed()
    {
        accelFw = GameplayData.AccelPlayerFw;
        accelBw = GameplayData.AccelPlayerBw;
        accelChangeLaneX = 380;
        accelChangeLaneEndX = 120;
        rotCoef = 0.01f;

        targetSpeed = GameplayData.SpeedNormalPlayer;

        // The body starts at 15 units per second forward instead of from rest.
        rb.velocity = new Vector3(0, 0, 15);
    }

    private void updateAcceleration()
    {
        // While turbo is ending, normal acceleration returns, though the turbo speed bonus in
        // updateTargetSpeed still applies as long as IsTurboEnabled holds.
        if (GameplayData.IsTurboEnabled && !GameplayData.IsTurboEnding)
        {
            accelFw = accelTurbo;
        }
        else
        {
            accelFw = GameplayData.AccelPlayerFw;
        }
    }

    protected override void updateTargetSpeed()
    {
        // Outside the Racing state the target speed is 0.
        if (GameplayData.GameplayState == Gameplay.State.Racing)
        {
            targetSpeed = GameplayData.SpeedNormalPlayer;

            if (hitOn)
            {
                targetSpeed += GameplayData.HitSpeedDec;
            }

            if (IsChangingLane())
            {
                targetSpeed += draftSpeedInc;
            }

            if (GameplayData.IsTurboEnabled)
            {
                targetSpeed += GameplayData.TurboSpeedInc;
            }

            // Each combo step adds ComboSpeedInc, then the total is clamped. Example with a max of
            // 30 and TurboSpeedInc of 10: a turbo target of 45 becomes 40, and without turbo 35
            // becomes 30.
            targetSpeed += GameplayData.ComboAmount * GameplayData.ComboSpeedInc;

            float maxSpeed;
            if (GameplayData.IsTurboEnabled)
            {
                maxSpeed = GameplayData.SpeedMaxPlayer + GameplayData.TurboSpeedInc;
            }
            else
            {
                maxSpeed = GameplayData.SpeedMaxPlayer;
            }
            if (targetSpeed > maxSpeed)
            {
                targetSpeed = maxSpeed;
            }
        }
        else
        {
            targetSpeed = 0;
        }
    }
    #endregion Speed

    #region LaneChange
    public void ChangeLaneHandler(object sender, PlayerChangeLaneEventArgs e)
    {
        if (running)
        {
            changeLane(e.NewLane);
        }
    }
    #endregion LaneChange

    #region Kinematics
    protected override void updateKinematics()
    {
        // Force
        Vector3 force = Vector3.zero;
        // Pause braking removes velocity × grip × fixedDeltaTime each step as a velocity change,
        // so the body slows in proportion to its speed. The dead case below uses the same form
        // with the dead grips.
        if (smoothingPause)
        {
            force.x -= rb.velocity.x * gripPauseX * Time.fixedDeltaTime;
            force.z -= rb.velocity.z * gripPauseZ * Time.fixedDeltaTime;
        }
        else if (running)
        {
            updateForward(ref force);
            updateLane(ref force);
        }
        else
        {
            force.x -= rb.velocity.x * gripDeadX * Time.fixedDeltaTime;
            force.z -= rb.velocity.z * gripDeadZ * Time.fixedDeltaTime;
        }
        rb.AddForce(force, ForceMode.VelocityChange);

        // Rotation
        Vector3 rotation = new Vector3(rb.velocity.x * rotCoef, 0, 1);
        // The body faces its direction of travel scaled by rotCoef. With rotCoef 0.01 and 10 units
        // per second sideways, the look vector is (0.1, 0, 1), a yaw of about 6 degrees.
        rb.MoveRotation(Quaternion.LookRotation(rotation));
    }
    #endregion Kinematics

    #region Hit
    private void initHit()
    {
        lastCollisionTime = 0;
        lastCollisionObj = null;

        hitOn = false;
        hitTime = 0;
    }

    private void OnCollisionEnter(Collision col)
    {
        bool collisionWithOpponent = col.gameObject.layer == opponentLayer;

        if (collisionWithOpponent)
        {
            if (!GameplayData.IsTurboEnabled)
            {
                // Turbo makes the player ignore opponent contacts. The same opponent counts again
                // only after timeIgnoreCollisionRepeated seconds of race time; a different
                // opponent counts at once.
                if (GameplayData.RaceTime - lastCollisionTime > timeIgnoreCollisionRepeated || col.gameObject != lastCollisionObj)
                {
                    lastCollisionTime = GameplayData.RaceTime;
                    lastCollisionObj = col.gameObject;

                    // A contact normal pointing back along z beyond -0.5 is a front hit. Only
                    // front hits slow the player and push it aside.
                    bool frontHit = col.contacts[0].normal.z < -0.5f;
                    bool leftHit = col.contacts[0].normal.x > 0;
                    // When the normal is nearly straight along z, the side is chosen by lane so
                    // the push stays on the track: on Left it goes right, on Right it goes left,
                    // and in the middle Random.Range(0, 2) picks 0 or 1 with equal odds.
                    if (col.contacts[0].normal.x <= 0.1f && col.contacts[0].normal.x >= -0.1f)
                    {
                        if (currentLane == Lane.Left)
                        {
                            leftHit = false;
                        }
                        else if (currentLane == Lane.Right)
                        {
                            leftHit = true;
                        }
                        else
                        {
                            leftHit = Random.Range(0, 2) == 0;
                        }
                    }

                    hit(frontHit, leftHit, getContactPoint(col.contacts[0].normal), transform);
                }
            }
        }
    }

    private void hit(bool frontHit, bool leftHit, Vector3 contactPoint, Transform myTransform)
    {
        EventManager.OnPlayerHit(frontHit, leftHit, contactPoint, myTransform);

        if (frontHit)
        {
            hitOn = true;
            hitTime = GameplayData.RaceTime;

            // leftHit pushes toward negative x and toward the lane on the left, while the large
            // negative z impulse knocks the player back.
            float forceX = leftHit ? -3000 : 3000;
            float forceZ = -20000;

            rb.AddForce(forceX * Vector3.right + forceZ * Vector3.forward, ForceMode.Impulse);

            Lane nextLane = onNextLane(currentLane, leftHit ? InputAction.Left : InputAction.Right);
            StartCoroutine(hitChangeLane(nextLane));
        }
    }

    /// <summary>
    /// Change lane imediatly (without left input) to avoid locking x movement after the hit
    /// </summary>
    private IEnumerator hitChangeLane(Lane nextLane)
    {
        // The forced change waits 0.2 seconds of scaled time and is skipped if a lane change is
        // already under way.
        yield return new WaitForSeconds(0.2f);

        if (nextLane != null && !IsChangingLane())
        {
            forceChangeLane(nextLane);
        }
    }

    private void updateHit()
    {
        // Example: a hit at race time 12 with a HitDuration of 1.5 clears hitOn on the first
        // LateUpdate after 13.5.
        if (hitOn && GameplayData.RaceTime > hitTime + GameplayData.HitDuration)
        {
            hitOn = false;
            EventManager.OnPlayerHitEnded();
        }
    }

    private Vector3 getContactPoint(Vector3 contactNormal)
    {
        // Picks the dominant axis of the contact normal and returns the centre of the collider
        // face on the side opposite the normal. A normal of (0,0,-1) gives the front face, center
        // + extents.z. A normal with no x or z part returns Vector3.zero.
        if (Mathf.Abs(contactNormal.x) > Mathf.Abs(contactNormal.z))
        {
            if (contactNormal.x > 0)
            {
                return myCollider.bounds.center - new Vector3(myCollider.bounds.extents.x, 0, 0);
            }
            else if (contactNormal.x < 0)
            {
                return myCollider.bounds.center + new Vector3(myCollider.bounds.extents.x, 0, 0);
            }
        }
        else
        {
            if (contactNormal.z > 0)
            {
                return myCollider.bounds.center - new Vector3(0, 0, myCollider.bounds.extents.z);
            }
            else if (contactNormal.z < 0)
            {
                return myCollider.bounds.center + new Vector3(0, 0, myCollider.bounds.extents.z);
            }
        }
        return Vector3.zero;
    }
    #endregion Hit

    #region SlipStream
    private void initSlipStream()
    {
        lastHitCollider = null;
        lastHitTime = 0;

        // During the tutorial, the flag set by StartTutorialHandler is kept across restarts.
        if (!GameplayData.TutorialActive)
        {
            ignoreSlipStream = false;
        }
    }

    private void updateSlipStream()
    {
        if (slipStreamDetected())
        {
            onAddCombo();
        }
    }

    private bool slipStreamDetected()
    {
        // There is no slipstream while the player is slowed by a hit.
        if (ignoreSlipStream || hitOn)
        {
            return false;
        }

        RaycastHit hit;
        // The ray starts 3 units ahead and half a unit up and reaches 10 units forward, hitting
        // the opponent layer only.
        Vector3 rayOrigin = transform.position + Vector3.forward * 3f + Vector3.up * 0.5f;
        LayerMask opponentLayerMask = 1 << opponentLayer;
        if (Physics.Raycast(rayOrigin, Vector3.forward, out hit, 10, opponentLayerMask))
        {
            if (hit.collider != null && lastHitCollider != hit.collider)
            {
                lastHitCollider = hit.collider;
                lastHitTime = GameplayData.RaceTime;

                EventManager.OnGetItemSlipSteam(hit.transform.GetInstanceID());

                return true;
            }
        }
        else
        {
            // After 2 seconds with nothing ahead, the last opponent is forgotten and can count
            // again.
            if (GameplayData.RaceTime - lastHitTime > 2f)
            {
                lastHitCollider = null;
            }
        }

        return false;
    }

    private void onAddCombo()
    {
        EventManager.OnAddCombo();
    }
    #endregion SlipStream
}
