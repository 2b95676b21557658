/*
 * Blinks a vehicle's turn indicators while the base class is in a random lane change, which covers
 * the preparation delay before moving as well as the move itself. Indicator objects are found by
 * tag in Start and both are switched off; Update then polls the random-lane state every frame,
 * toggling the active light every quarter second of race time and switching it off when the change
 * ends.
 */
using UnityEngine;

public class OpponentVehicle : Opponent
{
	private GameObject lightIndicatorLeft;

	private GameObject lightIndicatorRight;

	private OpponentVehicle.Indicator flashingIndicator;

	private float indicatorTime;

	private void Start()
	{
		this.findIndicators();
		this.disableIndicator(OpponentVehicle.Indicator.Left);
		this.disableIndicator(OpponentVehicle.Indicator.Right);
	}

	private void findIndicators()
	{
		// The search includes inactive children and stops once both tags are found.
		Transform[] children = base.transform.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < children.Length; i++)
		{
			Transform child = children[i];
			if (child.tag == "IndicatorLeft")
			{
				this.lightIndicatorLeft = child.gameObject;
			}
			else if (child.tag == "IndicatorRight")
			{
				this.lightIndicatorRight = child.gameObject;
			}
			if (this.lightIndicatorLeft != null && this.lightIndicatorRight != null)
			{
				break;
			}
		}
	}

	private void enableIndicator()
	{
		// Turns the opposite light off first; if the random lane equals the current lane neither
		// branch runs, flashingIndicator stays None and the next frame tries again.
		if (this.isRandomChangeToLeft())
		{
			this.disableIndicator(OpponentVehicle.Indicator.Right);
			this.enableIndicator(OpponentVehicle.Indicator.Left);
		}
		else if (this.isRandomChangeToRight())
		{
			this.disableIndicator(OpponentVehicle.Indicator.Left);
			this.enableIndicator(OpponentVehicle.Indicator.Right);
		}
	}

	private void enableIndicator(OpponentVehicle.Indicator indicator)
	{
		GameObject indicatorLight = (indicator != OpponentVehicle.Indicator.Left) ? this.lightIndicatorRight : this.lightIndicatorLeft;
		indicatorLight.SetActive(true);
		this.flashingIndicator = indicator;
		// Start of the current blink interval.
		this.indicatorTime = GameplayData.RaceTime;
	}

	private void disableIndicator(OpponentVehicle.Indicator indicator)
	{
		GameObject indicatorLight = (indicator != OpponentVehicle.Indicator.Left) ? this.lightIndicatorRight : this.lightIndicatorLeft;
		indicatorLight.SetActive(false);
		// Resets to None whichever light was switched off.
		this.flashingIndicator = OpponentVehicle.Indicator.None;
	}

	private void flashIndicator(OpponentVehicle.Indicator indicator)
	{
		GameObject indicatorLight = (indicator != OpponentVehicle.Indicator.Left) ? this.lightIndicatorRight : this.lightIndicatorLeft;
		// Toggles the light and restarts the interval, keeping the same flashingIndicator.
		indicatorLight.SetActive(!indicatorLight.activeSelf);
		this.indicatorTime = GameplayData.RaceTime;
	}

	private void Update()
	{
		this.updateIndicators();
	}

	private void updateIndicators()
	{
		if (this.isChangingToRandomLane())
		{
			if (this.flashingIndicator == OpponentVehicle.Indicator.None)
			{
				this.enableIndicator();
			}
			else if (GameplayData.RaceTime - this.indicatorTime > 0.25f)
			{
				this.flashIndicator(this.flashingIndicator);
			}
		}
		else if (this.flashingIndicator != OpponentVehicle.Indicator.None)
		{
			// Once the base class leaves its random-lane state, the light is switched off and the
			// state returns to None.
			this.disableIndicator(this.flashingIndicator);
		}
	}

	private enum Indicator
	{
		None,
		Left,
		Right
	}
}
