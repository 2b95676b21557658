/*
 * Drives a Rigidbody along five fixed lanes by building a velocity change each physics step.
 * Subclasses fill the acceleration fields in initSpeed, and their kinematics step passes one force
 * vector through updateForward for z and updateLane for x. A lane change is simply newLane
 * differing from currentLane: changeLane or forceChangeLane sets the target, and updateLane
 * commits currentLane once the body is close enough. Neighbouring lanes are looked up through
 * EventManager.OnNextLane rather than computed here.
 */
using System;
using UnityEngine;

public abstract class Character : MonoBehaviour
{
	/// <summary>
	/// Opponent adds this to its target speed while a lane change is in progress.
	/// </summary>
	protected float draftSpeedInc = 100f;

	protected float accelChangeLaneFactorZ = 0.2f;

	/// <summary>
	/// Within deltaNearLane of the target, updateLane switches to the gentler end acceleration and
	/// changeLane accepts a new target; within deltaOnLane the lane counts as reached.
	/// </summary>
	protected float deltaNearLane = 0.5f;

	protected float deltaOnLane = 0.2f;

	protected float gripLane = 16f;

	protected float gripDeadX = 5f;

	protected float gripDeadZ = 1.5f;

	protected float gripPauseX = 15f;

	protected float gripPauseZ = 4f;

	protected float timeIgnoreCollisionRepeated = 0.1f;

	protected Lane currentLane;

	protected Lane newLane;

	protected Rigidbody rb;

	protected bool running;

	protected float targetSpeed;

	protected float accelFw;

	protected float accelBw;

	protected float accelChangeLaneX;

	protected float accelChangeLaneEndX;

	protected float rotCoef;

	protected float lastCollisionTime;

	protected GameObject lastCollisionObj;

	protected Vector3 pauseVelocity;

	protected Vector3 pauseAngularVelocity;

	public Lane CurrentLane
	{
		get
		{
			return this.currentLane;
		}
	}

	public Lane NewLane
	{
		get
		{
			return this.newLane;
		}
	}

	protected Lane onNextLane(Lane current, InputAction action)
	{
		NextLaneEventArgs nextLaneEventArgs = EventManager.OnNextLane(current, action);
		// Returns null when no handler produced event args.
		return (nextLaneEventArgs == null) ? null : nextLaneEventArgs.NewLane;
	}

	protected Lane closestLane()
	{
		Lane result = Lane.Left;
		// Lanes are tested left to right with strict comparisons, so a tie keeps the lefter lane:
		// at x = 1.75, Middle and MiddleRight are both 1.75 away and Middle is returned.
		float closestDistance = Mathf.Abs(this.rb.position.x - Lane.Left.Pos);
		if (Mathf.Abs(this.rb.position.x - Lane.MiddleLeft.Pos) < closestDistance)
		{
			closestDistance = Mathf.Abs(this.rb.position.x - Lane.MiddleLeft.Pos);
			result = Lane.MiddleLeft;
		}
		if (Mathf.Abs(this.rb.position.x - Lane.Middle.Pos) < closestDistance)
		{
			closestDistance = Mathf.Abs(this.rb.position.x - Lane.Middle.Pos);
			result = Lane.Middle;
		}
		if (Mathf.Abs(this.rb.position.x - Lane.MiddleRight.Pos) < closestDistance)
		{
			closestDistance = Mathf.Abs(this.rb.position.x - Lane.MiddleRight.Pos);
			result = Lane.MiddleRight;
		}
		if (Mathf.Abs(this.rb.position.x - Lane.Right.Pos) < closestDistance)
		{
			closestDistance = Mathf.Abs(this.rb.position.x - Lane.Right.Pos);
			result = Lane.Right;
		}
		return result;
	}

	protected void forceChangeLane(Lane lane)
	{
		this.newLane = lane;
	}

	protected void changeLane(Lane lane)
	{
		float distanceToTarget = this.newLane.Pos - this.rb.position.x;
		// A new target is accepted when idle, or mid-change once within deltaNearLane of the
		// current target: heading for 3.5, x = 3.1 (0.4 away) accepts it and x = 2 ignores it.
		if (!this.IsChangingLane() || (this.IsChangingLane() && ((distanceToTarget >= 0f && distanceToTarget <= this.deltaNearLane) || (distanceToTarget <= 0f && distanceToTarget >= -this.deltaNearLane))))
		{
			this.newLane = lane;
		}
	}

	public bool IsChangingLane()
	{
		return this.newLane != this.currentLane;
	}

	protected bool isChangingToLeft()
	{
		return this.IsChangingLane() && this.newLane.Pos < this.currentLane.Pos;
	}

	protected bool isChangingToRight()
	{
		return this.IsChangingLane() && this.newLane.Pos > this.currentLane.Pos;
	}

	protected void updateLane(ref Vector3 force)
	{
		float distanceToTarget = this.newLane.Pos - this.rb.position.x;
		// Branches run in order: reached, far (accelChangeLaneX), then near (accelChangeLaneEndX);
		// heading for 3.5, x = 2 gets the full push, x = 3.2 the end push, and x = 3.4 commits the
		// lane.
		if (Mathf.Abs(distanceToTarget) < this.deltaOnLane)
		{
			this.currentLane = this.newLane;
			force.x = 0f;
		}
		else if (distanceToTarget > this.deltaNearLane)
		{
			force.x = this.accelChangeLaneX * Time.fixedDeltaTime;
		}
		else if (distanceToTarget < -this.deltaNearLane)
		{
			force.x = -this.accelChangeLaneX * Time.fixedDeltaTime;
		}
		else if (distanceToTarget > this.deltaOnLane)
		{
			force.x = this.accelChangeLaneEndX * Time.fixedDeltaTime;
		}
		else if (distanceToTarget < -this.deltaOnLane)
		{
			force.x = -this.accelChangeLaneEndX * Time.fixedDeltaTime;
		}
		// Grip damping runs on every branch, so it also brakes leftover sideways drift after the
		// lane is reached.
		force.x -= this.rb.velocity.x * this.gripLane * Time.fixedDeltaTime;
	}

	protected void updateForward(ref Vector3 force)
	{
		// Between targetSpeed and targetSpeed + 1 neither branch runs and force.z keeps the
		// caller's value; during a lane change the push is scaled by accelChangeLaneFactorZ, so 20
		// becomes 4.
		if (this.rb.velocity.z <= this.targetSpeed)
		{
			float accelFactor = (!this.IsChangingLane()) ? 1f : this.accelChangeLaneFactorZ;
			force.z = this.accelFw * accelFactor * Time.fixedDeltaTime;
		}
		else if (this.rb.velocity.z >= this.targetSpeed + 1f)
		{
			force.z = this.accelBw * Time.fixedDeltaTime;
		}
	}

	public abstract void StartRunningHandler(object sender, EventArgs e);

	public abstract void EndRunningHandler(object sender, EventArgs e);

	protected abstract void initSpeed();

	protected abstract void updateTargetSpeed();

	protected abstract void updateKinematics();
}
