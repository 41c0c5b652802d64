/*
 * Wraps the EasyMobile plugin for ads, in-app purchases, game-service login, screenshot sharing
 * and store rating, and offers mostly static entry points to the rest of the game. Awake
 * initializes the plugin modules. OnEnable and OnDisable attach and detach the event handlers, and
 * Start stores the instance in a static so static handlers can reach its audio clip. Showing an ad
 * pauses the game by zeroing Time.timeScale and sets a shared ad state. The completion or skip
 * handler then restores time, records the outcome and reloads ads, and the game reads that outcome
 * once through GetCurrentAdInfo.
 */
using UnityEngine;
using System;
using System.Collections;

using EasyMobile;

public class EasyMobileInit : MonoBehaviour
{
	/// <summary>
	/// Shared ad outcome: SHOWING while an ad is up, COMPLETED or SKIPPED after a handler runs, and
	/// back to NONE once GetCurrentAdInfo has returned a final outcome.
	/// </summary>
	private static CURRENT_INFO myAdInfo = CURRENT_INFO.NONE;
	public AudioClip purchaseConfirmed; 

	public enum CURRENT_INFO
	{
		NONE = 0,
		SHOWING = 1,
		COMPLETED = 2,
		SKIPPED = 3
	}

	/// <summary>
	/// Each value maps to one store product ID string in PurchaseInApp, and the same strings are
	/// matched again in PurchaseCompletedHandler.
	/// </summary>
	public enum InAppPurchase
	{
		COIN_TEARONE,
		EGG_TEARTWO,
		EGG_TEARTHREE,
		CHEST_TEARFOUR,
		CHEST_TEARFIVE,
		ADFREE_VERSION
	}
	/// <summary>
	/// Set in Start; the static PurchaseCompletedHandler reads purchaseConfirmed through it, so
	/// Start must have run before a purchase completes.
	/// </summary>
	private static EasyMobileInit self;

	void Awake()
	{
		// Perform runtime initialization if needed.
		// This is only applicable to some modules like Advertising. 

		if (!RuntimeManager.IsInitialized())
			RuntimeManager.Init();

		AdMobClient.Init();
		InAppPurchasing.InitializePurchasing();
		// All three modules start in Awake, so they are ready before Start requests ads.
		GameServices.ManagedInit();
	}


	void Start()
	{
		//Check inventory to see if ad needs to be loaded
		LoadAdsIfNeeded();

		self = this;
	}

	void OnEnable()
	{
		// The same handlers are removed in OnDisable, so a disabled object gets no plugin
		// callbacks, and re-enabling it does not attach them twice.
		Advertising.InterstitialAdCompleted += InterstitialAdCompletedHandler;
		Advertising.RewardedAdCompleted += RewardedAdCompletedHandler;
		Advertising.RewardedAdSkipped += RewardedAdSkippedHandler;

		InAppPurchasing.PurchaseCompleted += PurchaseCompletedHandler;
		InAppPurchasing.PurchaseFailed += PurchaseFailedHandler;

		GameServices.UserLoginSucceeded += OnUserLoginSucceeded;
		GameServices.UserLoginFailed += OnUserLoginFailed;

		InAppPurchasing.RestoreCompleted += RestoreCompletedHandler;
		InAppPurchasing.RestoreFailed += RestoreFailedHandler;

	}

	void OnDisable()
	{
		Advertising.InterstitialAdCompleted -= InterstitialAdCompletedHandler;
		Advertising.RewardedAdCompleted -= RewardedAdCompletedHandler;
		Advertising.RewardedAdSkipped -= RewardedAdSkippedHandler;

		InAppPurchasing.PurchaseCompleted -= PurchaseCompletedHandler;
		InAppPurchasing.PurchaseFailed -= PurchaseFailedHandler;

		GameServices.UserLoginSucceeded -= OnUserLoginSucceeded;
		GameServices.UserLoginFailed -= OnUserLoginFailed;

		InAppPurchasing.RestoreCompleted -= RestoreCompletedHandler;
		InAppPurchasing.RestoreFailed -= RestoreFailedHandler;
	}

	/// <summary>
	/// For ad-free players automatic loading is turned off and nothing is requested. Otherwise each
	/// ad type is requested only if it is not already ready, so calling this after every ad keeps
	/// one of each loaded.
	/// </summary>
	void LoadAdsIfNeeded()
	{
		if (GameController.AdFree)
		{
			Advertising.AutoAdLoadingMode = AutoAdLoadingMode.None;
			return;
		}

		if (!GetInterstitialReady())
			AdMobClient.LoadInterstitialAd();

		if (!GetRewardedAdReady())
			AdMobClient.LoadRewardedAd();
	}

	public static bool GetInterstitialReady()
	{
		return AdMobClient.IsInterstitialAdReady();
	}

	public static bool GetRewardedAdReady()
	{
		return AdMobClient.IsRewardedAdReady();
	}

	/// <summary>
	/// Reading a final outcome consumes it. After an ad completes, the first call returns COMPLETED
	/// and resets the state to NONE, so a second call returns NONE. While an ad is showing, every
	/// call returns SHOWING.
	/// </summary>
	public static CURRENT_INFO GetCurrentAdInfo()
	{
		//if I finish and I was skipped tell controller that I was skipped
		//if I finish and was not skipped, tell controller that I succeeded

		if (myAdInfo == CURRENT_INFO.SKIPPED)
		{
			myAdInfo = CURRENT_INFO.NONE;
			return CURRENT_INFO.SKIPPED;
		}
		else if (myAdInfo == CURRENT_INFO.COMPLETED)
		{
			myAdInfo = CURRENT_INFO.NONE;
			return CURRENT_INFO.COMPLETED;
		}

		return myAdInfo;
	}



	// ------------------------------------------
	// AD Handlers
	// ------------------------------------------
	void InterstitialAdCompletedHandler(InterstitialAdNetwork network, AdPlacement location)
	{
		// Undoes the pause set when the ad was shown, records the outcome and queues the next ad.
		Time.timeScale = 1.0f;
		myAdInfo = CURRENT_INFO.COMPLETED;
		LoadAdsIfNeeded();
	}

	void RewardedAdCompletedHandler(RewardedAdNetwork network, AdPlacement location)
	{
		Time.timeScale = 1.0f;
		myAdInfo = CURRENT_INFO.COMPLETED;
		LoadAdsIfNeeded();
	}

	/// <summary>
	/// A skip is stored as SKIPPED rather than COMPLETED, so GetCurrentAdInfo can report the two
	/// apart.
	/// </summary>
	void RewardedAdSkippedHandler(RewardedAdNetwork network, AdPlacement location)
	{
		Time.timeScale = 1.0f;
		myAdInfo = CURRENT_INFO.SKIPPED;
		LoadAdsIfNeeded();
	}

	/// <summary>
	/// Does nothing for ad-free players or when no rewarded ad is loaded; the state and time scale
	/// then stay as they were. Otherwise the game stays frozen at timeScale 0 until a completion or
	/// skip handler restores it.
	/// </summary>
	public static void ShowRewardedAd()
	{
		if (GameController.AdFree) return;

		if (GetRewardedAdReady())
		{
			myAdInfo = CURRENT_INFO.SHOWING;
			Time.timeScale = 0.0f;
			AdMobClient.ShowRewardedAd();
		}
		//reward was not ready... 
		
	}

	/// <summary>
	/// Same flow for interstitials; GameController.PenguinDied calls it once three deaths have been
	/// counted and an interstitial is ready.
	/// </summary>
	public static void ShowInterstitialAd()
	{
		if (GameController.AdFree) return;

		if (GetInterstitialReady())
		{
			myAdInfo = CURRENT_INFO.SHOWING;
			Time.timeScale = 0.0f;
			AdMobClient.ShowInterstitialAd();
		}
		//interstitial was not loaded...
	}


	// --------------------------------
	// IN APP PURCHASING
	// --------------------------------
	public static void PurchaseInApp(InAppPurchase product)
	{
		// These strings must match those checked in PurchaseCompletedHandler, and the ad-free one
		// must match RestoreCompletedHandler.
		switch(product)
		{
			case InAppPurchase.COIN_TEARONE:
				InAppPurchasing.Purchase("Coin_TearOne");
				break;
			case InAppPurchase.EGG_TEARTWO:
				InAppPurchasing.Purchase("Eggs_TearTwo");
				break;
			case InAppPurchase.EGG_TEARTHREE:
				InAppPurchasing.Purchase("Egg_TearThree");
				break;
			case InAppPurchase.CHEST_TEARFOUR:
				InAppPurchasing.Purchase("Chest_TearFour");
				break;
			case InAppPurchase.CHEST_TEARFIVE:
				InAppPurchasing.Purchase("Chest_TearFive");
				break;
			case InAppPurchase.ADFREE_VERSION:
				InAppPurchasing.Purchase("AdFree_Version");
				break;
		}
	}
	

	/// <summary>
	/// Plays the confirmation sound, then grants the contents by matching the product name. The
	/// chest tiers also grant 2 or 6 random items and list their sprites in a MessageBox. A name
	/// with no case still plays the sound but grants nothing.
	/// </summary>
	private static void PurchaseCompletedHandler(IAPProduct product)
	{
		MessageBox msg = FindObjectOfType<MessageBox>();
		AudioController.PlayOneShot(self.purchaseConfirmed);

		switch (product.Name)
		{
			case "Coin_TearOne":
				GameController.AddCoins(10000);
				break;
			case "Eggs_TearTwo":
				GameController.AddEggs(5);
				break;
			case "Egg_TearThree":
				GameController.AddEggs(15);
				break;
			case "Chest_TearFour":
				GameController.AddEggs(20);
				GameController.AddCoins(40000);
				Sprite[] chestFourItems;
				chestFourItems = PenguinItemPurchase.PurchaseRandom(2);
				// A MessageBox is looked up on each call. Without one, the rewards are still
				// granted and only the popup is skipped.
				if (msg)
				{
					msg.EnableAll(chestFourItems, "<color=#00A8FF><u>You've received</u>\n<color=#00FF06>");
				}
				break;
			case "Chest_TearFive":
				GameController.AddEggs(60);
				GameController.AddCoins(120000);
				Sprite[] chestFiveItems;
				chestFiveItems = PenguinItemPurchase.PurchaseRandom(6);
				if (msg)
				{
					msg.EnableAll(chestFiveItems, "<color=#00A8FF><u>You've received</u>\n<color=#00FF06>");
				}
				break;
			case "AdFree_Version":
				GameController.AdFreeGame();
				if (msg)
				{
					msg.EnableAll("Thanks for supporting this app!\nAds have been removed!");
				}
				break;

		}
	}

	void PurchaseFailedHandler(IAPProduct product)
	{
		MessageBox msg = FindObjectOfType<MessageBox>();
		if (msg)
		{
			msg.EnableAll("Could not complete the purchase. Please try again.");
		}
	}

	/// <summary>
	/// Only the ad-free product is checked on restore; coin, egg and chest purchases are not
	/// granted again here.
	/// </summary>
	void RestoreCompletedHandler()
	{
		if (InAppPurchasing.IsProductOwned("AdFree_Version"))
		{
			GameController.AdFreeGame();
			MessageBox msg = FindObjectOfType<MessageBox>();
			if (msg)
			{
				msg.EnableAll("Your Ad-Free purchase has been restored!");
			}
		}
	}

	void RestoreFailedHandler()
	{
		MessageBox msg = FindObjectOfType<MessageBox>();
		if (msg)
		{
			msg.EnableAll("Could not restore any purchases.\nPlease try again later.");
		}
	}

	public static void RestorePurchases()
	{
		InAppPurchasing.RestorePurchases();
	}



	// --------------------------------
	// SHARING
	// --------------------------------
	private float SH_X;
	private float SH_Y;
	private float SH_Width;
	private float SH_Height;

	/// <summary>
	/// The rectangle is kept in fields because the coroutine is started by name and takes no
	/// arguments.
	/// </summary>
	public void ShareScreenShot(float x, float y, float width, float height)
	{
		SH_X = x;
		SH_Y = y;
		SH_Width = width;
		SH_Height = height;
		StartCoroutine("SaveScreenshot");
	}
	
	/// <summary>
	/// Waits for the end of the frame so the captured region includes the fully rendered UI, then
	/// saves it and opens the share dialog with the saved file.
	/// </summary>
	IEnumerator SaveScreenshot()
	{
		//wait until all gui has been presented
		yield return new WaitForEndOfFrame();

		// Capture screenshot
		string screenshotPath = Sharing.SaveScreenshot(SH_X, SH_Y, SH_Width, SH_Height, "PolarRun_MyPenguin");

		// Share an image file
		Sharing.ShareImage(screenshotPath, "Play Polar Run with me!", string.Empty);
	}


	// -------------------------------------
	// Logging In To Game Services
	// -------------------------------------
	static bool LoggedInToGS = false;

	/// <summary>
	/// Login state is tracked from these events so that ReportScore can skip reporting while the
	/// user is not logged in.
	/// </summary>
	private void OnUserLoginSucceeded()
	{
		LoggedInToGS = true;
	}

	private void OnUserLoginFailed()
	{
		LoggedInToGS = false;
	}

	/// <summary>
	/// Scores reported before a login success are dropped, not queued.
	/// </summary>
	public static void ReportScore(int score)
	{
		if (!LoggedInToGS)
		{
			return;
		}

		GameServices.ReportScore(score, "DistanceLeaderboard", null);
	}

	public static void ShowLeaderboard()
	{
		GameServices.ShowLeaderboardUI();
	}



	// -----------------------------------
	// STORE REVIEW/RATING
	// -----------------------------------
	public static DateTime LastRatedDate;
	public static bool GameRated = false;

	/// <summary>
	/// Returns at once if the game is marked rated or a prompt was postponed today. If the plugin
	/// has rating requests disabled, the game is marked rated and saved, so later calls return
	/// early. GoldPurchaseController calls this on each successful item or skin purchase.
	/// </summary>
	public static void RequestRate()
	{
		if (GameRated || LastRatedDate.Date == DateTime.Today) return;

		//CHECK TO SEE IF WE SHOULD EVEN BE RATED
		if (StoreReview.IsRatingRequestDisabled())
		{
			GameRated = true;
			StoredData.SaveData(StoredData.dataTypes.GAME_RATED, true);
		}

		if (StoreReview.CanRequestRating())
		{
			// iOS/tvOS/macOS non-simulator devices >= iOS 10.3:
			// Show the system rating dialog if possible. 
			// When the dialog is showing, you have no control over its content (unless you add Custom UI). 
			StoreReview.RequestRating(null, RatingCallback);
		}
	}

	/// <summary>
	/// Refuse and Rate stop all future prompts, and Postpone only records today so RequestRate
	/// waits until tomorrow; Feedback does both. For example, after a postpone, later calls that
	/// day return early, while the next day's call may prompt again.
	/// </summary>
	private static void RatingCallback(StoreReview.UserAction action)
	{
		switch (action)
		{
			case StoreReview.UserAction.Refuse:
				GameRated = true;
				StoredData.SaveData(StoredData.dataTypes.GAME_RATED, true);
				StoreReview.DisableRatingRequest();
				break;

			case StoreReview.UserAction.Postpone:
				StoredData.SaveData(StoredData.dataTypes.LAST_RATE_DATE, DateTime.Today);
				LastRatedDate = DateTime.Today;
				break;

			case StoreReview.UserAction.Feedback:
				StoredData.SaveData(StoredData.dataTypes.LAST_RATE_DATE, DateTime.Today);
				LastRatedDate = DateTime.Today;
				GameRated = true;
				StoredData.SaveData(StoredData.dataTypes.GAME_RATED, true);
				break;

			case StoreReview.UserAction.Rate:
				GameRated = true;
				StoredData.SaveData(StoredData.dataTypes.GAME_RATED, true);

				break;
		}
	}
}
