using UnityEngine;

public class GameController : MonoBehaviour
{
	public static GameController GM;

	public static int TotalCoins;
	public static int OwnedEggs;
	public static bool InitialEgg;
	public static bool AdFree;


	//ON AWAKE
	void Awake()
	{
		// Frame rate cap is set on every Awake, including the duplicate that is destroyed right
		// after.
		Application.targetFrameRate = 60;
		if (GM == null)
		{
			// First instance survives scene loads; any later copy is destroyed so static state has
			// one owner.
			DontDestroyOnLoad(this);
			GM = this;
		}
		else DestroyImmediate(gameObject);
		
	}

	//my own custom UnscaledDeltaTime that is lighter framerate friendly
	public static float SmoothUnscaledDeltaTime()
	{
		// Caps a long frame at half of maximumDeltaTime; with the default 0.3333 a 1 s hitch
		// counts as about 0.167 s.
		return Mathf.Clamp(Time.unscaledDeltaTime, 0f, Time.maximumDeltaTime * 0.5f);
	}

	//WHEN GAME APPLICATION QUITS - MAKE SURE TO SAVE ANY DATA
	void OnApplicationQuit()
	{
		// Coins and distance of an unfinished run are banked on quit so they are not lost.
		if (LevelControl.GameStarted)
		{
			AddCoins(LevelControl.GetCoins());

			if(LevelControl.GetDistance() > StatContoller.GetMaxDistance())
			{
				StatContoller.SetStat(StatContoller.STAT_LIST.LONGEST_GAME, LevelControl.GetDistance());
			}
		}

		//SAVE COIN AMOUNT
		StoredData.SaveData(StoredData.dataTypes.COINS, TotalCoins);
		StoredData.SaveData(StoredData.dataTypes.OWNED_EGGS, OwnedEggs);
	}

	private const int TIMES_NEEDED_FOR_AD = 3;
	public static int timesPlayed = 0;

	//This method is called after every die, determines if user pays or has to watch ads
	public static void PenguinDied()
	{

		if (InitialEgg)
		{
			AddEggs(1);
			InitialEgg = false;
			// The starting egg is granted on the first death only, and the flag is saved so a
			// restart does not grant it again.
			StoredData.SaveData(StoredData.dataTypes.INITIAL_EGG, false);
			EggController.FirstEgg = true;
		}

		if (AdFree) return;
	

		//check to see if it is time for an ad
		if (++timesPlayed >= TIMES_NEEDED_FOR_AD)
		{
			if (EasyMobileInit.GetInterstitialReady())
			{
				EasyMobileInit.ShowInterstitialAd();
				timesPlayed = 0;
			}
		}
		
	}

	public static void AddEggs(int amt)
	{
		// Refuses to spend when the balance is already zero or below, but a single large negative
		// amount can still take it below zero.
		if (amt < 0 && OwnedEggs <= 0) return;

		OwnedEggs += amt;

		StoredData.SaveData(StoredData.dataTypes.OWNED_EGGS, OwnedEggs);
	}

	public static void AddCoins(int amt)
	{
		StatContoller.IncreaseStats(StatContoller.STAT_LIST.LIFETIME_COINS, amt);
		TotalCoins += amt;
		StoredData.SaveData(StoredData.dataTypes.COINS, TotalCoins);
	}

	public static void AdFreeGame()
	{
		AdFree = true;
		StoredData.SaveData(StoredData.dataTypes.AD_FREE, true);
	}
}
