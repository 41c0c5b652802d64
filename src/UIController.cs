/*
 * Switches between UI menus and reloads the main scene. UI_Sequence records the requested menu and
 * sends the current one up out of view. Update waits until that past menu reports its end
 * animation, then activates the new one and moves it down. The three reset methods start an async
 * load with activation held back. Update allows activation once the fade panel's SetFade to full
 * black returns true. The static game and customization flags survive the reload, so the next
 * Start goes to that screen instead of the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIController : MonoBehaviour
{

    public UI_Menu MenuUI;
    public UI_Menu GameUI;
    public UI_Menu DeathUI;
    public UI_Menu PauseUI;
    public UI_Menu MyPenguinUI;
    public UI_Menu StoreUI;
    public UI_Menu SettingUI;

    public AudioClip btnTap;

    private UI_Menu ActiveUI; // UI on screen
    private UI_Menu PastUI; // UI that was on screen
    private bool SetUI;

    public UI_Effects myPanel; // myPanel for fading effects
    private float myPanelFadeTime = 0.5f;

    private GameStages gameStages; // gameStages controller

    // for scene transitioning
    private bool resetBackToMenu;
    /// <summary>
    /// Static so the flag outlives the scene reload; Start reads it and clears it.
    /// </summary>
    private static bool resetBackToGame;
    private static bool resetBackToCustomization;

    public static bool OnMenu;

    private AsyncOperation async; //loading new scene

    private bool tapped;

    private void Start()
    {
        gameStages = GetComponent<GameStages>();
        
        // screen transition from black
        myPanel.SetFade(0f, 1.5f, true);

        // The delayed invoke gives the fade-in time to start before a menu moves in.
        if (resetBackToGame)
        {
            Invoke("StartGameSequence", 0.5f);
            resetBackToGame = false;
        }
        else if (resetBackToCustomization)
        {
            Invoke("ShowMyPenguin", 0.5f);
            resetBackToCustomization = false;
        }
        else
        {
            Invoke("ShowMenu", 0.7f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // scene loading calls
        if ((resetBackToMenu || resetBackToGame || resetBackToCustomization)
            && myPanel.SetFade(1f, myPanelFadeTime, false))
        {
            // Only set once a reset has started LoadScene, which is what assigns async.
            async.allowSceneActivation = true;
        }

        // if the Active UI is set then set the current UI
        if (SetUI)
        {
            // if the PastUI is empty or has finished moving out of view
            if (PastUI == null || PastUI.GetEndAnimation(true))
            {
                // set the ActiveUI to active
                ActiveUI.gameObject.SetActive(true);

                // move the ActiveUI down from its off screen older
                ActiveUI.MoveDownFromView();

                // Clearing tapped here ignores further menu changes until the new menu has started
                // moving in.
                SetUI = false;
                tapped = false;
                return;
            }
            else if(PastUI != null && !PastUI.gameObject.activeSelf)
            {
                PastUI.gameObject.SetActive(true);
            }
        }
    }

    public void StartGameSequence()
    {
        UI_Sequence(GameUI);
        gameStages.StartGameSequence();
    }

    public void ShowPauseMenuSequence()
    {
        // Pausing is ignored while the death screen is shown.
        if(ActiveUI == DeathUI)
        {
            return;
        }

        myPanel.SetFade(0.4f, myPanelFadeTime);
        gameStages.PauseGame();
        UI_Sequence(PauseUI);
    }

    public void ContinueGame()
    {
        myPanel.SetFade(0, myPanelFadeTime);
        gameStages.ContinueGame();
        UI_Sequence(GameUI);
    }

    public void PenguinDeathSequence()
    {
        myPanel.SetFade(0.4f, myPanelFadeTime);
        UI_Sequence(DeathUI);
    }

    public void ResetBackToMenu()
    {
        // Repeated taps cannot start a second load.
        if (resetBackToMenu) return;
        gameStages.EndGameSequence();
        resetBackToMenu = true;

        StartCoroutine("LoadScene");
        // Null leaves nothing to show. The current menu just moves out while the screen fades.
        UI_Sequence(null);
    }

    public void ResetBackToGame()
    {
        if (resetBackToGame) return;
        gameStages.EndGameSequence();
        resetBackToGame = true;

        StartCoroutine("LoadScene");
        UI_Sequence(null);
    }

    public void ResetBackToCustomization()
    {
        if (resetBackToCustomization) return;
        gameStages.EndGameSequence();
        resetBackToCustomization = true;

        StartCoroutine("LoadScene");
        UI_Sequence(null);
    }

    public void ShowMenu()
    {
        OnMenu = true;
        UI_Sequence(MenuUI);
    }

    public void ShowMyPenguin()
    {
        UI_Sequence(MyPenguinUI);
    }

    public void ShowSettings()
    {
        UI_Sequence(SettingUI);
    }

    public void ShowStore()
    {
        UI_Sequence(StoreUI);
    }

    public void UseLifeGold()
    {
        // Continues only when the gold life is actually used.
        if (gameStages.UseLife(true))
        {
            ContinueGame();
        }
    }

    public void UseCoinMultiplier()
    {
        gameStages.MultiplyCoins();
    }

    public void UseLifeAd()
    {
        // The result is not checked here, and the game is not continued from this call.
        gameStages.UseLife(false);
    }

    public void ShowLeaderboard()
    {
        EasyMobileInit.ShowLeaderboard();
    }

    public void RestorePurchase()
    {
        EasyMobileInit.RestorePurchases();
    }

    void UI_Sequence(UI_Menu newUI)
    {
        // Only one menu change is accepted until Update finishes bringing in the new menu.
        if (tapped) return;
        tapped = true;

        // make sure menu is not in custom mode
        if(newUI != MenuUI)
        {
            OnMenu = false;
        }

        if (newUI != null)
        {
            SetUI = true;
        }
        else
        {
            SetUI = false;
        }

        if(ActiveUI != null)
        {
            ActiveUI.MoveUpFromView();
        }

        // The outgoing menu is kept so Update can wait for its exit before showing the next.
        PastUI = ActiveUI;
        ActiveUI = newUI;
    }

    public void PlayBtnTap()
    {
        AudioController.PlayOneShot(btnTap);
    }

    IEnumerator LoadScene()
    {
        async = SceneManager.LoadSceneAsync("MainScene");
        // Activation waits for Update to see the fade complete. Until then, isDone stays false and
        // the loop keeps yielding.
        async.allowSceneActivation = false;

        while(async.isDone != true)
        {
            yield return null;
        }
    }
}
