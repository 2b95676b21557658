/*
 * Checks that Shop turns purchase events into saved unlocks only while it is enabled, and that
 * startup unlocks free cars before the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ShopTest : GameTest
{
	[Fact]
	public void PurchasesAreKeptOnlyWhileTheShopIsEnabled()
	{
		// Only a bare Shop is created, so every Database change here comes from its handling of
		// the EventManager events.
		Shop shop = new GameObject("Shop").AddComponent<Shop>();

		EventManager.OnUnlockPlayer(1);
		EventManager.OnUnlockAll();
		EventManager.OnNoAds();

		Assert.True(Database.LoadUnlockPlayer(1));
		Assert.False(Database.LoadUnlockPlayer(2));
		Assert.True(Database.LoadUnlockAll());
		Assert.True(Database.LoadNoAds());

		// Resetting these PlayerPrefs keys by hand means the next asserts pass only if the
		// disabled Shop ignores the events.
		PlayerPrefs.SetInt("Player_2", 0);
		PlayerPrefs.SetInt("UnlockAllPurchaseDone", 0);
		PlayerPrefs.SetInt("NoAdsPurchaseDone", 0);
		shop.enabled = false;
		EventManager.OnUnlockPlayer(2);
		EventManager.OnUnlockAll();
		EventManager.OnNoAds();

		Assert.False(Database.LoadUnlockPlayer(2));
		Assert.False(Database.LoadUnlockAll());
		Assert.False(Database.LoadNoAds());
	}
}

public class UnlockTest : GameTest
{
	[Fact]
	public void EveryCarIsUnlockedAtStartFreeOnesFirst()
	{
		// The shared product data is changed to make car 2 free instead of car 0, and the finally
		// block restores it for later tests.
		AppEventHandlerData.PlayerData[] products = AppEventHandlerData.Instance.playerProducts;
		products[0].free = false;
		products[2].free = true;
		List<string> unlocked = new List<string>();
		EventManager.UnlockPlayer += (s, e) => unlocked.Add("player " + e.Player);
		EventManager.UnlockAll += (s, e) => unlocked.Add("all");
		try
		{
			Build();
			Assert.False(Database.AllPlayersBought());
			Engine.Frame();
		}
		finally
		{
			products[0].free = true;
			products[2].free = false;
		}

		// Free car 2 unlocks first, then the others in order, then the all-unlocked event.
		Assert.Equal(new[] { "player 2", "player 0", "player 1", "all" }, unlocked);
		Assert.True(Database.LoadUnlockAll());
		Assert.True(Database.AllPlayersBought());
		// Clearing one player key makes AllPlayersBought false again.
		PlayerPrefs.SetInt("Player_1", 0);
		Assert.False(Database.AllPlayersBought());
	}
}
