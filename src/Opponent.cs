/*
 * Runs one traffic car or animal: it starts at a lane given by the spawn event, then each physics
 * step advances a random-lane state machine, keeps the slipsteam item upright, sets its target
 * speed and applies forces. Random lane broadcasts are taken only by an idle opponent within a z
 * window ahead of the player, and only after a preparation delay. Collisions with the player or
 * other opponents either push the body, push it and shift it one lane, or explode it. Pause and
 * resume store and restore velocities, and the slipsteam item's material is greyed whenever turbo
 * is on or the player takes a front hit.
 */
using System;
using UnityEngine;
using System.Collections;

public abstract class Opponent : Character
{
	private int playerLayer;

	private int opponentLayer;

	private BoxCollider myCollider;

	/// <summary>
	/// While true, updateKinematics only damps velocity instead of driving it.
	/// </summary>
	private bool smoothingPause;

	private Opponent.RandomLaneState randomLaneState;

	private Lane nextRandomLane;

	/// <summary>
	/// Seconds between accepting a random lane and starting to move; OpponentVehicle blinks its
	/// indicator during this time.
	/// </summary>
	private float prepareRandomLaneT = 1.2f;

	/// <summary>
	/// A random lane is accepted only while the opponent is more than minDist and less than maxDist
	/// ahead of the player in z.
	/// </summary>
	private float minDistRandomLane = 80f;

	private float maxDistRandomLane = 160f;

	private float randomLaneT;

	private GameObject itemSlipsteam;

	private Animation itemSlipsteamAnim;

	private Material itemSlipsteamMat;

	private Color itemSlipsteamColor;

	private Coroutine delayRewindItemSlipsteam;

	private bool initialized;

	private void init()
	{
		// Runs its body once even though OnEnable calls it on every enable.
		if (!this.initialized)
		{
			this.initialized = true;
			this.myCollider = base.GetComponent<BoxCollider>();
			this.rb = base.GetComponent<Rigidbody>();
			this.playerLayer = LayerMask.NameToLayer("Player");
			this.opponentLayer = LayerMask.NameToLayer("Opponent");
			Transform[] children = base.transform.GetComponentsInChildren<Transform>(true);
			for (int i = 0; i < children.Length; i++)
			{
				Transform child = children[i];
				if (child.tag == "Item_Slipsteam")
				{
					this.itemSlipsteam = child.gameObject;
					this.itemSlipsteamAnim = this.itemSlipsteam.GetComponent<Animation>();
					// Renderer.material gives this renderer its own material instance, so tinting
					// affects only this opponent; the starting colour is kept for restoring.
					this.itemSlipsteamMat = this.itemSlipsteam.GetComponent<Renderer>().material;
					this.itemSlipsteamColor = this.itemSlipsteamMat.color;
					break;
				}
			}
		}
	}

	private void OnEnable()
	{
		this.init();
		this.myCollider.enabled = true;
		this.rb.useGravity = false;
		// Movement stays on the road plane and yaw comes only from MoveRotation; deadExplosion
		// later lifts these constraints.
		this.rb.constraints = (RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation);
		// Subscribed on every enable and dropped inside StartRunningHandler, so each enable
		// responds to one spawn event; the later removal in OnDisable then has no effect.
		EventManager.SpawnOpponent += new EventManager.SpawnOpponentEventHandler(this.StartRunningHandler);
		EventManager.EndRace += new EventManager.EndRaceEventHandler(this.EndRunningHandler);
		EventManager.OpponentRandomChangeLane += new EventManager.OpponentRandomChangeLaneEventHandler(this.opponentRandomChangeLaneHandler);
		EventManager.Pause += new EventManager.PauseEventHandler(this.pauseHandler);
		EventManager.Resume += new EventManager.ResumeEventHandler(this.resumeHandler);
		EventManager.GetItemSlipSteam += new EventManager.GetItemSlipSteamEventhandler(this.getItemSlipsteamHandler);
		EventManager.PlayerHit += new EventManager.PlayerHitEventHandler(this.playerHitHandler);
		EventManager.PlayerHitEnded += new EventManager.PlayerHitEndedEventHandler(this.playerHitEndedHandler);
		EventManager.EnableTurbo += new EventManager.EnableTurboEventHandler(this.enableTurboHandler);
		EventManager.DisableTurbo += new EventManager.DisableTurboEventHandler(this.disableTurboHandler);
	}

	private void OnDisable()
	{
		EventManager.SpawnOpponent -= new EventManager.SpawnOpponentEventHandler(this.StartRunningHandler);
		EventManager.EndRace -= new EventManager.EndRaceEventHandler(this.EndRunningHandler);
		EventManager.OpponentRandomChangeLane -= new EventManager.OpponentRandomChangeLaneEventHandler(this.opponentRandomChangeLaneHandler);
		EventManager.Pause -= new EventManager.PauseEventHandler(this.pauseHandler);
		EventManager.Resume -= new EventManager.ResumeEventHandler(this.resumeHandler);
		EventManager.GetItemSlipSteam -= new EventManager.GetItemSlipSteamEventhandler(this.getItemSlipsteamHandler);
		EventManager.PlayerHit -= new EventManager.PlayerHitEventHandler(this.playerHitHandler);
		EventManager.PlayerHitEnded -= new EventManager.PlayerHitEndedEventHandler(this.playerHitEndedHandler);
		EventManager.EnableTurbo -= new EventManager.EnableTurboEventHandler(this.enableTurboHandler);
		EventManager.DisableTurbo -= new EventManager.DisableTurboEventHandler(this.disableTurboHandler);
	}

	public override void StartRunningHandler(object sender, EventArgs e)
	{
		EventManager.SpawnOpponent -= new EventManager.SpawnOpponentEventHandler(this.StartRunningHandler);
		SpawnOpponentEventArgs spawnOpponentEventArgs = e as SpawnOpponentEventArgs;
		if (spawnOpponentEventArgs != null)
		{
			// Both lanes set to the same value, so no lane change is in progress at start.
			this.newLane = (this.currentLane = spawnOpponentEventArgs.LaneIni);
		}
		else
		{
			this.newLane = (this.currentLane = Lane.Middle);
		}
		this.randomLaneState = Opponent.RandomLaneState.None;
		this.enableItemSlipsteam();
		this.initHit();
		this.initSpeed();
		this.smoothingPause = false;
		this.running = true;
	}

	public override void EndRunningHandler(object sender, EventArgs e)
	{
		this.EndRunning();
	}

	public void EndRunning()
	{
		this.running = false;
	}

	private void FixedUpdate()
	{
		if (GameplayData.Playing && !GameplayData.Pause && this.running)
		{
			// The random-lane step runs first so a lane change started now already shapes this
			// step's target speed and forces.
			this.updateRandomLane();
			this.updateItemSlipsteam();
			this.updateTargetSpeed();
			this.updateKinematics();
		}
	}

	protected override void initSpeed()
	{
		this.accelFw = 20f;
		// A negative accelBw makes updateForward's over-speed branch brake.
		this.accelBw = -40f;
		this.accelChangeLaneX = 200f;
		this.accelChangeLaneEndX = 50f;
		this.rotCoef = 0.005f;
		this.targetSpeed = GameplayData.SpeedIniTraffic;
		this.rb.velocity = Vector3.zero;
	}

	protected override void updateTargetSpeed()
	{
		this.targetSpeed = GameplayData.SpeedIniTraffic;
		if (base.IsChangingLane())
		{
			// While changing lane the target becomes SpeedIniTraffic + draftSpeedInc, reached
			// slowly because updateForward scales acceleration down during the change.
			this.targetSpeed += this.draftSpeedInc;
		}
	}

	private void pauseHandler(object sender, PauseEventArgs e)
	{
		if (e.SmoothPause)
		{
			base.StartCoroutine(this.smoothPause());
		}
		else
		{
			this.pause();
		}
	}

	private void pause()
	{
		// Velocities are saved before the body turns kinematic so resumeHandler can restore them.
		this.pauseVelocity = this.rb.velocity;
		this.pauseAngularVelocity = this.rb.angularVelocity;
		this.rb.isKinematic = true;
	}

	private IEnumerator smoothPause()
	{
		// The saved velocity is taken before slowing, so resume restores full speed.
		this.pauseVelocity = this.rb.velocity;
		this.pauseAngularVelocity = this.rb.angularVelocity;
		this.smoothingPause = true;
		// Waits frame by frame while updateKinematics damps the body; the loop also ends if
		// running stops or resume clears smoothingPause, and in that case the body is not made
		// kinematic.
		while (this.smoothingPause && this.running && this.rb.velocity.magnitude > 0.1f)
		{
			yield return 0;
		}
		if (this.smoothingPause)
		{
			this.smoothingPause = false;
			this.rb.isKinematic = true;
		}
	}

	private void resumeHandler(object sender, EventArgs e)
	{
		base.StopCoroutine(this.smoothPause());
		// Clearing the flag makes a waiting smoothPause loop exit without freezing the body.
		this.smoothingPause = false;
		this.rb.isKinematic = false;
		this.rb.velocity = this.pauseVelocity;
		this.rb.angularVelocity = this.pauseAngularVelocity;
	}

	protected override void updateKinematics()
	{
		// Starting from zero means updateForward's dead band leaves z with no force.
		Vector3 force = Vector3.zero;
		if (this.smoothingPause)
		{
			// Each step removes a share of velocity proportional to grip and step time, decaying
			// speed toward zero.
			force.x -= this.rb.velocity.x * this.gripPauseX * Time.fixedDeltaTime;
			force.z -= this.rb.velocity.z * this.gripPauseZ * Time.fixedDeltaTime;
		}
		else
		{
			this.updateForward(ref force);
			this.updateLane(ref force);
		}
		// VelocityChange ignores mass, so the accelerations act directly as velocity deltas.
		this.rb.AddForce(force, ForceMode.VelocityChange);
		// Yaw follows sideways speed: velocity.x = 10 with rotCoef 0.005 gives direction (0.05, 0,
		// 1), about 2.9 degrees.
		Vector3 direction = new Vector3(this.rb.velocity.x * this.rotCoef, 0f, 1f);
		this.rb.MoveRotation(Quaternion.LookRotation(direction));
	}

	private IEnumerator deadExplosion(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, float forwardForce)
	{
		this.rb.constraints = RigidbodyConstraints.None;
		// Constraints are lifted one frame before the forces are applied; then the collider is
		// disabled and running stops, so FixedUpdate no longer drives the body.
		yield return 0;
		this.rb.AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.VelocityChange);
		this.rb.AddForce(Vector3.forward * forwardForce, ForceMode.VelocityChange);
		this.myCollider.enabled = false;
		this.EndRunning();
	}

	private void opponentRandomChangeLaneHandler(object sender, OpponentRandomChangeLaneEventArgs e)
	{
		// Setting Done on the shared args makes later handlers skip the broadcast, so one
		// broadcast moves at most one opponent that is idle, aims at a different lane and sits
		// inside the distance window.
		if (!e.Done && !base.IsChangingLane() && !this.isChangingToRandomLane() && e.NewLane != this.currentLane && base.transform.position.z - GameplayData.Player.transform.position.z > this.minDistRandomLane && base.transform.position.z - GameplayData.Player.transform.position.z < this.maxDistRandomLane)
		{
			this.startRandomLane(e.NewLane);
			e.Done = true;
		}
	}

	private void startRandomLane(Lane targetLane)
	{
		this.randomLaneState = Opponent.RandomLaneState.Preparing;
		this.randomLaneT = GameplayData.RaceTime;
		this.nextRandomLane = targetLane;
	}

	private void updateRandomLane()
	{
		// Preparing turns into Moving after prepareRandomLaneT, then Moving ends as soon as no
		// lane change is in progress, even if changeLane did not adopt the lane.
		if (this.randomLaneState == Opponent.RandomLaneState.Preparing)
		{
			if (GameplayData.RaceTime - this.randomLaneT > this.prepareRandomLaneT)
			{
				this.randomLaneState = Opponent.RandomLaneState.Moving;
				base.changeLane(this.nextRandomLane);
			}
		}
		else if (this.randomLaneState == Opponent.RandomLaneState.Moving && !base.IsChangingLane())
		{
			this.randomLaneState = Opponent.RandomLaneState.None;
		}
	}

	protected bool isChangingToRandomLane()
	{
		return this.randomLaneState != Opponent.RandomLaneState.None;
	}

	protected bool isRandomChangeToLeft()
	{
		// Direction is taken against currentLane, for OpponentVehicle's indicators.
		return this.isChangingToRandomLane() && this.nextRandomLane.Pos < this.currentLane.Pos;
	}

	protected bool isRandomChangeToRight()
	{
		return this.isChangingToRandomLane() && this.nextRandomLane.Pos > this.currentLane.Pos;
	}

	private void enableItemSlipsteam()
	{
		if (GameplayData.IsTurboEnabled)
		{
			this.itemSlipsteamMaterial(false);
		}
		else
		{
			this.itemSlipsteamMaterial(true);
		}
		this.resetItemSlipsteamAnim();
	}

	private void resetItemSlipsteamAnim()
	{
		// Cancels a pending delayed reset so it cannot rewind a freshly started animation.
		if (this.delayRewindItemSlipsteam != null)
		{
			base.StopCoroutine(this.delayRewindItemSlipsteam);
			this.delayRewindItemSlipsteam = null;
		}
		// Play, Sample and Stop evaluate the clip at its start and halt it, leaving the item in
		// its initial pose.
		this.itemSlipsteamAnim.Rewind();
		this.itemSlipsteamAnim.Play();
		this.itemSlipsteamAnim.Sample();
		this.itemSlipsteamAnim.Stop();
	}

	private IEnumerator delayrewindItemSlipsteam()
	{
		float time = Time.time;
		// Polls Time.time each frame until one second has passed.
		while (Time.time - time < 1f)
		{
			yield return 0;
		}
		this.resetItemSlipsteamAnim();
	}

	private void getItemSlipsteamHandler(object sender, GetItemSlipSteamEventArgs e)
	{
		// Only the opponent whose transform instance ID matches reacts, and never under turbo.
		if (!GameplayData.IsTurboEnabled && e.EnemyID == base.transform.GetInstanceID())
		{
			this.itemSlipsteamAnim.Rewind();
			this.itemSlipsteamAnim.Play();
			this.itemSlipsteamMaterial(true);
			this.delayRewindItemSlipsteam = base.StartCoroutine(this.delayrewindItemSlipsteam());
		}
	}

	private void updateItemSlipsteam()
	{
		if (this.itemSlipsteam.transform.rotation != Quaternion.identity)
		{
			// Keeps the item unrotated in world space so it does not yaw with the car.
			this.itemSlipsteam.transform.rotation = Quaternion.identity;
		}
	}

	private void playerHitHandler(object sender, PlayerHitEventArgs e)
	{
		if (e.FrontHit)
		{
			this.itemSlipsteamMaterial(false);
		}
	}

	private void playerHitEndedHandler(object sender, EventArgs e)
	{
		this.itemSlipsteamMaterial(true);
	}

	private void enableTurboHandler(object sender, EventArgs e)
	{
		this.itemSlipsteamMaterial(false);
	}

	private void disableTurboHandler(object sender, EventArgs e)
	{
		this.itemSlipsteamMaterial(true);
	}

	private void itemSlipsteamMaterial(bool enabled)
	{
		if (enabled)
		{
			this.itemSlipsteamMat.color = this.itemSlipsteamColor;
		}
		else
		{
			this.itemSlipsteamMat.color = Color.grey;
		}
	}

	private void initHit()
	{
		this.lastCollisionTime = 0f;
		this.lastCollisionObj = null;
	}

	private void OnCollisionEnter(Collision col)
	{
		bool otherIsPlayer = col.gameObject.layer == this.playerLayer;
		bool otherIsOpponent = col.gameObject.layer == this.opponentLayer;
		if (otherIsPlayer || otherIsOpponent)
		{
			// The same object is ignored for 0.1 s after a hit; a different object is always
			// handled.
			if (GameplayData.RaceTime - this.lastCollisionTime > this.timeIgnoreCollisionRepeated || col.gameObject != this.lastCollisionObj)
			{
				this.lastCollisionTime = GameplayData.RaceTime;
				this.lastCollisionObj = col.gameObject;
				// leftHit comes from a positive normal x, backHit from a normal z above 0.5.
				bool leftHit = col.contacts[0].normal.x > 0f;
				bool backHit = col.contacts[0].normal.z > 0.5f;
				// When the normal is almost straight along z, edge lanes force the side that hit()
				// does not treat as outward, and middle lanes flip a coin.
				if (col.contacts[0].normal.x <= 0.1f && col.contacts[0].normal.x >= -0.1f)
				{
					if (this.currentLane == Lane.Left)
					{
						leftHit = true;
					}
					else if (this.currentLane == Lane.Right)
					{
						leftHit = false;
					}
					else
					{
						leftHit = (UnityEngine.Random.Range(0, 2) == 0);
					}
				}
				this.hit(leftHit, backHit, otherIsPlayer, this.getContactPoint(col.contacts[0].normal), base.transform);
			}
		}
	}

	private void OnCollisionStay(Collision col)
	{
		bool otherIsPlayer = col.gameObject.layer == this.playerLayer;
		// Contact with a car persisting over 1 s (ten times the repeat window) since the last hit
		// explodes the opponent once instead of leaving it stuck.
		if ((otherIsPlayer || col.gameObject.layer == this.opponentLayer) && GameplayData.RaceTime - this.lastCollisionTime > this.timeIgnoreCollisionRepeated * 10f)
		{
			this.lastCollisionTime = GameplayData.RaceTime;
			EventManager.OnOpponentExplosion(base.transform, otherIsPlayer);
			// Uses the same explosion as hit(), centred one unit ahead of the body.
			base.StartCoroutine(this.deadExplosion(30f, this.rb.position + base.transform.forward, 5f, 1f, 60f));
		}
	}

	private void hit(bool leftHit, bool backHit, bool otherIsPlayer, Vector3 contactPoint, Transform myTransform)
	{
		// True when the side push of hitSide would send the car past an edge lane; such hits, like
		// any hit under turbo, explode instead.
		bool pushedOutward = (this.currentLane == Lane.Left && !leftHit) || (this.currentLane == Lane.Right && leftHit);
		if (GameplayData.IsTurboEnabled || pushedOutward)
		{
			Vector3 explosionPosition = this.rb.position + base.transform.forward;
			if (backHit)
			{
				// The origin is placed opposite the push direction used by hitSide, so a left
				// hit's origin at -right throws the body toward +right; back hits pick a side at
				// random.
				explosionPosition += ((UnityEngine.Random.Range(0, 2) != 0) ? (-base.transform.right) : base.transform.right);
			}
			else if (leftHit)
			{
				explosionPosition -= base.transform.right;
			}
			else
			{
				explosionPosition += base.transform.right;
			}
			EventManager.OnOpponentExplosion(myTransform, otherIsPlayer);
			base.StartCoroutine(this.deadExplosion(30f, explosionPosition, 5f, 1f, 60f));
		}
		else if (backHit)
		{
			EventManager.OnOpponentHit(backHit, contactPoint, myTransform);
			this.hitBack(leftHit, otherIsPlayer);
		}
		else
		{
			EventManager.OnOpponentHit(backHit, contactPoint, myTransform);
			this.hitSide(leftHit);
		}
	}

	private void hitBack(bool leftHit, bool otherIsPlayer)
	{
		// Impulse scales with mass; the player's rear hit pushes three times harder forward than
		// an opponent's.
		float forceX = (!leftHit) ? -1000f : 1000f;
		float forceZ = (!otherIsPlayer) ? 1000f : 3000f;
		this.rb.AddForce(forceX * Vector3.right + forceZ * Vector3.forward, ForceMode.Impulse);
	}

	private void hitSide(bool leftHit)
	{
		// A left hit pushes toward +x and slows z, then the car also moves one lane the same way
		// through LaneManager, staying put at an edge lane.
		float forceX = (!leftHit) ? -2000f : 2000f;
		float forceZ = -1000f;
		this.rb.AddForce(forceX * Vector3.right + forceZ * Vector3.forward, ForceMode.Impulse);
		Lane lane = base.onNextLane(this.currentLane, (!leftHit) ? InputAction.Left : InputAction.Right);
		if (lane != null)
		{
			// changeLane may still ignore this if a change is under way and the car is far from
			// its target.
			base.changeLane(lane);
		}
	}

	private Vector3 getContactPoint(Vector3 contactNormal)
	{
		// The dominant normal axis picks a face: normal.x > 0 gives the centre of the min-x face,
		// so centre (0,0,10) with x extent 1 yields (-1,0,10); zero is returned only when both x
		// and z are zero.
		if (Mathf.Abs(contactNormal.x) > Mathf.Abs(contactNormal.z))
		{
			if (contactNormal.x > 0f)
			{
				return this.myCollider.bounds.center - new Vector3(this.myCollider.bounds.extents.x, 0f, 0f);
			}
			if (contactNormal.x < 0f)
			{
				return this.myCollider.bounds.center + new Vector3(this.myCollider.bounds.extents.x, 0f, 0f);
			}
		}
		else
		{
			if (contactNormal.z > 0f)
			{
				return this.myCollider.bounds.center - new Vector3(0f, 0f, this.myCollider.bounds.extents.z);
			}
			if (contactNormal.z < 0f)
			{
				return this.myCollider.bounds.center + new Vector3(0f, 0f, this.myCollider.bounds.extents.z);
			}
		}
		return Vector3.zero;
	}

	private enum RandomLaneState
	{
		None,
		Preparing,
		Moving
	}
}
