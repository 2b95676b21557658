using System;
using UnityEngine;

/// <summary>
/// Shop - Listen Unlock events from input and save/load unlock items from data base
/// </summary>
public sealed class Shop : MonoBehaviour
{
	/// <summary>
	/// Purchases are recorded only while this component is enabled.
	/// </summary>
	private void OnEnable()
	{
		addListeners();
	}
	
	private void OnDisable()
	{
		removeListeners();
	}
	
	/// <summary>
	/// Add event listeners
	/// </summary>
	private void addListeners()
	{
		EventManager.UnlockPlayer += new EventManager.UnlockPlayerEventHandler(unlockPlayerHandler);
		EventManager.UnlockAll += new EventManager.UnlockAllEventHandler(unlockAllHandler);
		EventManager.NoAds += new EventManager.NoAdsEventHandler(noAdsHandler);
	}
	
	/// <summary>
	/// Remove event listeners
	/// </summary>
	private void removeListeners()
	{
		EventManager.UnlockPlayer -= new EventManager.UnlockPlayerEventHandler(unlockPlayerHandler);
		EventManager.UnlockAll -= new EventManager.UnlockAllEventHandler(unlockAllHandler);
		EventManager.NoAds -= new EventManager.NoAdsEventHandler(noAdsHandler);
	}
	
	/// <summary>
	/// Saves unlock player item.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">E.</param>
	private void unlockPlayerHandler(object sender, UnlockPlayerEventArgs e)
	{
		// Only sets the pref. Nothing here calls Save, so the value is written when
		// Database.SaveToDisk runs or the app quits.
		Database.SaveUnlockPlayer(e.Player, true);
	}
	
	/// <summary>
	/// Saves unlock all item.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">E.</param>
	private void unlockAllHandler(object sender, EventArgs e)
	{
		Database.SaveUnlockAll(true);
	}
	
	/// <summary>
	/// Saves no ads item.
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="e">E.</param>
	private void noAdsHandler(object sender, EventArgs e)
	{
		Database.SaveNoAds(true);
	}
}
