/*
 * Raises the checkpoint-crossing event when a collider on the "Player" layer enters this trigger.
 */
using UnityEngine;

public class CheckpointTrigger : MonoBehaviour {

	private int playerLayer;

	// Unity Methods

	void Awake()
	{
		playerLayer = LayerMask.NameToLayer("Player");
	}

	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.layer == playerLayer)
		{
			EventManager.OnCheckpointCrossing();
		}
	}
}
