/*
 * Runs the vehicle-selection screen. An index from 1 to 4 picks which of the four models Bus5 to
 * Bus8 is shown. BusStatus turns that index into the lock, buy-button and price display, using the
 * BusNStatus keys in PlayerPrefs, where 1 means owned and bus 1 is always free. Buying spends
 * UserCash through a confirm dialog, while a store purchase of the lifetime product, or an
 * existing balance of it, unlocks buses 2 to 4 at once. A finished rewarded video adds cash.
 */
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

public class BusSelectionScriptNew : MonoBehaviour
{
	public Text cashText;
	public GameObject BuyButton, Locked;
	/// <summary>
	/// Prices for buses 2, 3 and 4 in that order, indexed by bus number minus 2, so it needs at
	/// least three entries; bus 1 has no price.
	/// </summary>
	public int[] busPrices;
	public Text BusPriceText;
	public GameObject BuyDialog;
	public GameObject NotEnoughCashDialog;
	public GameObject leftButton, rightButton, VideoButton;
	public GameObject Bus5, Bus6, Bus7, Bus8;
	/// <summary>
	/// Index of the shown bus, 1 to 4; 1 maps to Bus5 and 4 to Bus8.
	/// </summary>
	private int currentBus;
	public GameObject unlockAll;

	private void Awake ()
	{
		// Subscribed in Awake so the handlers are in place before Start may initialize the store
		// and raise these events.
		StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;		
		StoreEvents.OnItemPurchased += onItemPurchased;		
	}

	private void Start ()
	{
		currentBus = 1;

		// The static flag keeps the store from being initialized again when this scene is loaded a
		// second time in the same run.
		if (!GameConstant.soomlaInit) {
			GameConstant.soomlaInit = true;
			SoomlaStore.Initialize (new SoomlaIAPScript ());
		}

		// Covers the case where the store was already initialized on an earlier visit, so the
		// initialized event will not fire again.
		if (StoreInventory.GetItemBalance (SoomlaIAPScript.NO_ADS_LIFETIME_PRODUCT_ID) > 0 && SoomlaStore.Initialized) {
			UnLockEveryThing ();	
		}

		// Gameplay scripts leave timeScale at 0 behind their dialogs; this restores normal time.
		Time.timeScale = 1;
		HideAllBuses ();
		HideAllInfo ();
		// Shows the model for bus 1 to match the starting index.
		Bus5.SetActive (true);

		cashText.text = " " + PlayerPrefs.GetInt ("UserCash");
	}

	public void unlockAllButtonClicked ()
	{
		StoreInventory.BuyItem (SoomlaIAPScript.NO_ADS_LIFETIME_PRODUCT_ID);
	}

	public void UnLockEveryThing ()
	{
		// Only buses 2 to 4 are written, since bus 1 needs no status; BusStatus then refreshes the
		// display for the bus on screen.
		PlayerPrefs.SetInt ("Bus2Status", 1);
		PlayerPrefs.SetInt ("Bus3Status", 1);
		PlayerPrefs.SetInt ("Bus4Status", 1);
		BusStatus (currentBus);
		// Unity's bool conversion is false for a missing or destroyed object, in which case the
		// button is looked up by name instead.
		if (unlockAll) {
			unlockAll.SetActive (false);	
		} else {
			GameObject.Find ("Unlock").SetActive (false); // child of background, disable 
		}
		
	}

	public void onItemPurchased (PurchasableVirtualItem pvi, string payload)
	{
		if (pvi.ItemId.Equals (SoomlaIAPScript.NO_ADS_LIFETIME_PRODUCT_ID)) {
			UnLockEveryThing ();	
		}
	}

	public void onSoomlaStoreInitialized ()
	{
		if (StoreInventory.GetItemBalance (SoomlaIAPScript.NO_ADS_LIFETIME_PRODUCT_ID) > 0) {
			UnLockEveryThing ();				//if ads removed
		}
	}

	private void HideAllInfo ()
	{
		
	}

	private void Update ()
	{
		// The arrows are hidden at the ends of the range and while the buy or not-enough-cash
		// dialog is open. The click handlers still wrap from 1 to 4 and from 4 to 1.
		if (currentBus == 1 || BuyDialog.activeSelf || NotEnoughCashDialog.activeSelf) {
			leftButton.SetActive (false);
		} else {
			leftButton.SetActive (true);
		}

		if (currentBus == 4 || BuyDialog.activeSelf || NotEnoughCashDialog.activeSelf) {
			rightButton.SetActive (false);
		} else {
			rightButton.SetActive (true);
		}
		
		// Polled every frame, so the video button appears as soon as an ad becomes ready.
		if (UnityEngine.Advertisements.Advertisement.IsReady ()) {
			VideoButton.SetActive (true);
		} else {
			VideoButton.SetActive (false);	
		}
	}

	public void BackButtonClicked ()
	{
		// An ad is shown only if one is ready; the menu scene is loaded either way.
		if (UnityEngine.Advertisements.Advertisement.IsReady ()) {
			UnityEngine.Advertisements.Advertisement.Show ();
		}
		Application.LoadLevel ("MainMenu");
	}


	public void LeftButtonClicked ()
	{
		// Picks the model one step left before the index changes, e.g. from 3 it shows Bus6 and
		// then currentBus becomes 2.
		if (currentBus == 1) {
			
		} else if (currentBus == 2) {
			HideAllBuses ();
			Bus5.SetActive (true);
			HideAllInfo ();
		} else if (currentBus == 3) {
			HideAllBuses ();
			Bus6.SetActive (true);
			HideAllInfo ();
		} else if (currentBus == 4) {
			HideAllBuses ();
			Bus7.SetActive (true);
			HideAllInfo ();
		}

		if (currentBus == 1) {
			currentBus = 4;
		} else {
			currentBus--;
		}	
		BusStatus (currentBus); 
	}

	private void HideAllBuses ()
	{
		Bus5.SetActive (false);
		Bus6.SetActive (false);
		Bus7.SetActive (false);
		Bus8.SetActive (false);
	}


	public void RightButtonClicked ()
	{
		// Same pattern to the right: from 2 it shows Bus7, then currentBus becomes 3.
		if (currentBus == 1) {
			HideAllBuses ();
			Bus6.SetActive (true);
			HideAllInfo ();
		} else if (currentBus == 2) {
			HideAllBuses ();
			Bus7.SetActive (true);
			HideAllInfo ();
		} else if (currentBus == 3) {
			HideAllBuses ();
			Bus8.SetActive (true);	
			HideAllInfo ();
		}

		if (currentBus == 4) {
			currentBus = 1;
		} else {
			currentBus++;
		}	
		BusStatus (currentBus);	
	}

	private void Cheat ()
	{
		for (int i=1; i<=4; i++) {
			PlayerPrefs.SetInt ("Bus" + i + "Status", 1);
		}
	}

	/// <summary>
	/// Status 0, also the value of an unset key, shows the lock, buy button and price, e.g. bus 3
	/// shows busPrices[1] followed by XPs; status 1 or bus 1 clears them; any other stored value
	/// leaves the display as it was.
	/// </summary>
	private void BusStatus (int busNumber)
	{
		if (busNumber != 1) {
			int busStatus = PlayerPrefs.GetInt ("Bus" + busNumber + "Status");
			if (busStatus == 0) {
				Locked.SetActive (true);
				BuyButton.SetActive (true);
				BusPriceText.text = busPrices [busNumber - 2] + " XPs";
			} else if (busStatus == 1) {
				HideLockAndResetPriceAfterInApp ();
			}
		} else if (busNumber == 1) {
			HideLockAndResetPriceAfterInApp ();
		}
	
	}


	/// <summary>
	/// Clears the lock, buy button and price text, both when browsing to an owned bus and after the
	/// store unlock; a missing Locked reference falls back to finding the object named locked.
	/// </summary>
	private void HideLockAndResetPriceAfterInApp ()
	{
		if (Locked) {
			Locked.SetActive (false);
		} else {
			GameObject.Find ("locked").SetActive (false); // child of background, disable 
		}
		if (BuyButton) {
			BuyButton.SetActive (false);			
		} else if (BuyButton != null) {
			GameObject.Find ("Buy").SetActive (false); // child of background, disable 
		}
		if (BusPriceText) {
			BusPriceText.text = string.Empty;
		} else if (BusPriceText != null) {
			GameObject.Find ("BusPrice").GetComponent<Text> ().text = string.Empty; // child of background, disable 
		}	
		
	}

	/// <summary>
	/// Opens the confirm dialog only when UserCash covers the price, otherwise the not-enough-cash
	/// dialog; both hide the lock and arrows while open. Must not run for bus 1, where the price
	/// index would be -1.
	/// </summary>
	public void BuyButtonClicked ()
	{
		int userCoins = PlayerPrefs.GetInt ("UserCash");
		if (userCoins >= busPrices [currentBus - 2]) {
			BuyDialog.SetActive (true);
			HideLockedButtons ();	
		} else {
			NotEnoughCashDialog.SetActive (true);
			HideLockedButtons ();
		}
	}

	private void HideLockedButtons ()
	{
		BuyButton.SetActive (false);
		Locked.SetActive (false);
		leftButton.SetActive (false);
		rightButton.SetActive (false);
	}

	private void ShowLockedButtons ()
	{
		BuyButton.SetActive (true);
		Locked.SetActive (true);
		leftButton.SetActive (true);
		rightButton.SetActive (true);
	}

	/// <summary>
	/// Closing without buying restores the locked view, since the bus is still unowned.
	/// </summary>
	public void OkButtonNotEnoughCash ()
	{
		NotEnoughCashDialog.SetActive (false);
		ShowLockedButtons ();
	}

	public void NoButtonClickedBuyDialog ()
	{
		BuyDialog.SetActive (false);
		ShowLockedButtons ();
	}

	/// <summary>
	/// Cash was checked against the price before this dialog opened; e.g. cash 5000 and price 3000
	/// store 2000 and mark the bus owned, and the lock stays hidden from when the dialog opened.
	/// </summary>
	public void YesButtonClickedBuyDialog ()
	{
		BuyDialog.SetActive (false);
		leftButton.SetActive (true);
		rightButton.SetActive (true);
		PlayerPrefs.SetInt ("Bus" + currentBus + "Status", 1);

		int cash = PlayerPrefs.GetInt ("UserCash");
		cash -= busPrices [currentBus - 2];
		
		PlayerPrefs.SetInt ("UserCash", cash);
		
		cashText.text = cash + string.Empty;
		BusPriceText.text = string.Empty;
		
	}

	public void nextButtonClicked ()
	{
	}

	public void SelectButtonClicked ()
	{
		// An unset key reads 0, so bus 1 passes by its index rather than by status.
		int status = PlayerPrefs.GetInt ("Bus" + currentBus + "Status");
		if (status == 1 || currentBus == 1) {
			PlayerPrefs.SetInt ("SelectedBus", currentBus);
			Application.LoadLevel ("LevelSelection");
		} else {
			BuyButtonClicked ();
		}
	}

	public void VideoButtonClicked ()
	{
		if (UnityEngine.Advertisements.Advertisement.IsReady ("rewardedVideo")) {
			
			// The outcome arrives later through HandleShowResult.
			UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions { resultCallback = HandleShowResult };
			UnityEngine.Advertisements.Advertisement.Show ("rewardedVideo", options);
			
		}
	}

	void HandleShowResult (UnityEngine.Advertisements.ShowResult result)
	{
		switch (result) {
		
		// Only a fully watched video pays 500 cash, saved and shown at once; skipped or failed
		// views give nothing.
		case UnityEngine.Advertisements.ShowResult.Finished:
			Debug.Log ("The ad was successfully shown.");
			
			int cash = PlayerPrefs.GetInt ("UserCash");
			cash += 500;
			PlayerPrefs.SetInt ("UserCash", cash);
			cashText.text = cash + string.Empty;
			break;
		case UnityEngine.Advertisements.ShowResult.Skipped:
			Debug.Log ("The ad was skipped before reaching the end.");
			break;
		case UnityEngine.Advertisements.ShowResult.Failed:
			Debug.LogError ("The ad failed to be shown.");
			break;
		}
	}
}
