/*
 * Shows a three-day daily reward panel. The day matching DailyRewards.currentDay is drawn in full
 * colour and the other two are dimmed. Only a tap on that day's entry calls DailyRewards.Clicked,
 * plays sounds and hides the panel, and EnableBox shows it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardUI : MonoBehaviour
{
    private Image myImage;
    //The actual box the script is attached to
    public GameObject box;
    public Image DayOne;
    public Image DayOnePrize;
    public Image DayTwo;
    public Image DayTwoPrize;
    public Image DayThree;
    public Image DayThreePrize;
    public AudioClip confirm;
    public AudioClip coinDrop;

    /// <summary>
    /// Grey tint at about 66% of each channel for days that are not the current one; REGULAR, plain
    /// white, leaves the sprite's own colours.
    /// </summary>
    private Color DARKER = new Color(0.6627451f, 0.6627451f, 0.6627451f);
    private Color REGULAR = new Color(1f, 1f, 1f);

    // Start is called before the first frame update
    void Start()
    {
        myImage = GetComponent<Image>();
        SetColors();
    }

    private void OnEnable()
    {
        // OnEnable runs before Start on the first enable, so myImage is still null then and Start
        // does the first SetColors; on later enables the colours are refreshed here.
        if (myImage)
        {
            SetColors();
        }
    }

    /// <summary>
    /// Each day's label and prize image get the same tint, so when currentDay is ONE, TWO or THREE
    /// exactly one pair is bright.
    /// </summary>
    private void SetColors()
    {
        //Setting all the colors
        DayOne.color = DailyRewards.currentDay == DailyRewards.DAY.ONE ? REGULAR : DARKER;
        DayOnePrize.color = DailyRewards.currentDay == DailyRewards.DAY.ONE ? REGULAR : DARKER;
        DayTwo.color = DailyRewards.currentDay == DailyRewards.DAY.TWO ? REGULAR : DARKER;
        DayTwoPrize.color = DailyRewards.currentDay == DailyRewards.DAY.TWO ? REGULAR : DARKER;
        DayThree.color = DailyRewards.currentDay == DailyRewards.DAY.THREE ? REGULAR : DARKER;
        DayThreePrize.color = DailyRewards.currentDay == DailyRewards.DAY.THREE ? REGULAR : DARKER;

    }

    //Clicked day one
    public void DayOneTap()
    {
        //Checking if its day one
        if (DailyRewards.currentDay == DailyRewards.DAY.ONE)
        {
            DailyRewards.Clicked();
            AudioController.PlayOneShot(confirm, 1f);
            AudioController.PlayOneShot(coinDrop, 0.4f);
            DisableBox();
        }
    }

    public void DayTwoTap()
    {
        //Checking if its day two
        if (DailyRewards.currentDay == DailyRewards.DAY.TWO)
        {
            DailyRewards.Clicked();
            AudioController.PlayOneShot(confirm, 1f);
            AudioController.PlayOneShot(coinDrop, 0.4f);
            DisableBox();
        }
    }

    /// <summary>
    /// Unlike the other two days, day three plays only the confirm sound, without the coin drop.
    /// </summary>
    public void DayThreeTap()
    {
        //Checking if its day three
        if (DailyRewards.currentDay == DailyRewards.DAY.THREE)
        {
            DailyRewards.Clicked();
            AudioController.PlayOneShot(confirm, 1f);
            DisableBox();
        }
    }

    /// <summary>
    /// Hides both this object's Image and the box object; EnableBox reverses both steps.
    /// </summary>
    private void DisableBox()
    {
        //Change box back to backdrop
        myImage.enabled = false;
        box.SetActive(false);
    }

    public void EnableBox()
    {
        //Show box
        myImage.enabled = true;
        box.SetActive(true);
    }
}
