/*
 * Builds the game's objects in code before the first frame. Build first sets up the Parse client,
 * then creates the config with checkpoint times and three cars, the managers, analytics, ads, the
 * UI panel, the cross-promotion widgets and the Spawner with its pools. Small helpers make a heavy
 * physics body, an inactive trigger and a parented child. The returned Scene keeps references that
 * the console driver uses, for example Gameplay for pause and resume.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Parse;
using UnityEngine;

/// <summary>
/// Builds the game's scene in code, as the scene file would hold it: the configured cars, the game's
/// managers, the pooled traffic, turbo pick-ups and checkpoint, and the cross promotion widgets.
/// </summary>
public sealed class Scene
{
	public CoreConfig Config;
	public Core Core;
	public Gameplay Gameplay;
	public LaneManager LaneManager;
	public Tutorial Tutorial;
	public AdsManager AdsManager;
	public UIManager UIManager;
	public CrossPromotion CrossPromotion;
	public Spawner Spawner;

	public static Scene Build()
	{
		// Parse reads its data from a Parse/data folder beside the program, and it is set up
		// before any component is added.
		ParseClient.Initialize(Path.Combine(AppContext.BaseDirectory, "Parse", "data"));
		Scene scene = new Scene();

		scene.Config = new GameObject("CoreConfig").AddComponent<CoreConfig>();
		scene.Config.checkpointTimes = new List<float> { 30, 25, 20, 15 };
		// Cars 0 and 1 are vehicles and car 2 is the only animal; base and top speeds rise by 5
		// per car.
		scene.Config.players.Add(car(0, false, 50, 100));
		scene.Config.players.Add(car(1, false, 55, 105));
		scene.Config.players.Add(car(2, true, 60, 110));

		scene.Core = new GameObject("Core").AddComponent<Core>();
		scene.Gameplay = new GameObject("Gameplay").AddComponent<Gameplay>();
		scene.LaneManager = new GameObject("LaneManager").AddComponent<LaneManager>();
		new GameObject("PlayerInput").AddComponent<PlayerInput>();
		scene.Tutorial = new GameObject("Tutorial").AddComponent<Tutorial>();
		new GameObject("Shop").AddComponent<Shop>();

		GameObject app = new GameObject("AppEventHandler");
		GoogleAnalyticsV3 analytics = app.AddComponent<GoogleAnalyticsV3>();
		// The analytics component sits on the same object as AppEventHandler and is handed to it
		// directly.
		app.AddComponent<AppEventHandler>().analytics = analytics;
		scene.AdsManager = new GameObject("AdsManager").AddComponent<AdsManager>();

		scene.UIManager = new GameObject("UIManager").AddComponent<UIManager>();
		scene.UIManager.panelGameplay = new GameObject("PanelGameplay");
		scene.UIManager.panelGameplay.SetActive(false);

		GameObject cross = new GameObject("CrossPromotion");
		scene.CrossPromotion = cross.AddComponent<CrossPromotion>();
		scene.CrossPromotion.crossPromotion = cross.AddComponent<UISprite>();
		for (int i = 0; i < 3; i++)
			scene.CrossPromotion.crossPromotionTextures.Add(child(cross, "Icon" + i).AddComponent<UITexture>());

		scene.Spawner = new GameObject("Spawner").AddComponent<Spawner>();
		// i % 4 != 3 makes opponents 3 and 7 animals and the other six vehicles, all of them
		// pooled and inactive.
		for (int i = 0; i < 8; i++)
			scene.Spawner.opponents.Add(opponent(i, i % 4 != 3));
		// Four turbo triggers with 2-unit sides and one checkpoint trigger 20 wide; each starts
		// inactive, as made by pickUp.
		for (int i = 0; i < 4; i++)
			scene.Spawner.turbos.Add(pickUp("Turbo" + i, new Vector3(2, 2, 2)).AddComponent<TurboTrigger>().gameObject);
		scene.Spawner.checkpoint = pickUp("Checkpoint", new Vector3(20, 4, 4)).AddComponent<CheckpointTrigger>().gameObject;
		return scene;
	}

	private static CoreConfig.PlayerData car(int index, bool animal, float speed, float speedMax)
	{
		CoreConfig.PlayerData data = new CoreConfig.PlayerData { speedPlayer = speed, speedPlayerMax = speedMax };

		GameObject gameplay = new GameObject("Car" + index);
		gameplay.layer = LayerMask.NameToLayer("Player");
		Rigidbody rb = body(gameplay);
		if (animal)
			gameplay.AddComponent<PlayerAnimal>();
		else
			gameplay.AddComponent<PlayerVehicle>();
		// The wheel under the race car is given the car's Rigidbody; the wheel on the selection
		// copy gets none.
		child(gameplay, "Wheel").AddComponent<WheelGameplay>().characterRigidbody = rb;
		data.playerGameplay = gameplay;

		data.playerSelection = new GameObject("SelectionCar" + index);
		data.playerSelection.transform.position = data.iniSelectionPosition;
		child(data.playerSelection, "Wheel").AddComponent<WheelSelection>();
		return data;
	}

	/// <summary>
	/// Pooled, so it waits inactive until the Spawner places it.
	/// </summary>
	private static GameObject opponent(int index, bool vehicle)
	{
		GameObject go = new GameObject((vehicle ? "OpponentVehicle" : "OpponentAnimal") + index);
		// The object is deactivated before its components are added, so under Unity's rules none
		// of them wakes before it is activated.
		go.SetActive(false);
		go.layer = LayerMask.NameToLayer("Opponent");
		body(go);
		GameObject item = child(go, "Item_Slipsteam");
		// The slipstream item child carries a tag equal to its name, an Animation, and a white,
		// fully opaque material colour.
		item.tag = "Item_Slipsteam";
		item.AddComponent<Animation>();
		item.AddComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
		if (vehicle)
		{
			// Only vehicles get the two indicator children, each tagged with its side.
			child(go, "IndicatorLeft").tag = "IndicatorLeft";
			child(go, "IndicatorRight").tag = "IndicatorRight";
			go.AddComponent<OpponentVehicle>();
		}
		else
		{
			go.AddComponent<OpponentAnimal>();
		}
		return go;
	}

	private static Rigidbody body(GameObject go)
	{
		Rigidbody rb = go.AddComponent<Rigidbody>();
		// A mass of 1000 with no gravity, and a 2 by 1.5 by 4 box collider that is longest along
		// z.
		rb.mass = 1000;
		rb.useGravity = false;
		go.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 4);
		return rb;
	}

	private static GameObject pickUp(string name, Vector3 size)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		BoxCollider box = go.AddComponent<BoxCollider>();
		// A trigger collider reports overlaps instead of blocking bodies.
		box.isTrigger = true;
		box.size = size;
		return go;
	}

	private static GameObject child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}
}
