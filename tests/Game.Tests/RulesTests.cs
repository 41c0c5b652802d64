/*
 * Checks the game's rules directly through its static managers, with World.Start loading a save
 * folder and no screen commands. It covers saving across a restart, refusing what the gold cannot
 * pay, the five-level upgrade cap, challenge payout and rotation, the three-day reward cycle and
 * random outfit picks. Every test but the restart test starts on a new folder; that one starts
 * twice on the same folder.
 */
using System;
using UnityEngine;
using Xunit;
using Item = PenguinItemPurchase;
using Upgrader = PowerUpUpgrader;

// The rules the jobs rest on, through the game's own managers on a real save folder.
public class RulesTests
{
    [Fact]
    public void SavedValuesSurviveANewStart()
    {
        string save = World.NewSaveFolder();
        World.Start(save);
        // 40000 covers both the top hat and the first wings level; coins are read after Quit has
        // written everything.
        GameController.AddCoins(40000);
        GameController.AddEggs(2);
        Assert.True(Item.PurchaseItem(Item.HatTypes.P_HAT_TOPHAT));
        Assert.True(Upgrader.UpgradePowerUp(Upgrader.PowerUps.WINGS));
        ChallengeController.IncreaseWithID(ChallengeController.ChallengeListID.GREEN_FISH, 7);
        Runtime.Quit();
        int coins = GameController.TotalCoins;

        // Values of -1 let the asserts pass only if the second start reloads them from disk.
        GameController.TotalCoins = GameController.OwnedEggs = -1;
        World.Start(save);
        Assert.Equal(coins, GameController.TotalCoins);
        Assert.Equal(2, GameController.OwnedEggs);
        Assert.True(Item.GetUnlocked(Item.HatTypes.P_HAT_TOPHAT));
        Assert.Equal(1, Upgrader.GetLevel(Upgrader.PowerUps.WINGS));
        // On a fresh save, green fish progress is held by slot TWO.
        Assert.Equal(7, ChallengeController.GetMyInfo(ChallengeController.BoxIDS.TWO).currentAmount);
    }

    [Fact]
    public void APurchaseWithTooLittleGoldChangesNothing()
    {
        World.Start(World.NewSaveFolder());
        int price = Item.GetPrice(Item.HatTypes.P_HAT_TOPHAT);
        // One below the cheaper of the two prices, so neither can be paid.
        GameController.TotalCoins = Math.Min(price, Upgrader.GetPrice(Upgrader.PowerUps.SNOW_MOBILE)) - 1;
        int coins = GameController.TotalCoins;

        Assert.False(Item.PurchaseItem(Item.HatTypes.P_HAT_TOPHAT));
        Assert.False(Upgrader.UpgradePowerUp(Upgrader.PowerUps.SNOW_MOBILE));
        Assert.Equal(coins, GameController.TotalCoins);
        Assert.False(Item.GetUnlocked(Item.HatTypes.P_HAT_TOPHAT));
        Assert.Equal(0, Upgrader.GetLevel(Upgrader.PowerUps.SNOW_MOBILE));
    }

    [Fact]
    public void AnUpgradePaysLevelsUpSavesAndStopsAtFive()
    {
        string save = World.NewSaveFolder();
        World.Start(save);
        GameController.TotalCoins = 100000;
        var bubble = Upgrader.PowerUps.BUBBLE;
        // Each of the TOTAL_LEVELS purchases costs exactly the current price; the next one is
        // refused, charges nothing, and the saved level stays 5.
        for (int level = 0; level < Upgrader.TOTAL_LEVELS; level++)
        {
            int coins = GameController.TotalCoins, price = Upgrader.GetPrice(bubble);
            Assert.True(Upgrader.UpgradePowerUp(bubble));
            Assert.Equal(coins - price, GameController.TotalCoins);
            Assert.Equal(level + 1, Upgrader.GetLevel(bubble));
        }
        int left = GameController.TotalCoins;
        Assert.False(Upgrader.UpgradePowerUp(bubble));
        Assert.Equal(left, GameController.TotalCoins);
        Assert.Equal(5, StoredData.GetInt(StoredData.dataTypes.BUBBLE_LVL));
    }

    [Fact]
    public void AFullChallengePaysAndTheNextOneInRotationFollows()
    {
        World.Start(World.NewSaveFolder());
        var one = ChallengeController.BoxIDS.ONE;
        // An unfinished challenge returns null and pays nothing.
        Assert.Null(ChallengeController.Clicked(one));

        int coins = GameController.TotalCoins;
        // Far above the goal, yet one click pays 250 once.
        ChallengeController.IncreaseWithID(ChallengeController.ChallengeListID.DISTANCE_LAND, 1000000);
        Assert.Equal("+250 coins!", ChallengeController.Clicked(one));
        Assert.Equal(coins + 250, GameController.TotalCoins);

        var next = ChallengeController.GetMyInfo(one);
        Assert.Equal("Swim a distance of 2500", next.titleText);
        Assert.Equal(0, next.currentAmount);
        Assert.Null(ChallengeController.Clicked(one));
    }

    [Fact]
    public void TheDailyRewardPaysOnceADayThroughItsThreeDays()
    {
        World.Start(World.NewSaveFolder());
        int coins = GameController.TotalCoins, eggs = GameController.OwnedEggs;

        // A second click on the same day pays nothing; with lastPlayed moved back a day, day two
        // pays 1000 (1500 in all) and day three pays one egg and wraps to ONE.
        DailyRewards.Clicked();
        DailyRewards.Clicked();
        Assert.Equal(coins + 500, GameController.TotalCoins);
        DailyRewards.lastPlayed = DateTime.Today.AddDays(-1);
        DailyRewards.Clicked();
        Assert.Equal(coins + 1500, GameController.TotalCoins);
        DailyRewards.lastPlayed = DateTime.Today.AddDays(-1);
        DailyRewards.Clicked();
        Assert.Equal(eggs + 1, GameController.OwnedEggs);
        Assert.Equal(DailyRewards.DAY.ONE, DailyRewards.currentDay);
        Assert.Equal(DateTime.Today, StoredData.GetDateTime(StoredData.dataTypes.LAST_PLAY));
    }

    [Fact]
    public void ARandomOutfitIsOneNotYetOwned()
    {
        World.Start(World.NewSaveFolder());
        var purchase = UnityEngine.Object.FindObjectOfType<Item>();
        // Every outfit in every slot is bought with a second argument of 0, except hat 3.
        for (int i = 0; i < (int)Item.HatTypes.SIZE; i++) if (i != 3) Item.PurchaseItem((Item.HatTypes)i, 0);
        for (int i = 0; i < (int)Item.BodyTypes.SIZE; i++) Item.PurchaseItem((Item.BodyTypes)i, 0);
        for (int i = 0; i < (int)Item.FeetTypes.SIZE; i++) Item.PurchaseItem((Item.FeetTypes)i, 0);
        for (int i = 0; i < (int)Item.CapeTypes.SIZE; i++) Item.PurchaseItem((Item.CapeTypes)i, 0);

        // Only hat 3 is left unowned, so the first of the two picks is its sprite, the second is
        // null, and the pick unlocks hat 3.
        Sprite[] won = Item.PurchaseRandom(2);
        Assert.Same(purchase.hatSprites[3], won[0]);
        Assert.Null(won[1]);
        Assert.True(Item.GetUnlocked((Item.HatTypes)3));
    }
}
