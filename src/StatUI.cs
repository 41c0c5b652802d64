/*
 * Fills a TextMeshPro box with lifetime statistics read from StatContoller each time the object is
 * enabled, one coloured line per stat, so the figures are current whenever the panel is shown.
 */
using UnityEngine;
using TMPro;

public class StatUI : MonoBehaviour
{
    private TextMeshProUGUI myText;

    void OnEnable()
    {
        // There is no Awake or Start, so the text component is looked up here on the first enable
        // and reused afterwards.
        if (!myText)
        {
            myText = GetComponent<TextMeshProUGUI>();
        }

        //Sets up our statistics, and the information to the UI box
        AddToText("Total Land Distance:", StatContoller.GetStat(StatContoller.STAT_LIST.LAND_DISTANCE) + "", true);
        // Every call after the first passes false and appends; the first call's true is what
        // clears the text left from the previous enable, so without it the list would grow on each
        // enable.
        AddToText("Total Swim Distance:", StatContoller.GetStat(StatContoller.STAT_LIST.SWIM_DISTANCE) + "", false);
        AddToText("Longest Game:", StatContoller.GetStat(StatContoller.STAT_LIST.LONGEST_GAME) + "", false);
        AddToText("Green Fish Eaten:", StatContoller.GetStat(StatContoller.STAT_LIST.GREEN_FISH) + "", false);
        AddToText("Red Fish Eaten:", StatContoller.GetStat(StatContoller.STAT_LIST.RED_FISH) + "", false);
        AddToText("Blue Fish Eaten:", StatContoller.GetStat(StatContoller.STAT_LIST.BLUE_FISH) + "", false);
        AddToText("Pink Fish Eaten:", StatContoller.GetStat(StatContoller.STAT_LIST.PINK_FISH) + "", false);
        AddToText("Big Fish Eaten:", StatContoller.GetStat(StatContoller.STAT_LIST.BIG_FISH) + "", false);
        AddToText("Powerups Used:", StatContoller.GetStat(StatContoller.STAT_LIST.POWERUPS_OBTAINED) + "", false);
        AddToText("Lifetime coins:", StatContoller.GetStat(StatContoller.STAT_LIST.LIFETIME_COINS) + "", false);
        AddToText("Lifetime eggs:", StatContoller.GetStat(StatContoller.STAT_LIST.TOTAL_EGGS) + "", false);
        AddToText("Orcas Destroyed:", StatContoller.GetStat(StatContoller.STAT_LIST.ORCAS_DESTROYED) + "", false);
        AddToText("Small Obstacles:", StatContoller.GetStat(StatContoller.STAT_LIST.SMALL_OBS_DESTROYED) + "", false);
        AddToText("Big Obstacles:", StatContoller.GetStat(StatContoller.STAT_LIST.BIG_OBS_DESTROYED) + "", false);
        AddToText("Jellyfish Destroyed:", StatContoller.GetStat(StatContoller.STAT_LIST.JELLYFISH_DESTROYED) + "", false);
        AddToText("Rainbow Jellyfish Found:", StatContoller.GetStat(StatContoller.STAT_LIST.RAINBOW_JELLYFISH_FOUND) + "", false);
        AddToText("Missiles Used:", StatContoller.GetStat(StatContoller.STAT_LIST.CANNON_DESTROY) + "", false);
    }

    /// <summary>
    /// Builds one line with the title underlined in green and the value in white. With init true it
    /// replaces the whole text, otherwise it appends a newline and the line, so two calls give two
    /// lines with no trailing newline.
    /// </summary>
    private void AddToText(string title, string info, bool init)
    {
        //First Call sets value, otherwise just adds onto text
        if (init)
        {
            myText.text = "<color=#" + "2CFF00><u>" + title + "</u> <color=#" + "FFFFFF>" + info;
        }
        else
        {
            myText.text = myText.text + "\n" + "<color=#" + "2CFF00><u>" + title + "</u> <color=#" + "FFFFFF>" + info;
        }
    }

}
