/*
 * Static wrappers over PlayerPrefs that give each saved score, setting, purchase flag and
 * cross-promotion value its own key and default. Some booleans are stored as 1/0 ints and others
 * as "True"/"False" strings, and each Load must read the same format its Save writes. The setters
 * only stage values; SaveToDisk flushes them to storage. showingLeaderboard lives only in a static
 * field and is never persisted.
 */
using UnityEngine;

public class Database : MonoBehaviour
{
	public static bool Buying = false;

	#region Shop

	#region Persistent

	/// <summary>
	/// Writes all staged PlayerPrefs changes to storage now instead of waiting for Unity to do it.
	/// </summary>
	public static void SaveToDisk()
	{
		PlayerPrefs.Save ();
	}

	#endregion
	
	#region User

	/// <summary>
	/// No comparison is made here; the caller decides whether meters beats LoadHighscore.
	/// </summary>
	public static void SaveHighscore(float meters)
	{
		PlayerPrefs.SetFloat("HighScoreUser", meters);
	}

	public static float LoadHighscore()
	{
		return PlayerPrefs.GetFloat("HighScoreUser", 0);
	}
	
	public static void SaveLastScore(float meters)
	{
		PlayerPrefs.SetFloat("ScoreUser", meters);
	}
	
	public static float LoadLastScore()
	{
		return PlayerPrefs.GetFloat("ScoreUser", 0);
	}

	public static void SaveTutorialDone(bool done)
	{
		PlayerPrefs.SetInt("TutorialDone", done ? 1 : 0);
	}

	public static bool LoadTutorialDone()
	{
		// Any nonzero int counts as true; a missing key gives false.
		return (PlayerPrefs.GetInt ("TutorialDone", 0) == 0) ? false : true;
	}
	
	public static void SaveSound(bool soundEnabled)
	{
		PlayerPrefs.SetInt("SoundOptionUser", soundEnabled ? 1 : 0);
	}
	
	public static bool LoadSound()
	{
		// Sound defaults to on, because a missing key reads as 1.
		return (PlayerPrefs.GetInt("SoundOptionUser", 1) == 0) ? false : true ;
	}

	/// <summary>
	/// Reads CoreConfig.Instance, so the CoreConfig component must have run Awake before this is
	/// called.
	/// </summary>
	public static bool AllPlayersBought()
	{
		// True only if every index from 0 to Count-1 has its Player_i key set.
		for(int i = 0; i < CoreConfig.Instance.players.Count; i++)
		{
			if(!LoadUnlockPlayer(i))
			{
				return false;
			}
		}
		return true;
	}

	#endregion

	#region Purchase

	public static void SaveNoAds(bool bought)
	{
		PlayerPrefs.SetInt("NoAdsPurchaseDone", bought ? 1 : 0);
	}

	public static bool LoadNoAds()
	{
		return (PlayerPrefs.GetInt ("NoAdsPurchaseDone", 0) == 0) ? false : true;
	}

	public static void SaveUnlockAll(bool bought)
	{
		PlayerPrefs.SetInt("UnlockAllPurchaseDone", bought ? 1 : 0);
	}

	public static bool LoadUnlockAll()
	{
		return (PlayerPrefs.GetInt ("UnlockAllPurchaseDone", 0) == 0) ? false : true;
	}

	/// <summary>
	/// The key is Player_ plus the index, for example Player_2 for the third car, matching
	/// LoadUnlockPlayer and AllPlayersBought.
	/// </summary>
	public static void SaveUnlockPlayer(int player, bool bought)
	{
		PlayerPrefs.SetInt("Player_" + player, bought ? 1 : 0);
	}

	public static bool LoadUnlockPlayer(int player)
	{
		return (PlayerPrefs.GetInt ("Player_" + player, 0) == 0) ? false : true;
	}

	#endregion

	#region CrossPromotion
	/// <summary>
	/// Stores UtcNow ticks as a decimal string, because PlayerPrefs has no long setter;
	/// CrossPromotion later subtracts this from UtcNow ticks.
	/// </summary>
	public static void SaveTimeCrossPromotion()
	{
		System.DateTime dt = System.DateTime.UtcNow;
        long time = dt.Ticks;

		PlayerPrefs.SetString("LastCrossPromotionTime", "" + time);
	}
	
	public static long LoadTimeCrossPromotion()
	{
		string time = PlayerPrefs.GetString("LastCrossPromotionTime", "");
		
		// A missing key returns -1; a stored string that is not a number makes Convert.ToInt64
		// throw.
		return (time == "") ? -1 : System.Convert.ToInt64(time);
	}
	
	public static void SavePrevIconCrossPromotion(int ind)
	{
		PlayerPrefs.SetInt("PrevIcon",ind);
	}
	
	public static int LoadPrevIconCrossPromotion()
	{
		// Defaults to 0, the first icon.
		return PlayerPrefs.GetInt("PrevIcon", 0);
	}
	
	// Save Url icon
	public static void SaveUrlIconCrossPromotion(int index, string id)
	{
		PlayerPrefs.SetString("IconURL_" + index, id);
	}
	
	// Load Url icon
	public static string LoadUrlIconCrossPromotion(int index)
	{
		return PlayerPrefs.GetString("IconURL_" + index);
	}
	
	// Save Name icon
	public static void SaveNameIconCrossPromotion(int index, string name)
	{
		PlayerPrefs.SetString("IconName_" + index, name);
	}
	
	// Load Name icon
	public static string LoadNameIconCrossPromotion(int index)
	{
		return PlayerPrefs.GetString("IconName_" + index);
	}
	
	// Save Check time
	public static void SaveCheckTimeCrossPromotion(float hours)
	{
		// Interval in hours that ValidTimeCrossPromotion compares against; each fetched promotion
		// row overwrites it.
		PlayerPrefs.SetFloat("TimeCrossPromotion", hours);
	}
	
	// Load Check time
	public static float LoadCheckTimeCrossPromotion()
	{
		// A missing key reads as 0, so any cached timestamp in the past counts as expired.
		return PlayerPrefs.GetFloat("TimeCrossPromotion");
	}

	#endregion
	
	#region SocialButtons

	public static void SaveFacebookButton(bool isEnabled)
	{
		if(isEnabled)
		{
			PlayerPrefs.SetString("FacebookButton", "True");
		}
		else
		{
			PlayerPrefs.SetString("FacebookButton", "False");
		}
	}

	public static bool LoadFacebookButton()
	{
		// bool.Parse accepts only true/false text and throws on anything else; the "False" default
		// keeps a missing key false.
		return bool.Parse(PlayerPrefs.GetString("FacebookButton","False"));
	}

	public static void SaveTwitterButton(bool isEnabled)
	{
		if(isEnabled)
		{
			PlayerPrefs.SetString("TwitterButton", "True");
		}
		else
		{
			PlayerPrefs.SetString("TwitterButton", "False");
		}
	}

	public static bool LoadTwitterButton()
	{
		return bool.Parse(PlayerPrefs.GetString("TwitterButton","False"));
	}

	public static void SaveGooglePlusButton(bool isEnabled)
	{
		if(isEnabled)
		{
			PlayerPrefs.SetString("GooglePlusButton", "True");
		}
		else
		{
			PlayerPrefs.SetString("GooglePlusButton", "False");
		}
	}

	public static bool LoadGooglePlusButton()
	{
		return bool.Parse(PlayerPrefs.GetString("GooglePlusButton","False"));
	}

	#endregion

	#region Social

	/// <summary>
	/// Writes "False", so IsFirstInstalation, whose default is "True", reports false from then on.
	/// </summary>
	public static void FirstInstalationDone()
	{
		PlayerPrefs.SetString("FirstInstalation", "False");
	}
	
	public static bool IsFirstInstalation()
	{
		return bool.Parse(PlayerPrefs.GetString("FirstInstalation","True"));
	}
	
	public static void SavePlayerConnectionAttemps(int playerConnectionAttemps)
	{
		PlayerPrefs.SetInt("PlayerConnectionAttemps", playerConnectionAttemps);
	}
	
	public static int LoadPlayerConnectionAttemps()
	{
		return PlayerPrefs.GetInt("PlayerConnectionAttemps", 0);
	}
	
	public static void SavePlayerConnected(bool isPlayerConnected)
	{
		PlayerPrefs.SetString("PlayerConnected", isPlayerConnected ? "True" : "False");
	}
	
	public static bool LoadPlayerConnected()
	{
		return bool.Parse(PlayerPrefs.GetString("PlayerConnected", "False"));
	}
	
	/// <summary>
	/// Held in memory only: it resets to false on each launch and is shared by every caller.
	/// </summary>
	private static bool showingLeaderboard = false;
	
	public static void SaveShowingLeaderboard(bool isShowingLeaderboard)
	{
		showingLeaderboard = isShowingLeaderboard;
	}
	
	public static bool LoadShowingLeaderboard()
	{
		return showingLeaderboard;
	}
	
	public static void SavePlayerAchievements(int achievements)
	{
		PlayerPrefs.SetInt("PlayerAchievements", achievements);
	}
	
	public static int LoadPlayerAchievements()
	{
		return PlayerPrefs.GetInt("PlayerAchievements", 0);
	}
	
	#endregion
	
	#endregion
}
