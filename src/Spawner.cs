using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Spawner - During a race keeps traffic, turbo pick-ups and the checkpoint ahead of the player. It
/// reuses the scene's objects once they are free: inactive, or far behind the player.
/// </summary>
public sealed class Spawner : MonoBehaviour
{
	public List<GameObject> opponents;
	public List<GameObject> turbos;
	public GameObject checkpoint;

	/// <summary>
	/// Objects are placed this far ahead of the player.
	/// </summary>
	public float spawnDistance = 150f;
	public float opponentGap = 40f;
	public float turboGap = 100f;
	/// <summary>
	/// An object this far behind the player is free to be placed again.
	/// </summary>
	public float freeDistance = 30f;
	public float checkpointDistance = 1500f;

	private float nextOpponentPos;
	private float nextTurboPos;

	void OnEnable()
	{
		EventManager.StartRace += startRaceHandler;
		EventManager.EndRace += endRaceHandler;
	}

	void OnDisable()
	{
		EventManager.StartRace -= startRaceHandler;
		EventManager.EndRace -= endRaceHandler;
	}

	void startRaceHandler(object sender, StartRaceEventArgs e)
	{
		disableAll();

		float playerPos = e.SelectedPlayer.transform.position.z;
		nextOpponentPos = playerPos + opponentGap;
		nextTurboPos = playerPos + turboGap;

		GameplayData.CheckpointIni = playerPos;
		GameplayData.CheckpointEnd = playerPos + checkpointDistance;
		placeCheckpoint();
	}

	void endRaceHandler(object sender, EventArgs e)
	{
		disableAll();
	}

	void Update()
	{
		if(GameplayData.Playing)
		{
			float playerPos = GameplayData.Player.transform.position.z;

			for(; nextOpponentPos < playerPos + spawnDistance; nextOpponentPos += opponentGap)
			{
				Lane lane = spawn(opponents, nextOpponentPos, playerPos);
				if(lane != null)
					EventManager.OnSpawnOpponent(lane);
			}

			for(; nextTurboPos < playerPos + spawnDistance; nextTurboPos += turboGap)
				spawn(turbos, nextTurboPos, playerPos);

			// Once passed, the checkpoint moves one stretch further on.
			if(playerPos > GameplayData.CheckpointEnd)
			{
				GameplayData.CheckpointIni = GameplayData.CheckpointEnd;
				GameplayData.CheckpointEnd += checkpointDistance;
				placeCheckpoint();
			}
		}
	}

	/// <summary>
	/// Places a free object at pos in the lane that SpawnFreeObj hands out and activates it. Returns
	/// the lane, or null when no object is free.
	/// </summary>
	Lane spawn(List<GameObject> objs, float pos, float playerPos)
	{
		GameObject obj = objs.Find(o => !o.activeSelf || o.transform.position.z < playerPos - freeDistance);
		SpawnFreeObjEventArgs e = EventManager.OnSpawnFreeObj();
		if(obj == null || e == null)
			return null;

		// Deactivated first, so an opponent that is reused listens to SpawnOpponent again.
		obj.SetActive(false);
		obj.transform.position = new Vector3(e.LaneIni.Pos, 0f, pos);
		obj.SetActive(true);
		return e.LaneIni;
	}

	void placeCheckpoint()
	{
		checkpoint.transform.position = new Vector3(0f, 0f, GameplayData.CheckpointEnd);
		checkpoint.SetActive(true);
	}

	void disableAll()
	{
		foreach(GameObject obj in opponents)
			obj.SetActive(false);
		foreach(GameObject obj in turbos)
			obj.SetActive(false);
		checkpoint.SetActive(false);
	}
}
