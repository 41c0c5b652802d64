using UnityEngine;
using TMPro;

public class PowerUpUpgraderUI : MonoBehaviour, MessageBoxInterface
{
    //Determines which item I am
    public PowerUpUpgrader.PowerUps myType;
    private TextMeshProUGUI text;
    public MessageBox messageBox;

    private string message;
    private string price;
    private int currentLevel;
    private string pName;

    // Start is called before the first frame update
    void Start()
    {
        pName = PowerUpUpgrader.GetName(myType);
        currentLevel = PowerUpUpgrader.GetLevel(myType);

        text = GetComponentInChildren<TextMeshProUGUI>();
        text.text = currentLevel + "/" + PowerUpUpgrader.TOTAL_LEVELS;

        UpdatePowerup();
    }

    private void UpdatePowerup()
    {
        price = "Price: " + PowerUpUpgrader.GetPrice(myType) + "G";
        message = "<color=#" + "00A8FF><u>" + pName + "</u>\n" + "<color=#" + "00FF06>" + PowerUpUpgrader.GetMessage(myType);
    }

    //This activates when a the upgrade button is pressed
    public void Activate()
    {
        //First we check if this level is maxed
        if (currentLevel >= PowerUpUpgrader.TOTAL_LEVELS)
        {
            return;
        }
        //Calls the MessageBox to take care of things for us
        messageBox.EnableAll(this.gameObject, message, price);
    }

    public void Accept()
    {
        //If valid, then allow upgrade
        if (PowerUpUpgrader.UpgradePowerUp(myType))
        {
            currentLevel = PowerUpUpgrader.GetLevel(myType);
            text.text = currentLevel + "/" + PowerUpUpgrader.TOTAL_LEVELS;
            // Refreshes the price and text for the next level so the next dialog shows the new
            // cost.
            UpdatePowerup();
        }
        //Close the MessageBox
        messageBox.DisableAll();
    }

    public void Decline()
    {
        //Close the MessageBox
        messageBox.DisableAll();
    }
}
