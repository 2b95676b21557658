using UnityEngine;
using Xunit;

public class ShopTest : GameTest
{
	[Fact]
	public void PurchasesAreKeptOnlyWhileTheShopIsEnabled()
	{
		Shop shop = new GameObject("Shop").AddComponent<Shop>();

		EventManager.OnUnlockPlayer(1);
		EventManager.OnUnlockAll();
		EventManager.OnNoAds();

		Assert.True(Database.LoadUnlockPlayer(1));
		Assert.False(Database.LoadUnlockPlayer(2));
		Assert.True(Database.LoadUnlockAll());
		Assert.True(Database.LoadNoAds());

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
