/*
 * Holds the four values given to EventManager.OnPlayerHit, fixed at construction: front and left
 * hit flags, a contact point and a transform. Nothing ties the two flags together, so handlers
 * must read each flag on its own.
 */
using System;
using UnityEngine;

/// <summary>
/// PlayerHitEventArgs - Data class to PlayerHit game event
/// </summary>
public class PlayerHitEventArgs : EventArgs
{
	private bool frontHit;
	private bool leftHit;
	private Vector3 contactPoint;
	private Transform myTransform;

	public PlayerHitEventArgs(bool frontHit, bool leftHit, Vector3 contactPoint, Transform myTransform)
	{
		this.frontHit = frontHit;
		this.leftHit = leftHit;
		this.contactPoint = contactPoint;
		this.myTransform = myTransform;
	}

	public bool FrontHit
	{
		get 
		{
			return frontHit;
		}
	}

	public bool LeftHit
	{
		get 
		{
			return leftHit;
		}
	}

	public Vector3 ContactPoint
	{
		get 
		{
			return contactPoint;
		}
	}

	public Transform MyTransform
	{
		get 
		{
			return myTransform;
		}
	}
}
