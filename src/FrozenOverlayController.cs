using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One alpha is shared by every overlay Image; it eases toward set_target at fadeRate per
/// second.
/// </summary>
public class FrozenOverlayController : MonoBehaviour
{
    public GameObject[] Overlays;

    Image[] imageFades;

    //When Fading, you can tell the Fade Manager to do 3 things
    //#Continue to Change Oxygen Fade
    //#This is used for dampening the screen transition
    //#And only used with set target and set fade change

    //Constants
    const float NO_CHANGE = -100f, RESET_STATIC = 1f;
    /// <summary>
    /// NO_CHANGE as the time keeps the previous rate and changes only the target.
    /// </summary>
    float set_target, currentFade, fadeRate, lastFade;

    //Used for Setting an Fade Animation
    float initialAnimFade, targetAnimFade, decayTime;
    int animationAmount;

    void Start()
    {
        imageFades = new Image[Overlays.Length];

        for (int i = 0; i < Overlays.Length; i++)
        {
            imageFades[i] = Overlays[i].GetComponent<Image>();
        }
    }


    //Used to Set the Static Fade of the camera lens
    public void SetStaticFade(float target)
    {
        // Only a higher fade triggers the quick 0.1 s rise; a lower target just restarts the reset
        // timer, and any pulse animation is cancelled.
        if (target > currentFade)
        {
            //Fast Fade to Set New Fade
            SetFade(currentFade, target, .1f);
            animationAmount = 0;
        }

        // Each call pushes the reset back, so the overlay clears 1 s after oxygen last dropped
        // below the threshold.
        if (animationAmount == 0)
        {
            CancelInvoke("ResetStatic");
            Invoke("ResetStatic", RESET_STATIC);
        }
    }

    void ResetStatic()
    {
        SetFade(currentFade, 0f, .5f);   //numbers are arbitrary
    }

    //Set Fade Functions
    void SetFade(float initial, float target, float time)
    {
        set_target = target;

        //When Set Fade, sets the increment rate to fade at a certain time
        if (Mathf.Approximately(time, NO_CHANGE))
        {
            return;
        }

        // The rate is set so the change takes `time` seconds. Example: from 0.2 to 0.8 in 0.1 s
        // gives 6 per second.
        fadeRate = Mathf.Abs(initial - target) / time;
    }

    //Fade with Animations at the End of Fade
    public void SetFadeAnim(float initial, float target, float riseTime, int quantity, float decayInitial)
    {
        SetFade(initial, target, riseTime);
        initialAnimFade = initial;
        targetAnimFade = target;
        animationAmount = quantity;
        decayTime = decayInitial;
    }

    void Update()
    {
        UpdateFade();
        FadeAnimation();
    }

    //Updates the Fade
    void UpdateFade()
    {
        //Raise Fade
        if (set_target > currentFade)
        {
            currentFade += Time.deltaTime * fadeRate;

            if (currentFade > set_target)
            {
                currentFade = set_target;
            }
        }
        //Lower Fade
        else if (set_target < currentFade)
        {
            currentFade -= Time.deltaTime * fadeRate;

            if (currentFade < set_target)
            {
                currentFade = set_target;
            }
        }

        // Colours are written only when the fade changed, which avoids setting every Image each
        // frame.
        if (!Mathf.Approximately(lastFade, currentFade))
        {
            UpdateColor(currentFade);
        }

        lastFade = currentFade;
    }

    //When "fade animation" is true, continously fades in and out
    void FadeAnimation()
    {
        //When Pulsing the Screen
        if (animationAmount > 0)
        {
            //When Finish Fading End of Transition
            if (Mathf.Approximately(currentFade, set_target))
            {
                //If we are above the initial animation fade..fade back down to it
                if (currentFade > initialAnimFade)
                {
                    //Reset, Decrease Number of Reps
                    animationAmount--;

                    SetFade(currentFade, initialAnimFade, NO_CHANGE);

                    //When Reps have reach 0
                    if (animationAmount == 0)
                    {
                        SetFade(currentFade, 0, decayTime);
                    }
                }
                //Fade back up to the target Overlay
                else
                {
                    SetFade(currentFade, targetAnimFade, NO_CHANGE);
                }
            }
        }
    }

    //Updates Color Fade of Overlay
    void UpdateColor(float fade)
    {
        foreach (Image image in imageFades)
        {
            image.color = new Color(1f, 1f, 1f, fade);
        }
    }
}
