/*
 * Gives UI elements a scale pop that eases back, and a panel fade toward black at a chosen alpha.
 * CO_ON fades are advanced in LateUpdate. ON fades advance only when the caller keeps calling
 * SetFade.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Effects : MonoBehaviour
{

    Transform myTransform;
    Vector3 OriginalScale;
    Vector3 refVelocity = Vector3.zero;
    public float scaleSmoothTime, scalePopStrength;
    public bool ActivateParentPop, FadePanel, InitialBlack;

    Image image;
    float timeToFade = 1;

    public enum FadeType { IN, OUT, ON, NONE, CO_ON };
    FadeType fade = FadeType.NONE;
    float currentFade, alpha;
    Color fadeStartColor;

    void Awake()
    {
        myTransform = transform;
        OriginalScale = myTransform.localScale;

        if (FadePanel)
        {
            image = GetComponent<Image>();
        }

        // InitialBlack relies on FadePanel being set, because image is only fetched in that case.
        if (InitialBlack)
        {
            image.color = Color.black;
        }
    }

    void LateUpdate()
    {
        UpdateScale();

        if (fade == FadeType.CO_ON)
        {
            Fade();
        }
    }

    void UpdateScale()
    {
        if (myTransform.localScale != OriginalScale)
        {
            myTransform.localScale = Vector3.SmoothDamp(myTransform.localScale, OriginalScale, ref refVelocity,
                scaleSmoothTime);
        }
    }

    public void PopScale()
    {
        // Only x and y grow; for example, a strength of 0.2 makes scale (1,1,1) into (1.2,1.2,1)
        // before UpdateScale eases it back.
        Vector3 popScale = new Vector3(scalePopStrength, scalePopStrength, 0);

        myTransform.localScale = OriginalScale + popScale;
    }

    bool Fade()
    {
        if (currentFade >= 1)
        {
            fade = FadeType.NONE;
            image.color = new Color(0, 0, 0, alpha);
            return true;
        }

        // currentFade is the lerp fraction; at 0.5 the colour is halfway from the starting colour
        // to the target.
        image.color = Color.Lerp(fadeStartColor, new Color(0, 0, 0, alpha), currentFade);

        currentFade += (GameController.SmoothUnscaledDeltaTime()) / timeToFade;

        return false;
    }


    public bool SetFade(float customAlpha, float time, bool coFade = true)
    {
        // New parameters are only taken when no fade is running, so repeated calls continue the
        // current fade instead of restarting it.
        if (fade == FadeType.NONE)
        {
            if (coFade)
            {
                fade = FadeType.CO_ON;
            }
            else
            {
                fade = FadeType.ON;
            }

            ResetAlphaVar(customAlpha, time);
        }

        return Fade();
    }


    void ResetAlphaVar(float customAlpha, float time)
    {
        alpha = customAlpha;
        timeToFade = time;
        currentFade = 0;
        // The fade starts from whatever colour the image has now.
        fadeStartColor = image.color;
    }
}
