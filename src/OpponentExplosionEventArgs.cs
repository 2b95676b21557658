/*
 * Holds the two values given to EventManager.OnOpponentExplosion, a transform and whether the
 * other party was the player, fixed at construction and readable only through getters.
 */
using System;
using UnityEngine;

/// <summary>
/// OpponentExplosionEventArgs - Data class to OpponentExplosion game event
/// </summary>
public class OpponentExplosionEventArgs : EventArgs
{
	private Transform myTransform;
	private bool otherIsPlayer;

	public OpponentExplosionEventArgs(Transform myTransform, bool otherIsPlayer)
	{
		this.myTransform = myTransform;
		this.otherIsPlayer = otherIsPlayer;
	}

	public Transform MyTransform
	{
		get 
		{
			return myTransform;
		}
	}

	public bool OtherIsPlayer
	{
		get 
		{
			return otherIsPlayer;
		}
	}
}
