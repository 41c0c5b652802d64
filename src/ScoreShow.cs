using UnityEngine;
using TMPro;

public class ScoreShow : MonoBehaviour
{    
    /// <summary>
    /// This represents the text of the box this script is attached to.
    /// </summary>
    private TextMeshProUGUI text;
    public GameObject HighScore;
    public bool checkNonStop = false;


    // Start is called before the first frame update
    private void Awake()
    {
        text = gameObject.GetComponent<TextMeshProUGUI>();
    }

    private void Start()
    {
        // The new-record banner shows only when this run's distance beats the stored maximum; a
        // tie keeps it hidden. This must run before the stat controller stores the new maximum, or
        // the banner never shows.
        if (StatContoller.GetMaxDistance() < LevelControl.GetDistance())
        {
            HighScore.SetActive(true);
        }
        else if (HighScore.activeSelf)
        {
            HighScore.SetActive(false);
        }

        //This delegates what text the Status Text box will show when (AKA in game)
        text.text = "Distance: " + LevelControl.GetDistance();
        // The color tag is never closed, so any text appended after it is yellow too.
        text.text = text.text + "\n" + "<color=#" + "FFF700>Gold: " + LevelControl.GetCoins();

    }

    private void Update()
    {
        // Left false, the text is set only on Start and OnEnable; set it true when the panel must
        // follow a run that is still going.
        if (checkNonStop)
        {
            //This delegates what text the Status Text box will show when (AKA in game)
            text.text = "Distance: " + LevelControl.GetDistance();
            text.text = text.text + "\n" + "<color=#" + "FFF700>Gold: " + LevelControl.GetCoins();
        }
    }

    /// <summary>
    /// Rebuilds the banner and text each time the panel is re-shown. Start runs only once, so a
    /// reused panel would otherwise show the previous run.
    /// </summary>
    private void OnEnable()
    {
        // OnEnable can run before Awake has cached the component on some objects, so it is fetched
        // here if missing.
        if (!text)
        {
            text = gameObject.GetComponent<TextMeshProUGUI>();
        }

        if (StatContoller.GetMaxDistance() < LevelControl.GetDistance())
        {
            HighScore.SetActive(true);
        }
        else if (HighScore.activeSelf)
        {
            HighScore.SetActive(false);
        }

        //This delegates what text the Status Text box will show when (AKA in game)
        text.text = "Distance: " + LevelControl.GetDistance();
        text.text = text.text + "\n" + "<color=#" + "FFF700>Gold: " + LevelControl.GetCoins();
    }
}
