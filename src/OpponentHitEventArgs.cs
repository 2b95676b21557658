/*
 * Holds the three values given to EventManager.OnOpponentHit, fixed at construction and exposed
 * only through getters. ContactPoint is a Vector3 struct, so each read returns a copy that cannot
 * change the stored point.
 */
using System;
using UnityEngine;

/// <summary>
/// OpponentHitEventArgs - Data class to OpponentHit game event
/// </summary>
public class OpponentHitEventArgs : EventArgs
{
	private bool backHit;
	private Vector3 contactPoint;
	private Transform myTransform;

	public OpponentHitEventArgs(bool backHit, Vector3 contactPoint, Transform myTransform)
	{
		this.backHit = backHit;
		this.contactPoint = contactPoint;
		this.myTransform = myTransform;
	}

	public bool BackHit
	{
		get 
		{
			return backHit;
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
