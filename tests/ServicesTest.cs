/*
 * Tests sign-in, leaderboard and highscore syncing, notifications, rewarded videos, interstitials
 * and cross promotion, all through the test Bridge inherited from GameTest. Each test builds the
 * scene with Build and drives time with Engine.Frame, Engine.Run or RunUntil, then checks what
 * Bridge, Database or the scene recorded. Where a later start matters, the test saves Database to
 * disk and calls Launch before building again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlleTro;
using Parse;
using UnityEngine;
using Xunit;

public class ServicesTest : GameTest
{
	[Fact]
	public void SignInIsTriedOnTheFirstThreeLaunchesUnlessConnected()
	{
		// Every pass signs out again, so the fourth launch shows that automatic sign-in stops
		// after three launches.
		for (int launch = 1; launch <= 4; launch++)
		{
			Launch();
			Build();
			Assert.Equal(launch <= 3, Bridge.IsPlayerConnected);
			Assert.Equal(launch <= 3, AppEventHandler.IsPlayerGameCenterAuthenticated());
			Bridge.SignOut();
			Assert.False(AppEventHandler.IsPlayerGameCenterAuthenticated());
		}

		// A connected flag written to disk makes the next launch connect even though the three
		// launches are used up.
		Database.SavePlayerConnected(true);
		Database.SaveToDisk();
		Launch();
		Build();
		Assert.True(Bridge.IsPlayerConnected);
	}

	[Fact]
	public void TheLeaderboardAndTheHighscoreMeetAtTheHigherWithItsAchievements()
	{
		string board = AppEventHandlerData.Instance.LeaderboardId;
		// The board holds more than the fresh local save, so Build must copy 20000 down, raise the
		// UI highscore event exactly once and grant two achievements.
		Bridge.SetLeaderboardScore(board, 20000);
		int shown = 0;
		EventManager.UpdateUIHighscore += (s, e) => shown++;
		Build();
		Assert.Equal(20000, Database.LoadHighscore());
		Assert.Equal(1, shown);
		Assert.Equal(new[] { "achievement_slow", "achievement_regular" }, Bridge.Achievements);

		// The reverse case: local 45000 beats the board's 20000, so the score is pushed up and two
		// more achievements bring the total to four.
		Database.SaveHighscore(45000);
		Database.SaveToDisk();
		Launch();
		Bridge.SetLeaderboardScore(board, 20000);
		Build();
		Assert.Equal(45000, Bridge.Leaderboards[board]);
		Assert.Equal(45000, Database.LoadHighscore());
		Assert.Equal(4, Bridge.Achievements.Count);
	}

	[Fact]
	public void NotificationsWaitWhileTheAppIsAwayAndWhenItQuitsFromTheBackKey()
	{
		Build();
		Engine.Frame();
		// One scheduled notification is expected for each configured time.
		int notifications = AppEventHandlerData.Instance.NotificationsTime.Length;
		// Notifications exist only while the app is paused; resuming clears them all.
		Application.SendPause(true);
		Assert.Equal(notifications, Bridge.Notifications.Count);
		Application.SendPause(false);
		Assert.Empty(Bridge.Notifications);

		// Escape asks before quitting: declining keeps the engine running with nothing scheduled,
		// and confirming schedules the notifications and stops the engine.
		Input.PressKey(KeyCode.Escape);
		Engine.Frame();
		Dialog.Answer(false);
		Assert.Empty(Bridge.Notifications);
		Assert.True(Engine.Running);

		Input.PressKey(KeyCode.Escape);
		Engine.Frame();
		Dialog.Answer(true);
		Assert.Equal(notifications, Bridge.Notifications.Count);
		Assert.False(Engine.Running);
	}

	[Fact]
	public void TheSaveMeVideoRevivesTheRaceUnlessItEndsEarlyFailsOrThereIsNone()
	{
		Build();
		// Called with no race running, the video is unavailable and only a message is shown.
		AdsManager.ShowIncentiviced();
		Assert.Equal(new[] { "Video not available" }, Bridge.Messages);
		NoTraffic();
		// A single one-second checkpoint lets the car die within the 5-second wait.
		scene.Config.checkpointTimes = new List<float> { 1 };
		Race();

		RunUntil(() => GameplayData.Dead, 5);
		AdsManager.ShowIncentiviced();
		Assert.Equal(Gameplay.State.Racing, GameplayData.GameplayState);
		// After a full video the race resumes, and the next checkpoint is race time plus the
		// one-second checkpoint plus AddTimeSaveMe, compared to three decimals.
		Assert.Equal(GameplayData.RaceTime + 1 + GameplayData.AddTimeSaveMe, GameplayData.CheckpointTime, 3);
		Assert.True(scene.UIManager.panelGameplay.activeSelf);
		Assert.Equal(1, Time.timeScale);

		// The longer wait lets the extra time run out. A video that ends early leaves the race in
		// DeadEnd.
		RunUntil(() => GameplayData.Dead, 16);
		Bridge.VideoEndsEarly = true;
		AdsManager.ShowIncentiviced();
		Assert.Equal(Gameplay.State.DeadEnd, GameplayData.GameplayState);

		// Ending and restarting the race gives a new death, so the failing video is checked apart
		// from the early-ending one.
		EventManager.OnEndRace();
		Race();
		RunUntil(() => GameplayData.Dead, 5);
		Bridge.VideoFails = true;
		AdsManager.ShowIncentiviced();
		Assert.Equal(Gameplay.State.DeadEnd, GameplayData.GameplayState);
	}

	[Theory]
	[InlineData(true, false, true)]
	[InlineData(false, false, false)]
	[InlineData(true, true, false)]
	public void InterstitialsShowAtStartAndAfterARaceOnlyAfterTheTutorialAndWithoutNoAds(bool tutorialDone, bool noAds, bool shown)
	{
		// Only a finished tutorial without NoAds shows ads; the other two rows expect nothing.
		Build(tutorialDone);
		Database.SaveNoAds(noAds);
		List<string> sound = new List<string>();
		EventManager.PauseAudioListener += (s, e) => sound.Add("pause");
		EventManager.UnpauseAudioListener += (s, e) => sound.Add("unpause");
		List<string> shows = new List<string>();
		Race();
		// Each entry pairs the ad state with Time.timeScale, so "show 0" then "hide 1" shows the
		// game frozen during the ad and resumed after.
		Bridge.InterstitialAdDisplayListenerDelegate += (state, tag) => shows.Add(state + " " + Time.timeScale);

		Engine.Run(2.5f);
		Assert.Equal(shown ? new[] { "pause", "unpause" } : new string[0], sound);
		EventManager.OnEndRace();
		Assert.Equal(shown ? new[] { "show 0", "hide 1" } : new string[0], shows);
		// Four sound entries mean the interstitial after the race also paused and unpaused audio.
		Assert.Equal(shown ? 4 : 0, sound.Count);
	}

	[Fact]
	public void CrossPromotionCachesTheShownGamesAndShowsTheNextIconEachStart()
	{
		Build();
		Engine.Run(0.2f);
		// The first start stores three package names in slots 0–2 and saves each icon as
		// iconN.png.
		Assert.Equal(new[] { "sample.game.one", "sample.game.two", "sample.game.three" }, Enumerable.Range(0, 3).Select(Database.LoadUrlIconCrossPromotion));
		Assert.All(Enumerable.Range(0, 3), i => Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "icon" + i + ".png"))));
		Assert.True(scene.CrossPromotion.IsCrossPromotionEnabled());
		// The enabled texture moves one slot on each start, from the second on the first start to
		// the third on the next.
		Assert.Equal(new[] { false, true, false }, scene.CrossPromotion.crossPromotionTextures.Select(t => t.enabled));
		Application.Quit();

		void startAgain(string parseFolder)
		{
			Launch();
			Build();
			ParseClient.Initialize(parseFolder);
			Engine.Run(0.2f);
		}
		// Starts with null rely on the icons cached on disk, since deleting icon0.png disables the
		// promotion.
		startAgain(null);
		Assert.True(scene.CrossPromotion.IsCrossPromotionEnabled());
		Assert.Equal(new[] { false, false, true }, scene.CrossPromotion.crossPromotionTextures.Select(t => t.enabled));
		Assert.NotNull(scene.CrossPromotion.crossPromotionTextures[2].mainTexture);

		File.Delete(Path.Combine(Application.persistentDataPath, "icon0.png"));
		startAgain(null);
		Assert.False(scene.CrossPromotion.IsCrossPromotionEnabled());

		// A server whose first game's icon cannot be downloaded: the games after it move up.
		string data = Path.Combine(AppContext.BaseDirectory, "Parse", "data");
		// A copy of the test data lets the rows be edited: the first game's icon points to a
		// missing file, and "no" flags become "yes", so a hidden game fills the gap.
		string server = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "server")).FullName;
		foreach (string icon in Directory.GetFiles(data, "*.png"))
			File.Copy(icon, Path.Combine(server, Path.GetFileName(icon)));
		string rows = File.ReadAllText(Path.Combine(data, "CrossAndroid.json")).Replace("icon_one.png", "icon_lost.png");
		File.WriteAllText(Path.Combine(server, "CrossAndroid.json"), rows.Replace("\"no\"", "\"yes\""));
		startAgain(server);
		Assert.True(scene.CrossPromotion.IsCrossPromotionEnabled());
		Assert.Equal(new[] { "sample.game.hidden", "sample.game.two", "sample.game.three" }, Enumerable.Range(0, 3).Select(Database.LoadUrlIconCrossPromotion));

		// Fewer icons than slots leave the promotion hidden.
		File.WriteAllText(Path.Combine(server, "CrossAndroid.json"), rows);
		// With the original rows, one icon still cannot be downloaded, and the cached copy is
		// removed too, so only two icons exist.
		File.Delete(Path.Combine(Application.persistentDataPath, "icon0.png"));
		startAgain(server);
		Assert.False(scene.CrossPromotion.IsCrossPromotionEnabled());
	}
}
