using System;
using UnityEngine;

[ExecuteInEditMode]
[CreateAssetMenu(fileName = "AppEventHandlerData", menuName = "Template/AppEventHandlerData", order = 1)]
public class AppEventHandlerData : ScriptableObject
{	
	private AppEventHandlerData()
	{
	}
	
	/// <summary>
	/// Cached by Instance on first access and reused for the rest of the session.
	/// </summary>
	private static AppEventHandlerData instance = null;
	
	public enum Account {None, AlleTro, Wellanor, Dradarel, JalviTra}
	
	public PlayerData[] playerProducts;
	public ProductData unlockAllProduct;
	public ProductData noAdsProduct;
	
	public string bundleVersion = "1.0.1";
	public string bundleId = "com.Car.Speed.Racing.CSR";
	public string gameName = "Car Speed Racing";
	
	public Texture2D[] dummyIconsCrossPromotion;
	
	
	/////////////////////////////////////////////
	
	public Account account = Account.Wellanor;
	
	public string LeaderboardId = "gc.topspeedrunnerfree.wellanorgames.com";
	
	private int[] notificationsTime = new int[] {172800, 432000, 604800, 1296000, 2074000, 2592000, 5184000}; //48h, 120h, 168h, 360h, 576h, 720h, 1440h (hours)
	/// <summary>
	/// Index-aligned with notificationsTime: text i goes with delay i, so both arrays must keep the
	/// same length and order.
	/// </summary>
	private string[] notificationsText = new string[] {"This is crazy! What is going on?", 							//48h
														"What?! Someone just beat your high score!", 				//120h
														"WOOOW! There is some heavy competition, Can you handle it?!", 	//168h
														"OMG! How did you do that?! Show me your skills!", 			//360h
														"How is this possible?! Check out!",						//576h
														"Hey! Its time to play!", 									//720h
														"OMG?! Someone just beat your high score!" }; 				//1440h
	
	public string[] Achievements = new string[]{"achievement_slow", 						//Slow runner
												"achievement_regular",						//Regular runner
												"achievement_fast",							//Fast runner
												"achievement_faster",						//Faster runner
												"achievement_the_fastest"};					//The fastest runner
	/// <summary>
	/// Index-aligned with Achievements: entry i is the meters needed for achievement i, so both
	/// arrays must keep the same length and order.
	/// </summary>
	public int[] AchievementPoints = new int[]{5000,										//Slow runner - 5000 meters reached
												15000,										//Regular runner - 15000 meters reached
												30000,										//Fast runner - 30000 meters reached
												45000,										//Faster runner - 45000 meters reached
												60000};										//The fastest runner - 60000 meters reached
	
	/// <summary>
	/// Returns the internal array itself, not a copy, so a caller that changes an element changes
	/// it for every other reader.
	/// </summary>
	public int[] NotificationsTime
	{
		get
		{
			return notificationsTime;
		}
	}
	
	public string[] NotificationsText
	{
		get
		{
			return notificationsText;
		}
	}
	
	
	/// <summary>
	/// Loads the asset named "AppEventHandlerData" from a Resources folder once. If it is absent, a
	/// blank in-memory instance is made instead, so product entries and icon references keep their
	/// unassigned defaults.
	/// </summary>
	public static AppEventHandlerData Instance
	{
		get
		{
			if (instance == null)
			{
				instance = Resources.Load("AppEventHandlerData") as AppEventHandlerData;
				if (instance == null)
				{
					// If not found, autocreate the asset object.
					instance = CreateInstance<AppEventHandlerData>();
				}
			}
			return instance;
		}
	}
	
	[System.Serializable]
	public class ProductData
	{
		public string productId;
		
		public string analytic;
	}
	
	[System.Serializable]
	public class PlayerData : ProductData
	{
		public bool free;
	}
	
	
	
}
