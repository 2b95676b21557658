/*
 * Shows one cross-promotion icon at a time on a UI sprite. On Start it hides everything, fills
 * placeholder URL and name arrays for the configured account, then runs a coroutine. The coroutine
 * either reloads cached icons from persistent storage or, when a cached file is missing or the
 * cache has expired, queries Parse, downloads each icon, caches icons to disk and URLs, names and
 * a timestamp through Database, then shows the promotion. ShowCrossPromotion enables only the icon
 * whose index is stored in prefs, advancing it by one after ChangeCrossPromotion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Parse;

public class CrossPromotion : MonoBehaviour 
{
	/// <summary>
	/// Parse class queried for promotion rows; only rows whose show field equals "yes" are taken,
	/// sorted by their order field.
	/// </summary>
	public const string crossParse = "CrossAndroid";
	
	private static CrossPromotion instance;
	
	public UISprite crossPromotion;
	public List<UITexture> crossPromotionTextures;
	
	private List<Texture2D> iconsCrossPromotion = new List<Texture2D>();
	private List<string> urlsCrossPromotion = new List<string>();
	private List<string> namesCrossPromotion = new List<string>();
	
	/// <summary>
	/// Starts true, so the first ShowCrossPromotion of a session moves on to the next icon;
	/// ChangeCrossPromotion sets it again.
	/// </summary>
	private bool changeCrossPromotion = true;
	
	private bool gamePendingReview = false;
	
	private Texture2D[] dummyIconsCrossPromotion;
	/// <summary>
	/// Sized to the texture list, but only indices 0 to 2 get values, and only for the four handled
	/// accounts; with account None every entry stays null.
	/// </summary>
	private string[] dummyUrlsCrossPromotion;
	private string[] dummyNamesCrossPromotion;
	
	
	public static CrossPromotion Instance
	{
		get
		{
			return instance;
		}
	}
	
	public bool GamePendingReview
	{
		get
		{
			return this.gamePendingReview;
		}
	}
	
	public string[] DummyUrlsCrossPromotion
	{
		get
		{
			return dummyUrlsCrossPromotion;
		}
	}
	
	public string[] DummyNamesCrossPromotion
	{
		get
		{
			return dummyNamesCrossPromotion;
		}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	// Use this for initialization
	void Start () 
	{
		initCrossPromotion();
		
	}
	
	private void initCrossPromotion()
	{
		DisableCrossPromotion();
		
		dummyIconsCrossPromotion = AppEventHandlerData.Instance.dummyIconsCrossPromotion;
		// Every loop in this class runs over the assigned textures.
		dummyUrlsCrossPromotion = new string[crossPromotionTextures.Count];
		dummyNamesCrossPromotion = new string[crossPromotionTextures.Count];
		
		if(AppEventHandlerData.Instance.account == AppEventHandlerData.Account.AlleTro)
		{
			// Indices 0 to 2 are written, so the texture list needs at least 3 entries.
			dummyUrlsCrossPromotion[0] = "990922650";
			dummyUrlsCrossPromotion[1] = "996986893";
			dummyUrlsCrossPromotion[2] = "932381063";
			
			dummyNamesCrossPromotion[0] = "Cartoon Monkey Runner";
			dummyNamesCrossPromotion[1] = "Cartoon Panda Run";
			dummyNamesCrossPromotion[2] = "Robber Race Escape";
		}
		else if(AppEventHandlerData.Instance.account == AppEventHandlerData.Account.Wellanor)
		{
			dummyUrlsCrossPromotion[0] = "979863138";
			dummyUrlsCrossPromotion[1] = "990200785";
			dummyUrlsCrossPromotion[2] = "987824614";
			
			dummyNamesCrossPromotion[0] = "Horse Trail Riding";
			dummyNamesCrossPromotion[1] = "MC Airplane Racing";
			dummyNamesCrossPromotion[2] = "Safari Run Free";
		}
		else if(AppEventHandlerData.Instance.account == AppEventHandlerData.Account.Dradarel)
		{
			dummyUrlsCrossPromotion[0] = "985688432";
			dummyUrlsCrossPromotion[1] = "983171439";
			dummyUrlsCrossPromotion[2] = "988798593";
			
			dummyNamesCrossPromotion[0] = "Mine Passengers";
			dummyNamesCrossPromotion[1] = "OMG Horse Races";
			dummyNamesCrossPromotion[2] = "WW2 Shooting";
		}
		else if(AppEventHandlerData.Instance.account == AppEventHandlerData.Account.JalviTra)
		{
			dummyUrlsCrossPromotion[0] = "1055300329";
			dummyUrlsCrossPromotion[1] = "1064866877";
			dummyUrlsCrossPromotion[2] = "1057518273";
			
			dummyNamesCrossPromotion[0] = "Flight Simulator";
			dummyNamesCrossPromotion[1] = "Drag Racing Simulator";
			dummyNamesCrossPromotion[2] = "Wild Animal Simulator";
		}

		// Started after the placeholder arrays are filled, since the coroutine's other branch
		// reads dummyIconsCrossPromotion.
		StartCoroutine(DownloadCrossPromotion());
	}
	IEnumerator DownloadCrossPromotion()
	{
		iconsCrossPromotion.Clear();
		urlsCrossPromotion.Clear();
		namesCrossPromotion.Clear();
		
		gamePendingReview = false;
		
		if(!gamePendingReview)//NO REVISION
		{
			bool existsFile = true;
			
			// The cache counts as complete only if icon0.png through icon{Count-1}.png all exist
			// in persistentDataPath.
			for(int i = 0; i < crossPromotionTextures.Count; i++)
			{
				if(!File.Exists(Path.Combine(Application.persistentDataPath,"icon" + i + ".png")))
					existsFile = false;
			}
			
			// Fetches when any cached icon is missing or the saved timestamp is older than the
			// saved check interval; otherwise it reloads from disk.
			if(!existsFile || ValidTimeCrossPromotion(Database.LoadTimeCrossPromotion()))
			{
				var query = ParseObject.GetQuery(crossParse)
				.WhereEqualTo("show", "yes")
				.OrderBy("order");
					
				var task = query.FindAsync();
				// Polls the task once per frame so waiting does not block the main thread.
				while(!task.IsCompleted)
					yield return null;
				
				IEnumerable<ParseObject> results;
				// Reading Result of a faulted task throws; that case is treated like no results,
				// which leaves the promotion hidden.
				try
				{
					results = task.Result;
				}
				catch (System.Exception)
				{
					results = null;
				}
				
				if(results != null)
				{
					foreach(var iterator in results)
					{
						// Each row overwrites the stored check interval, so the last row's time
						// field sets the next expiry test.
						Database.SaveCheckTimeCrossPromotion(iterator.Get<float>("time"));
						
						ParseFile file = iterator.Get<ParseFile>("icon");
						WWW webResource = new WWW(file.Url.ToString());
						
						// Suspends the coroutine until this icon's download finishes.
						yield return webResource;
						
						// A row whose icon did not download is skipped, so icons, URLs and names stay
						// aligned.
						if(webResource.texture != null)
						{
							iconsCrossPromotion.Add(webResource.texture);
							urlsCrossPromotion.Add(iterator.Get<string>("url"));
							namesCrossPromotion.Add(iterator.Get<string>("title"));
						}
						webResource.Dispose();
					}
					
					// Needs at least Count icons; with fewer the promotion stays hidden, as when the
					// query fails. Each icon is cached to disk and its URL and name to prefs, so the
					// next launch can skip the fetch.
					if(iconsCrossPromotion.Count < crossPromotionTextures.Count)
						yield break;
					
					// Only the first Count icons are shown and cached; any extra rows are dropped.
					for(int i = 0; i < crossPromotionTextures.Count; i++)
					{
						crossPromotionTextures[i].mainTexture = iconsCrossPromotion[i];
						
						SaveTextureInDisk(iconsCrossPromotion[i],i);
						
						Database.SaveUrlIconCrossPromotion(i,urlsCrossPromotion[i]);
						Database.SaveNameIconCrossPromotion(i,namesCrossPromotion[i]);
						Database.SaveTimeCrossPromotion();
					}
					
					ShowCrossPromotion();
				}
			}
			else
			{
				// URLs and names are not reloaded here; they stay as the last fetch stored them in
				// prefs.
				for(int i = 0; i < crossPromotionTextures.Count; i++)
				{
					crossPromotionTextures[i].mainTexture = ReadTextureFromDisk(i);
				}
				
				ShowCrossPromotion();
			}
		}
		else //REVIEW
		{
			for(int i = 0; i < crossPromotionTextures.Count; i++)
				crossPromotionTextures[i].mainTexture = dummyIconsCrossPromotion[i];
			
			ShowCrossPromotion();
		}
	}
	
	public void DisableCrossPromotion()
	{
		crossPromotion.enabled = false;
		
		for(int i = 0; i < crossPromotionTextures.Count; i++)
			crossPromotionTextures[i].enabled = false;
	}
	
	public bool IsCrossPromotionEnabled()
	{
		return crossPromotion.enabled;
	}
	
	/// <summary>
	/// With 3 textures and PrevIcon 2 stored, a pending change moves to 3, wraps to 0, enables icon
	/// 0 and stores 0. Without a pending change, icon 2 stays shown. A stored index past the list
	/// end also falls back to 0.
	/// </summary>
	public void ShowCrossPromotion()
	{
		crossPromotion.enabled = true;
		
		int prevIconCrossPromotion = Database.LoadPrevIconCrossPromotion();
		
		if(changeCrossPromotion)
		{
			prevIconCrossPromotion++;
			
			if(prevIconCrossPromotion >= crossPromotionTextures.Count) 
   			{
				prevIconCrossPromotion = 0;
   			}
			
			changeCrossPromotion = false;
		}
		else
		{
			if(prevIconCrossPromotion >= crossPromotionTextures.Count)
			{
				prevIconCrossPromotion = 0;
			}
		}
	
		for(int i = 0; i < crossPromotionTextures.Count; i++)
		{
			if(i == prevIconCrossPromotion)
			{
				crossPromotionTextures[i].enabled = true;
				
				Database.SavePrevIconCrossPromotion(i);
			}
			else
			{
				crossPromotionTextures[i].enabled = false;
			}
		}
	}
	
	public void ChangeCrossPromotion()
	{
		this.changeCrossPromotion = true;
	}
	
	/// <summary>
	/// The file name pattern must match the one used by ReadTextureFromDisk and the existence check
	/// in the coroutine.
	/// </summary>
	public void SaveTextureInDisk(Texture2D texture, int index)
	{
		// Encode texture into PNG
		byte[] bytes = texture.EncodeToPNG();
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath,"icon" + index + ".png"), bytes);
	}
	
	/// <summary>
	/// LoadImage resizes the 192x192 placeholder to the PNG's own dimensions; a missing file makes
	/// ReadAllBytes throw.
	/// </summary>
	public Texture2D ReadTextureFromDisk(int index)
	{
		// Read icon bytes from the file
		Texture2D texture = new Texture2D(192,192, TextureFormat.RGB24, false);
		byte[] fileData = File.ReadAllBytes(Path.Combine(Application.persistentDataPath,"icon" + index + ".png"));
		
		texture.LoadImage(fileData);
		
		return texture;
		
	}
	
	/// <summary>
	/// True when more hours have passed since the given ticks than the stored interval. For
	/// example, an interval of 24 with a timestamp 30 hours old gives true. With no timestamp
	/// saved, time is -1, so the span covers all ticks since year 1 and the result is true. With no
	/// interval saved the limit is 0, so any past timestamp counts as expired.
	/// </summary>
	public bool ValidTimeCrossPromotion(long time)
	{
		System.TimeSpan timeSpan = new System.TimeSpan(System.DateTime.UtcNow.Ticks - time);
		
		if(timeSpan.TotalHours > Database.LoadCheckTimeCrossPromotion())
		{
			return true;
		}
		else
		{
			return false;
		}
	}
}
