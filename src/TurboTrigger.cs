using UnityEngine;

public class TurboTrigger : MonoBehaviour {

	private int playerLayer;

	// Unity Methods

	void Awake()
	{
		playerLayer = LayerMask.NameToLayer("Player");
	}

	/// <summary>
	/// Only the player takes a turbo pick-up; it then disappears until the Spawner places it again.
	/// </summary>
	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.layer == playerLayer)
		{
			EventManager.OnTakeTurbo();
			gameObject.SetActive(false);
		}
	}
}
