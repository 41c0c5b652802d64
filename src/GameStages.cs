/*
 * Runs a run's stage changes: start, death, pause and resume, end, and the single revive and coin
 * doubling offered after death. Speed and time scale go through the LevelControl on the same
 * object, while run flags, distance and coins live in LevelControl's statics. A revive or doubling
 * paid for with a rewarded ad is granted later, when Update polls EasyMobileInit and sees the ad
 * completed.
 */
using UnityEngine;

public class GameStages : MonoBehaviour {

    private LevelControl levelControl;

    /// <summary>
    /// Set true whenever a check finds the current distance above the saved longest game; nothing
    /// in this class clears it.
    /// </summary>
    public static bool newMax;

    private UIController myUIController;

    private AudioController audioController;

    /// <summary>
    /// Per-instance caps: one gold revive, one ad revive and one coin doubling for as long as this
    /// component lives.
    /// </summary>
    private int livesGold = 1;
    private int livesAd = 1;
    private int multiplyCount = 1;

    private bool waitingOnLifeAd;
    private bool waitingOnCoinAd;

    /// <summary>
    /// Time scale for ContinueGame to restore; PauseGame saves it and UseLife resets it to 1.
    /// </summary>
    private float PastTimeScale = 1f;

    void Awake()
    {
        levelControl = GetComponent<LevelControl>();
        myUIController = GetComponent<UIController>();
        audioController = FindObjectOfType<AudioController>();

        // Ratio 0 with time 0 sets level speed to zero at once, so nothing scrolls until StartGame
        // ramps it up.
        levelControl.ChangeGameTime(1f);
        levelControl.ChangeSpeed(0f, 0f);
    }

    void Update()
    {
        if(waitingOnLifeAd)
        {
            // livesAd was already spent when the ad was shown, so any state other than COMPLETED
            // or SHOWING ends the wait with no revive.
            EasyMobileInit.CURRENT_INFO state = EasyMobileInit.GetCurrentAdInfo();
            if(state == EasyMobileInit.CURRENT_INFO.COMPLETED)
            {
                myUIController.ContinueGame();
                LevelControl.GameStopped = false;
                FindObjectOfType<PenguinFinal>().Reset();
                waitingOnLifeAd = false;
            }
            else if(state != EasyMobileInit.CURRENT_INFO.SHOWING)
            {
                waitingOnLifeAd = false;
            }
        }

        if(waitingOnCoinAd)
        {
            // Unlike the life ad, this wait ends only on COMPLETED or SKIPPED; every other state
            // keeps polling each frame.
            EasyMobileInit.CURRENT_INFO state = EasyMobileInit.GetCurrentAdInfo();
            if(state == EasyMobileInit.CURRENT_INFO.COMPLETED)
            {
                // Adds the run's coin count to itself, doubling it: 40 coins become 80.
                LevelControl.AddCoins(LevelControl.GetCoins());
                waitingOnCoinAd = false;
            }
            else if(state == EasyMobileInit.CURRENT_INFO.SKIPPED)
            {
                waitingOnCoinAd = false;
            }
        }
    }

    public void StartGameSequence()
    {
        if(LevelControl.GameStarted)
        {
            return;
        }
        FindObjectOfType<AmbientController>().ambientActive = true;
        LevelControl.GameStarted = true;
        FindObjectOfType<PenguinInitial>().StartPenguin();

        audioController.ChangeToGameMusic();
    }

    public void EndGameDeathSequence()
    {
        if( LevelControl.GetDistance() > StatContoller.GetMaxDistance())
        {
            newMax = true;
        }
        
        GameController.PenguinDied();

        // Must come before GameStopped is set, because LevelControl.ChangeSpeed returns early
        // while GameStopped is true and the level would keep moving.
        levelControl.ChangeSpeed(0f,0f);
        
        LevelControl.GameStopped = true;

        myUIController.PenguinDeathSequence();
    }

    public void EndGameSequence()
    {
        // LevelControl adds distance only while GameStarted is true, so this freezes the final
        // distance.
        LevelControl.GameStarted = false;

        // The comparison uses the old record because SetStat below overwrites it.
        if (LevelControl.GetDistance() > StatContoller.GetMaxDistance())
        {
            EasyMobileInit.ReportScore(LevelControl.GetDistance());
            StatContoller.SetStat(StatContoller.STAT_LIST.LONGEST_GAME, LevelControl.GetDistance());
            newMax = true;
        }

        ChallengeController.SetWithID(ChallengeController.ChallengeListID.TOTAL_DISTANCE, LevelControl.GetDistance());
        ChallengeController.SetWithID(ChallengeController.ChallengeListID.GET_COINS_IN_LIFE, LevelControl.GetCoins());

        GameController.AddCoins(LevelControl.GetCoins());

        audioController.ChangeToMenuMusic();
    }

    public void PauseGame()
    {
        if(LevelControl.GetDistance() > StatContoller.GetMaxDistance())
        {
            newMax = true;
        }
        // Saving the scale lets ContinueGame resume at a changed scale, e.g. 0.5, rather than at
        // 1.
        PastTimeScale = Time.timeScale;
        levelControl.ChangeGameTime(0f);
    }

    public void ContinueGame()
    {
        levelControl.ChangeGameTime(PastTimeScale);
    }

    public void StartGame(float time)
    {
        // LevelControl lerps the speed ratio to 1 over time seconds; 0 jumps at once.
        levelControl.ChangeSpeed(1f, time);
    }

    public bool UseLife(bool coinLife)
    {
        // A life can only be used after death has set GameStopped.
        if(!LevelControl.GameStopped)
        {
            return false;
        }

        PastTimeScale = 1f;

        if(!coinLife)
        {
            if (livesAd > 0) 
            {
                // Ad-free players revive at once; otherwise Update finishes the revive when the ad
                // completes. With no ad ready nothing changes.
                if(GameController.AdFree)
                {
                    livesAd--;
                    myUIController.ContinueGame();
                    LevelControl.GameStopped = false;
                    FindObjectOfType<PenguinFinal>().Reset();
                }
                else if(EasyMobileInit.GetRewardedAdReady())
                {
                    EasyMobileInit.ShowRewardedAd();
                    livesAd--;
                    waitingOnLifeAd = true;
                }
            }
        }
        else if(livesGold > 0 && GoldPurchaseController.PurchaseLife() == GoldPurchaseController.PurchaseStates.SUCCESS)
        {
            livesGold--;
            LevelControl.GameStopped = false;

            FindObjectOfType<PenguinFinal>().Reset();
            return true;
        }
        // Every ad path ends here, so true is returned only for a gold revive.
        return false;
    }

    public void MultiplyCoins()
    {
        if(multiplyCount > 0)
        {
            // Ad-free doubles at once; otherwise the count is spent when the ad is shown and
            // Update doubles coins when it completes. With no ad ready the count is kept.
            if(GameController.AdFree)
            {
                multiplyCount--;
                LevelControl.AddCoins(LevelControl.GetCoins());
            }
            else if(EasyMobileInit.GetRewardedAdReady())
            {
                multiplyCount--;
                EasyMobileInit.ShowRewardedAd();
                waitingOnCoinAd = true;
            }
        }
    }
}
