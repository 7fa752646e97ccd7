/*
 * Drives the game through the host's text commands, one test per player action, and checks the
 * result against scene objects, saved preferences, time scale and the text the host prints. Play
 * redirects the console to a fresh writer and restarts the host, so each test begins from a new
 * game. Then runs more commands on the running game and returns only the output those commands
 * printed. Shown and Get look objects up by name in the live scene, and ToLevel1 and Win are
 * command sequences that are reused. Because host, engine and preferences are static, the tests
 * share state and must run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using Soomla.Store;
using UnityCar;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each thing a player can do, played through the host as a player types it. The
/// engine's state is static, so the tests of this one class run one after another.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Goes from the main menu through bus and level selection into level 1. The two-second wait
	/// covers the load timing checked in LevelPickerLoadsTheLevel: 0.6 + 0.3 + 0.5 + 0.5 = 1.9
	/// seconds until Level1 is loaded.
	/// </summary>
	static readonly string[] ToLevel1 = { "click PlayButtonClicked", "click SelectButtonClicked", "click LevelButtonClicked 0", "wait 2" };
	/// <summary>
	/// Wins the current level. Vehicle1 disappears about 20 seconds after OK without a bonus (see
	/// VehicleTimersCountDownAndTakeTheBonus), so the TimeBonus touch at 10 seconds keeps it alive
	/// until the level ends during the final 20-second wait.
	/// </summary>
	static readonly string[] Win = { "click OkButtonClicked", "wait 10", "touch Vehicle1 TimeBonus", "wait 20" };
	/// <summary>
	/// The capture writer for the current game; Play replaces it and Then clears it.
	/// </summary>
	static StringWriter screen;

	/// <summary>
	/// Starts the game afresh, plays the commands and returns what the screen printed.
	/// </summary>
	static string Play (params string[] commands)
	{
		// The host's printed events reach this writer through Console, so the assertions read them
		// as text.
		Console.SetOut (screen = new StringWriter ());
		Host.Start ();
		return Then (commands);
	}

	static string Then (params string[] commands)
	{
		// Clearing the builder first means the returned text holds only the output of these
		// commands, not earlier ones.
		screen.GetStringBuilder ().Clear ();
		foreach (string command in commands) {
			Host.Run (command);
		}
		return screen.ToString ();
	}

	/// <summary>
	/// Builds one command list from a fixed sequence and extra steps, leaving the shared arrays
	/// unchanged.
	/// </summary>
	static string[] And (string[] first, params string[] more)
	{
		return first.Concat (more).ToArray ();
	}

	static bool Shown (string name)
	{
		return GameObject.Find (name) != null;
	}

	/// <summary>
	/// Throws a NullReferenceException when no object has that name, so call it only for objects
	/// known to be shown.
	/// </summary>
	static T Get<T> (string name) where T : class
	{
		return GameObject.Find (name).GetComponent<T> ();
	}

	[Fact]
	public void MainMenuOpens ()
	{
		Play ();
		// Opening the menu once leaves the counter at 2; the next test counts on from here.
		Assert.Equal (2, PlayerPrefs.GetInt ("ShowRateDialog"));
		Assert.True (UnityEngine.Advertisements.Advertisement.IsReady ());
		Assert.False (Shown ("RateUsDialogue") || Shown ("ExitDialogue"));
	}

	[Fact]
	public void RateDialogShowsOnEveryThirdOpenUntilRated ()
	{
		// Coming back to the menu raises the counter to 3, which shows the dialog.
		Play ("click PlayButtonClicked", "click BackButtonClicked");
		Assert.True (Shown ("RateUsDialogue"));
		Then ("click LaterButtonClicked", "click PlayButtonClicked", "click BackButtonClicked");
		Assert.False (Shown ("RateUsDialogue"));
		Then ("click RateButtonClicked", "click PlayButtonClicked", "click BackButtonClicked", "click PlayButtonClicked", "click BackButtonClicked");
		// The menu opened at 4, 5 and 6 after the 3 that showed the dialog. It is hidden at 6, a
		// multiple of three, because the player rated.
		Assert.Equal (6, PlayerPrefs.GetInt ("ShowRateDialog"));
		Assert.False (Shown ("RateUsDialogue"));
	}

	[Fact]
	public void MainMenuButtons ()
	{
		string shown = Play ("click MoreButtonClicked", "click RateButtonClicked", "click likeItClicked");
		// Checks the exact order: the store link, the rated flag being saved, then the dialog
		// opening and closing before the rating link.
		Assert.Contains ("url market://search?q=pub:Example Studio\nprefs AlreadyRated = 1\nshown RateUsDialogue\nhidden RateUsDialogue\nurl market://details?id=com.example.quadracing", shown);
		Then ("click RateButtonClicked", "click LaterButtonClicked");
		Assert.False (Shown ("RateUsDialogue"));
		Then ("click PlayButtonClicked");
		Assert.Equal ("Bus Selection", Application.loadedLevelName);
	}

	[Fact]
	public void ExitAsksWithAnAd ()
	{
		Assert.Contains ("ad video\nshown ExitDialogue", Play ("key Escape"));
		Then ("click noButtonClicked");
		Assert.False (Shown ("ExitDialogue"));
		// Uses the button name exactly as the scene defines it.
		Assert.Contains ("quit", Then ("key Escape", "click yesButtonCliekd"));
		Assert.True (Engine.quit);
	}

	[Fact]
	public void BusPickerBrowses ()
	{
		Play ("click PlayButtonClicked", "click RightButtonClicked");
		// One right step from the first bus shows Bus6, which is locked, buyable and can go left.
		Assert.True (Shown ("Bus6") && Shown ("locked") && Shown ("Buy") && Shown ("leftButton"));
		Assert.Equal ("1000 XPs", Get<Text> ("BusPrice").text);
		Then ("click RightButtonClicked", "click RightButtonClicked");
		Assert.True (Shown ("Bus8"));
		// Bus8 is the last, so the right arrow is gone.
		Assert.False (Shown ("rightButton"));
		Assert.Equal ("3000 XPs", Get<Text> ("BusPrice").text);
		Then ("click LeftButtonClicked", "click LeftButtonClicked", "click LeftButtonClicked");
		Assert.True (Shown ("Bus5"));
		// Three left steps from Bus8 return to the first bus, Bus5. It is owned, so nothing to buy
		// and no left arrow.
		Assert.False (Shown ("locked") || Shown ("Buy") || Shown ("leftButton"));
	}

	[Fact]
	public void BusIsBoughtWithCash ()
	{
		// Two rewarded videos pay 500 each, giving 1000, which is exactly the 1000 XPs price of
		// the next bus.
		Play ("click PlayButtonClicked", "click VideoButtonClicked", "click VideoButtonClicked", "click RightButtonClicked", "click BuyButtonClicked", "click NoButtonClickedBuyDialog");
		Assert.False (Shown ("BuyDialog"));
		Then ("click BuyButtonClicked");
		Assert.True (Shown ("BuyDialog"));
		Assert.False (Shown ("leftButton") || Shown ("rightButton"));
		Then ("click YesButtonClickedBuyDialog", "click LeftButtonClicked", "click RightButtonClicked");
		Assert.Equal (1, PlayerPrefs.GetInt ("Bus2Status"));
		// 1000 cash minus the 1000 price leaves 0. The left and right steps redraw the picker so
		// the cash text is checked after it refreshes.
		Assert.Equal (0, PlayerPrefs.GetInt ("UserCash"));
		Assert.Equal ("0", Get<Text> ("cashText").text);
		Assert.False (Shown ("BuyDialog") || Shown ("locked") || Shown ("Buy"));
	}

	[Fact]
	public void NotEnoughCashForALockedBus ()
	{
		Play ("click PlayButtonClicked", "click RightButtonClicked", "click SelectButtonClicked");
		Assert.True (Shown ("NotEnoughCashDialog"));
		Assert.False (Shown ("BuyDialog") || Shown ("leftButton") || Shown ("rightButton"));
		Then ("click OkButtonNotEnoughCash");
		Assert.False (Shown ("NotEnoughCashDialog"));
		Assert.True (Shown ("Buy") && Shown ("locked") && Shown ("leftButton"));
		Assert.Equal (0, PlayerPrefs.GetInt ("Bus2Status"));
	}

	[Fact]
	public void BusIsSelected ()
	{
		Play ("click PlayButtonClicked", "click SelectButtonClicked");
		Assert.Equal (1, PlayerPrefs.GetInt ("SelectedBus"));
		Assert.Equal ("LevelSelection", Application.loadedLevelName);
	}

	[Fact]
	public void UnlockAllWaitsForAReportedPurchase ()
	{
		// Clearing the event means only the handler that this run's game registers is invoked
		// below.
		StoreEvents.OnItemPurchased = null;
		string shown = Play ("click PlayButtonClicked", "click RightButtonClicked", "click unlockAllButtonClicked");
		Assert.Contains ("purchase " + SoomlaIAPScript.NO_ADS_LIFETIME_PRODUCT_ID + " not paid", shown);
		Assert.True (Shown ("Unlock") && Shown ("locked"));
		Assert.Equal (0, PlayerPrefs.GetInt ("Bus2Status"));
		// A purchase of another item must leave the bus locked.
		StoreEvents.OnItemPurchased (new PurchasableVirtualItem ("other"), "");
		Assert.True (Shown ("Unlock"));
		StoreEvents.OnItemPurchased (SoomlaIAPScript.NO_ADS_LTVG, "");
		// Adds Bus2Status, Bus3Status and Bus4Status, which sum to 3 only when all three are 1.
		Assert.Equal (3, Enumerable.Range (2, 3).Sum (n => PlayerPrefs.GetInt ("Bus" + n + "Status")));
		Assert.False (Shown ("Unlock") || Shown ("locked"));
	}

	[Fact]
	public void RewardedVideoPays ()
	{
		Assert.Contains ("ad rewardedVideo", Play ("click PlayButtonClicked", "click VideoButtonClicked"));
		Assert.True (Shown ("VideoButton"));
		Assert.Equal (500, PlayerPrefs.GetInt ("UserCash"));
		Assert.Equal ("500", Get<Text> ("cashText").text);
	}

	[Fact]
	public void BackFromBusPicker ()
	{
		Assert.Contains ("ad video", Play ("click PlayButtonClicked", "click BackButtonClicked"));
		Assert.Equal ("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void LevelPickerLoadsTheLevel ()
	{
		Play ("click PlayButtonClicked", "click SelectButtonClicked", "click BackButtonClicked");
		Assert.Equal ("MainMenu", Application.loadedLevelName);
		Then ("click PlayButtonClicked", "click SelectButtonClicked");
		Assert.False (Shown ("Lock1"));
		Assert.True (Shown ("Lock2") && Shown ("Lock10"));
		// The interstitial is not printed 0.6 seconds after the click, but 0.3 seconds later it
		// is.
		Assert.DoesNotContain ("interstitial", Then ("click LevelButtonClicked 1", "wait 0.6"));
		Assert.Equal (2, PlayerPrefs.GetInt ("CurrentLevel"));
		Assert.True (Get<Image> ("Loading").enabled);
		Assert.Contains ("interstitial", Then ("wait 0.3"));
		Then ("wait 0.5");
		Assert.Equal ("LevelSelection", Application.loadedLevelName);
		Then ("wait 0.5");
		// The scene stays on LevelSelection until a further 0.5 seconds pass.
		Assert.Equal ("Level2", Application.loadedLevelName);
	}

	[Fact]
	public void LevelStartsOnTheObjectiveDialog ()
	{
		Play (And (ToLevel1, "wait 1"));
		Assert.True (Shown ("Env") && Shown ("ObjectiveDialog") && Shown ("Checkpoint1"));
		Assert.False (Shown ("Checkpoint2") || Shown ("Controls1"));
		// The objective dialog holds the level at time scale 0 until OK is clicked.
		Assert.Equal (0, Time.timeScale);
		Assert.Equal ("30", Get<Text> ("timetext").text);
		Assert.Equal (GameObject.Find ("Checkpoint1").transform.GetChild (0), Get<FollowAI> ("bike2").target);
		Then ("click OkButtonClicked");
		Assert.True (GamePlayScript.isGameStarted && Shown ("Controls1"));
		Assert.False (Shown ("Controls2") || Shown ("ObjectiveDialog"));
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void LevelClockRunsOut ()
	{
		Play (ToLevel1);
		// Set after the level loads, so choosing control scheme 2 affects only the controls shown
		// once OK is clicked.
		PlayerPrefs.SetInt ("Controls", 2);
		Then ("click OkButtonClicked", "wait 15");
		Assert.Equal ("0 : 14", Get<Text> ("timetext").text);
		Assert.True (Shown ("Controls2"));
		Assert.False (Shown ("Controls1"));
		// The three TimeBonus touches come from the player and both bikes. After a further 14.9
		// seconds, 29.9 in total, the fail state is already set.
		Then ("touch Vehicle1 TimeBonus", "touch bike1 TimeBonus", "touch bike2 TimeBonus", "wait 14.9");
		Assert.True (Get<Image> ("FailImage").enabled && Get<AudioSource> ("LevelCompleteSound").isPlaying);
		Assert.False (Get<AudioSource> ("gp").isPlaying || Shown ("Controls2") || Shown ("WaitImage"));
		Then ("wait 1");
		Assert.True (Shown ("WaitImage"));
		// The interstitial is printed before the fail image is turned off.
		Assert.Contains ("interstitial\nimage FailImage off", Then ("wait 2"));
		Assert.False (Shown ("GameFailDialog"));
		Then ("wait 0.7");
		Assert.True (Shown ("GameFailDialog"));
		Assert.Equal (0, Time.timeScale);
		// Once failed, further waiting must never reach the complete state.
		Assert.DoesNotContain ("image CompleteImage on", Then ("wait 10"));
	}

	[Fact]
	public void VehicleTimersCountDownAndTakeTheBonus ()
	{
		Play (And (ToLevel1, "click OkButtonClicked", "wait 5"));
		Assert.Equal ("0 : 14", GameObject.Find ("Vehicle1").transform.FindChild ("timeText").GetComponent<TextMesh> ().text);
		// The bike timer fill is compared to three decimal places.
		Assert.Equal (19.9f / 25, Get<Image> ("bike1Timer").fillAmount, 3);
		Then ("touch Vehicle1 TimeBonus");
		Assert.Equal ("0 : 19", GameObject.Find ("Vehicle1").transform.FindChild ("timeText").GetComponent<TextMesh> ().text);
		// A fresh game with no bonus checks that the vehicle is removed between 19.8 and 20.2
		// seconds after OK.
		Play (And (ToLevel1, "click OkButtonClicked", "wait 19.8"));
		Assert.True (Shown ("Vehicle1"));
		Then ("wait 0.4");
		Assert.False (Shown ("Vehicle1"));
		Assert.False (Get<FollowAI> ("bike1").enabled);
		Assert.True (Get<Image> ("FailImage").enabled);
	}

	[Fact]
	public void LevelIsCompletedOnce ()
	{
		string shown = Play (And (ToLevel1, Win));
		Assert.Contains ("image CompleteImage on\nplay LevelCompleteSound\nstop gp", shown);
		// Split gives one more piece than there are matches, so Length - 2 == 1 means exactly two
		// interstitials: one from loading the level and one from completing it.
		Assert.Equal (1, shown.Split ("interstitial").Length - 2);
		Assert.True (Shown ("GameCompleteDialog"));
		Assert.False (Shown ("GameFailDialog") || Shown ("Controls1") || Shown ("WaitImage"));
		Assert.Equal (0, Time.timeScale);
		Assert.Equal (2, PlayerPrefs.GetInt ("totalLevels"));
		// Level 1 pays 1000.
		Assert.Equal (1000, PlayerPrefs.GetInt ("UserCash"));
		Assert.Equal ("1000", Get<Text> ("reward").text);
	}

	[Fact]
	public void NextLevelUnlocksOnlyWhenTheHighestIsWon ()
	{
		Play (And (ToLevel1, Win));
		Then (And (new[] { "click NextButtonClicked" }, Win));
		Assert.Equal ("Level2", Application.loadedLevelName);
		Assert.Equal (3, PlayerPrefs.GetInt ("totalLevels"));
		// Level 2 adds 1500 to the 1000, giving 2500, and unlocks level 3.
		Assert.Equal (2500, PlayerPrefs.GetInt ("UserCash"));
		Then (And (new[] { "click RestartButtonClicked" }, Win));
		Assert.Equal (3, PlayerPrefs.GetInt ("totalLevels"));
		// Replaying level 2 pays 1500 again (4000), but totalLevels stays 3 because it is no
		// longer the highest level.
		Assert.Equal (4000, PlayerPrefs.GetInt ("UserCash"));
		Assert.Equal ("1500", Get<Text> ("reward").text);
	}

	[Fact]
	public void CompleteDialogLeadsOn ()
	{
		Play (And (new[] { "click PlayButtonClicked", "click SelectButtonClicked", "click LevelButtonClicked 9", "wait 2" }, Win));
		Then ("click NextButtonClicked");
		// Winning the tenth level (button 9) and clicking Next stores level 11 and returns to the
		// main menu, with time scale restored to 1.
		Assert.Equal (11, PlayerPrefs.GetInt ("CurrentLevel"));
		Assert.Equal ("MainMenu", Application.loadedLevelName);
		Assert.Equal (1, Time.timeScale);
		Then (And (ToLevel1, Win));
		Then ("click HomeButtonClicked");
		Assert.Equal ("MainMenu", Application.loadedLevelName);
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void FailDialogLeadsOn ()
	{
		Play (And (ToLevel1, "click OkButtonClicked", "wait 24"));
		Assert.True (Shown ("GameFailDialog"));
		Assert.Contains ("time scale 1", Then ("click RestartButtonClicked"));
		Assert.Equal ("Level1", Application.loadedLevelName);
		Assert.True (Shown ("ObjectiveDialog") && Shown ("Vehicle1"));
		Then ("click OkButtonClicked", "wait 24");
		Assert.Contains ("ad video", Then ("click HomeButtonClicked"));
		Assert.Equal ("MainMenu", Application.loadedLevelName);
		Assert.Equal (1, Time.timeScale);
	}

	[Fact]
	public void PauseShowsAnAdOnEveryOtherPause ()
	{
		Play (And (ToLevel1, "click OkButtonClicked"));
		Assert.Contains ("ad video", Then ("click pauseButtonClicked", "wait 1"));
		Assert.True (Shown ("PauseDialog") && PauseMenuScript.isGamePaused);
		Assert.Equal (0, Time.timeScale);
		// The clock stays at 29 while paused because time scale is 0.
		Assert.Equal ("0 : 29", Get<Text> ("timetext").text);
		Then ("click ResumeButtonClicked");
		Assert.False (Shown ("PauseDialog"));
		Assert.Equal (1, Time.timeScale);
		Assert.DoesNotContain ("ad video", Then ("click pauseButtonClicked", "click ResumeButtonClicked"));
		Assert.Contains ("ad video", Then ("click pauseButtonClicked"));
		// Three pauses so far, and the video ad played on the first and third.
		Assert.Equal (3, PlayerPrefs.GetInt ("AdCallNo"));
	}

	[Fact]
	public void BoosterBoostsOnlyThePlayer ()
	{
		string shown = Play (And (ToLevel1, "click OkButtonClicked", "touch Booster Body"));
		Assert.Contains ("play BoostSound\nplay Nitro1\nplay Nitro2\nnitro on\nhidden Booster", shown);
		// The nitro lasts 5 seconds: it is still on at 4.8 and off at 5.0.
		Assert.DoesNotContain ("nitro off", Then ("wait 4.8"));
		Assert.Contains ("nitro off", Then ("wait 0.2"));
		Assert.False (Get<ParticleSystem> ("Nitro1").isPlaying || Get<ParticleSystem> ("Nitro2").isPlaying);
		// The bike touches the booster before OK. The booster disappears, but nitro is never
		// turned on for a bike.
		shown = Play (And (ToLevel1, "touch Booster bike1"));
		Assert.False (Shown ("Booster"));
		Assert.DoesNotContain ("nitro on", shown);
	}

	[Fact]
	public void CheckpointsLeadTheBikes ()
	{
		Play (ToLevel1);
		// Sets the checkpoint counter directly. A change at 1 moves the bikes to Checkpoint2.
		GamePlayScript.count = 1;
		Then ("click changeTarget");
		Assert.True (Shown ("Checkpoint2"));
		Assert.Equal (GameObject.Find ("Checkpoint2").transform.GetChild (0), Get<FollowAI> ("bike1").target);
		// At 3 the counter wraps to 0 and the bikes go back to Checkpoint1.
		GamePlayScript.count = 3;
		Then ("click changeTarget");
		Assert.Equal (0, GamePlayScript.count);
		Assert.Equal (GameObject.Find ("Checkpoint1").transform.GetChild (0), Get<FollowAI> ("bike1").target);
	}
}
