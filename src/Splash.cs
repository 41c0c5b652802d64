/*
 * Shows a loading screen while the next scene loads in the background. When inter is set, the
 * coroutine just loads the Loading scene and Update does nothing. Otherwise the main scene loads
 * with activation held back. A timer drives the bar and percentage, rotating hints and the start
 * of the penguin's run. Once the minimum time has passed and the penguin has reached its trigger,
 * the screen fades and the held scene is let through.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class Splash : MonoBehaviour
{
    public Image Bar;
    public TextMeshProUGUI Percent, Hints;
    public UI_Effects myEffect;
    public Splash_Move pengiun;
    public bool inter;
    public GameObject aurora;
    float timer;

    AsyncOperation async;

    float MinTime = 9; //always in seconds

    string[] hintList = new string[]
    {
        "Log in every day for a gift!",
        "If the floor looks thin, you better slide!",
        "That pesky bear will chase you till the end of time!",
        "Customize your penguin to your liking!",
        "Wouldn't you love flying through the Arctic in a jetpack?",
        "That penguin sure loves fishies",
        "I've seen some weird things inside the caves...",
        "Upgrade your submarine to add a cannon!",
        "Upgrade your snowmobile to add a cannon!",
        "Complete challenges for a prize!"
    };

    void Start()
    {
        StartCoroutine(LoadScene());

        if (!inter)
        {
            // On the first run the key is only created as true; later runs copy the stored value
            // into AmbientController.auroraActive.
            if (!StoredData.GetExists(StoredData.dataTypes.AURORA_ON))
            {
                StoredData.SaveData(StoredData.dataTypes.AURORA_ON, true);
            }
            else
            {
                AmbientController.auroraActive = StoredData.GetBool(StoredData.dataTypes.AURORA_ON);
            }

            if (!AmbientController.auroraActive)
            {
                aurora.SetActive(false);
            }

            float hintChangeTime = 3;

            Hints.text = hintList[Random.Range(0, hintList.Length)];
            InvokeRepeating("ChangeHint", hintChangeTime, hintChangeTime);

            myEffect.SetFade(0, 1, true);
        }
    }

    void Update()
    {
        // async is first read only after timer passes MinTime, by which point the coroutine has
        // had frames to assign it.
        if (!inter)
        {
            //Making sure if loading is too slow, the game will stil show the percentage moving
            if (timer < 80)
            {
                timer += Time.deltaTime;
            }
            else if (async.progress > timer)
            {
                timer += Time.deltaTime;
            }

            // For example, with MinTime 9 the penguin starts moving at 4.5 seconds.
            if (timer >= MinTime / 2f)
            {
                pengiun.initialize = true;
            }

            if (timer > MinTime && pengiun.reached)
            {
                // Runs every frame while waiting, so a single slow stretch is enough to switch the
                // aurora off.
                CheckForLag();

                //Load up the next scene once the minimum time has passed
                if (!async.isDone && async.progress >= .9f)
                {
                    // With coFade false, UI_Effects does not advance the fade itself, so this call
                    // each frame advances it; it returns true once the black fade (alpha 1 over 1
                    // second) completes.
                    if (myEffect.SetFade(1, 1, false))
                    {
                        async.allowSceneActivation = true;
                    }
                }
            }
            else
            {
                //Round Percentage and make sure it never goes above 100
                float percent = Mathf.Clamp(Mathf.Ceil((timer / MinTime) * 100), 0f, 100);

                //Display Percentage done
                Percent.text = percent + "%";

                //Fill Bar up to Percentage
                Bar.fillAmount = Mathf.Clamp01(timer / MinTime);
            }
        }
    }

    void CheckForLag()
    {
        // Both the current frame rate and the average since startup must be at 25 or below.
        if ((1 / Time.deltaTime) <= 25
                    && (Time.frameCount / Time.time) <= 25)
        {
            AmbientController.auroraActive = false;
            StoredData.SaveData(StoredData.dataTypes.AURORA_ON, false);
        }
    }

    void ChangeHint()
    {
        Hints.text = hintList[Random.Range(0, hintList.Length)];
    }

    IEnumerator LoadScene()
    {
        // Waits one frame before starting the load.
        yield return null;

        //Asynchronously load Scene

        if (inter)
        {
            //Load Next Scene
            async = SceneManager.LoadSceneAsync("Loading");
        }
        else
        {
            async = SceneManager.LoadSceneAsync("MainScene");

            // ..when you are ready.
            async.allowSceneActivation = false;
        }
    }
}
