/*
 * The distance text is rewritten every frame. The coin text instead counts up by one every 0.02
 * seconds toward LevelControl.GetCoins(), with a scale pop each step. For example, going from 10
 * to 15 coins takes five ticks.
 */
using UnityEngine;
using TMPro;

public class UIText : MonoBehaviour
{
    public bool Distance, Coins;

    int currentCoins = 0;

    TextMeshProUGUI myText;
    UI_Effects myEffects;

    void Start()
    {
        myEffects = GetComponent<UI_Effects>();
        myText = GetComponent<TextMeshProUGUI>();

        if (Coins)
        {
            InvokeRepeating("UpdateCoin", .02f, .02f);
        }
    }

    void Update()
    {
        if (Distance)
        {
            myText.text = "Distance: " + Mathf.Floor(LevelControl.GetDistance());
        }
    }

    void UpdateCoin()
    {
        if (LevelControl.GetCoins() > currentCoins)
        {
            currentCoins++;
            myEffects.PopScale();
            myText.text = currentCoins.ToString();
        }
    }
}
