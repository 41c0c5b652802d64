using UnityEngine;
using TMPro;

public class GoldShow : MonoBehaviour
{
    private int currentCoins = 0;
    private TextMeshProUGUI myText;
    private UI_Effects myEffects;

    private void Start()
    {
        myEffects = GetComponent<UI_Effects>();
        myText = GetComponent<TextMeshProUGUI>();
        currentCoins = GameController.TotalCoins;
        myText.text = currentCoins.ToString();

        // Ticks every 0.01 seconds, though Unity cannot run it more often than once per frame.
        InvokeRepeating("UpdateCoin", 0.01f, 0.01f);
    }

    private void OnEnable()
    {
        if (!myText)
        {
            myText = GetComponent<TextMeshProUGUI>();
        }

        currentCoins = GameController.TotalCoins;
        myText.text = currentCoins.ToString();
    }

    private void UpdateCoin()
    {
        if (GameController.TotalCoins > currentCoins)
        {
            //Increment time we should keep increasing with
            currentCoins += (int) Mathf.Ceil((GameController.TotalCoins - currentCoins)/ 30f);

            //Check if we hit the other number
            currentCoins = currentCoins > GameController.TotalCoins ? GameController.TotalCoins : currentCoins;

            //Update visually
            myEffects.PopScale();
            myText.text = currentCoins.ToString();

            //Check if myText hit the number
            if (GameController.TotalCoins < currentCoins)
            {
                currentCoins = GameController.TotalCoins;
                myText.text = currentCoins.ToString();
            }
        }
        //Trying to decrement, if supposed to
        else if(GameController.TotalCoins < currentCoins)
        {
            // Same easing going down. Example: a gap of -45 gives a step of ceil(1.5) = 2.
            currentCoins -= (int)Mathf.Ceil(Mathf.Abs(GameController.TotalCoins - currentCoins) / 30f);

            //Check if we hit the other number
            currentCoins = currentCoins < GameController.TotalCoins ? GameController.TotalCoins : currentCoins;

            //Update visually
            myEffects.PopScale();
            myText.text = currentCoins.ToString();

            //Check if myText hit the number
            if (GameController.TotalCoins > currentCoins)
            {
                currentCoins = GameController.TotalCoins;
                myText.text = currentCoins.ToString();
            }
        }
    }
}
