/*
 * Grants one reward per calendar day on a three-step cycle and offers it through a DailyRewardUI
 * once the menu is open. Start flags the offer when lastPlayed is not today; Update then schedules
 * EnableBox half a second after the menu is up. Clicked pays out and saves the date and the step.
 */
using System;
using UnityEngine;

public class DailyRewards : MonoBehaviour {
    public enum DAY {
        ONE,
        TWO,
        THREE
    }
    public static DateTime lastPlayed;

    public static DAY currentDay;

    private static bool showReward;
    private static DailyRewardUI daily;

    void Start() {
        if (lastPlayed.Date != DateTime.Today) {
            showReward = true;
        }
    }

    void Update() {
        if (showReward) {
            if (UIController.OnMenu) {
                // Keeps each frame from queuing another call while one is still pending.
                if (!IsInvoking("EnableBox")) {
                    Invoke("EnableBox", 0.5f);
                }
            }
        }
    }

    public void EnableBox() {
        if (!daily) {
            daily = FindObjectOfType<DailyRewardUI>();
        }
        daily.EnableBox();
        showReward = false;
    }

    public static void Clicked() {
        // A second claim on the same day returns without paying.
        if (lastPlayed.Date == DateTime.Today) {
            return;
        }
        lastPlayed = DateTime.Today;

        // The cycle pays 500 coins, then 1000 coins, then an egg, and then starts again at day
        // one.
        if (currentDay == DAY.ONE) {
            GameController.AddCoins(500);
            currentDay = DAY.TWO;
        }
        else if (currentDay == DAY.TWO) {
            GameController.AddCoins(1000);
            currentDay = DAY.THREE;
        }

        else if (currentDay == DAY.THREE) {
            if (EasyMobileInit.GetRewardedAdReady() && !GameController.AdFree) {
                EasyMobileInit.ShowRewardedAd();
            }
            // The egg is given whether or not the ad is shown.
            GameController.AddEggs(1);
            currentDay = DAY.ONE;
        }

        StoredData.SaveData(StoredData.dataTypes.LAST_PLAY, lastPlayed);
        StoredData.SaveData(StoredData.dataTypes.CURRENT_DAY, (int)currentDay);
    }
}
