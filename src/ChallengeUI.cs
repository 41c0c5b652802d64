using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChallengeUI : MonoBehaviour
{
    public Image fillBar;
    public TextMeshProUGUI fillBarCounter;
    public Image prizeImg;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI prizeText;
    private ChallengeController.ChallengeListInfo myInfo;
    public ChallengeController.BoxIDS myID;

    void OnEnable()
    {
        UpdateValues();   
    }

    private void OnDisable()
    {
        DisableText();
    }

    private void UpdateValues()
    {
        myInfo = ChallengeController.GetMyInfo(myID);

        // The cast forces float division; integer division would give 0 until the challenge is
        // complete. A maxCount of zero makes this NaN or infinity.
        fillBar.fillAmount = ((float)myInfo.currentAmount / myInfo.maxCount);
        fillBarCounter.text = myInfo.currentAmount + " / " + myInfo.maxCount;
        prizeImg.sprite = myInfo.prizeImg;
        titleText.text = myInfo.titleText;


        // Only an exact match shows the tap hint; an amount above maxCount does not.
        if (myInfo.currentAmount == myInfo.maxCount)
        {
            prizeText.text = "Tap me!";
            prizeText.gameObject.SetActive(true);
        }
    }

    public void Clicked()
    {
        string prize;

        // This checks if the active challenge is done and updates the onscreen prize
        if ((prize = ChallengeController.Clicked(myID)) != null)
        {
            UpdateValues();

            prizeText.text = prize;
            prizeText.gameObject.SetActive(true);

            // The prize label hides after 3.5 seconds. OnDisable hides it at once if the panel
            // closes first.
            Invoke("DisableText", 3.5f);
        }

    }

    private void DisableText()
    {
        prizeText.gameObject.SetActive(false);
    }

}
