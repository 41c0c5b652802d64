/*
 * Drives the menu screens end to end through Play.Run, which feeds typed commands (wait, click,
 * show, quit, pointer) to the running host and returns text of what is on screen. Each test then
 * checks that text against the static managers that hold the player's state, such as
 * GameController, StoredData, Item and ChallengeController. Every test begins with Launch, and
 * some quit and relaunch on the same save folder to prove what was written to disk. Most tests
 * first wait out loading and click DayOne, which collects the first daily reward of 500 gold and
 * closes that box before other menu taps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EasyMobile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Item = PenguinItemPurchase;

// The menu jobs, from the launch to the saved progress, played through the host's scenes as a player taps them.
public class MenuJobTests
{
    [Fact]
    public void LaunchClimbsTo100PercentWithAHintThenFadesInOnTheMenu()
    {
        Launch(World.NewSaveFolder());
        // Polls the loading screen every quarter second until the active scene turns to MainScene,
        // giving up after 100 polls (25 s); polls whose screen has no percent label are skipped.
        var percents = new List<int>();
        for (int i = 0; i < 100 && Runtime.activeScene != "MainScene"; i++)
        {
            string screen = Play.Run("wait 0.25", "show");
            Match percent = Regex.Match(screen, @"Percent: (\d+)%");
            if (!percent.Success) continue;
            percents.Add(int.Parse(percent.Groups[1].Value));
            // Every poll that shows a percent must also show a nonempty hint.
            Assert.Matches(@"Hints: \S", screen);
        }
        // The first reading is below 100 and the last is exactly 100, and the list must equal its
        // sorted copy, so the percentage never drops; equal repeats pass.
        Assert.True(percents.First() < 100);
        Assert.Equal(100, percents.Last());
        Assert.Equal(percents.OrderBy(p => p), percents);

        // Single throws unless exactly one Image is named FadePanel.
        Image fade = UnityEngine.Object.FindObjectsOfType<Image>().Single(i => i.name == "FadePanel");
        // Right after the scene switch the panel still mostly covers the screen, and the menu UI
        // is not yet listed.
        Assert.True(fade.color.a > 0.5f);
        Assert.DoesNotContain("[MenuUI]", Play.Run("show"));
        string menu = Play.Run("wait 2", "show");
        // Two seconds later the fade has ended fully transparent.
        Assert.Equal(0f, fade.color.a);
        Assert.Contains("[MenuUI]", menu);
        Assert.Contains("TotalGold: 0", menu);
    }

    [Fact]
    public void TheOutfitShopSellsEquipsAndDressesTheNextRunsPenguin()
    {
        Launch(World.NewSaveFolder());
        Play.Run("wait 15", "click DayOne");
        // With DayOne's 500 this makes 14100, which is checked below: enough for the jersey at
        // 8000 but not the top hat at 18000.
        GameController.AddCoins(13600);
        string box = Play.Run("click MyPenguin", "wait 2", "click Hat_P_HAT_TOPHAT", "show");
        Assert.Contains("Body_P_OUTFIT_JERSEY: 8000", box);
        Assert.Contains("<u>Fancy Top Hat</u>", box);
        Assert.Contains("MessagePrice: Price: 18000G", box);

        // Yes on a price above the balance closes the box without buying; the balance stays 14100.
        Assert.DoesNotContain("MessageText", Play.Run("click Yes", "show"));
        Assert.Contains("MessageText", Play.Run("click Body_P_OUTFIT_JERSEY", "show"));
        Assert.DoesNotContain("MessageText", Play.Run("click No", "show"));
        Assert.Equal(14100, GameController.TotalCoins);
        Assert.False(Item.GetUnlocked(Item.HatTypes.P_HAT_TOPHAT) || Item.GetUnlocked(Item.BodyTypes.P_OUTFIT_JERSEY));

        // 14100 - 8000 leaves 6100, and that is the value stored under COINS, so the purchase is
        // saved at once.
        string bought = Play.Run("click Body_P_OUTFIT_JERSEY", "click Yes", "wait 1", "show");
        Assert.Contains("Body_P_OUTFIT_JERSEY: <color=#00FF06>Unlocked", bought);
        Assert.DoesNotContain("MessageText", bought);
        Assert.Equal(6100, StoredData.GetInt(StoredData.dataTypes.COINS));
        // A purchase also equips the item right away.
        Assert.Equal((int)Item.BodyTypes.P_OUTFIT_JERSEY, Item.activeBody);
        // A first purchase leads to the rating prompt, which records today as the last rated date.
        Assert.Equal(DateTime.Today, EasyMobileInit.LastRatedDate);
        Image preview = UnityEngine.Object.FindObjectsOfType<Image>().Single(i => i.name == "PreviewBody");
        Sprite jersey = UnityEngine.Object.FindObjectOfType<Item>().bodySprites[(int)Item.BodyTypes.P_OUTFIT_JERSEY];
        Assert.Same(jersey, preview.sprite);

        // Clicking the owned, equipped jersey takes it off: activeBody becomes NO_ITEM and the
        // preview sprite changes.
        Play.Run("click Body_P_OUTFIT_JERSEY");
        Assert.Equal(Item.NO_ITEM, Item.activeBody);
        Assert.NotSame(jersey, preview.sprite);
        try
        {
            // Rated already today: the second purchase asks nothing, so the chosen answer stays unused.
            StoreReview.NextAnswerForTest = StoreReview.UserAction.Rate;
            // The visor is bought with the 6100 left and equipped.
            Play.Run("click Hat_P_HAT_VISOR", "click Yes");
            Assert.Equal(StoreReview.UserAction.Rate, StoreReview.NextAnswerForTest);
        }
        finally
        {
            // Postpone is put back even when an assert fails, so no later test meets a leftover
            // answer in this static field.
            StoreReview.NextAnswerForTest = StoreReview.UserAction.Postpone;
        }
        Assert.Equal((int)Item.HatTypes.P_HAT_VISOR, Item.activeHead);

        // Clicking the owned jersey again equips it once more before going back and starting a
        // run.
        Play.Run("click Body_P_OUTFIT_JERSEY", "click Back", "wait 2", "click Play", "wait 1");
        SpriteRenderer[] penguin = GameObject.FindGameObjectWithTag("Player").GetComponentsInChildren<SpriteRenderer>();
        // The run's penguin wears what the shop equipped: the torso shows the jersey skin and the
        // hat renderer holds the shop's own visor sprite.
        Assert.Equal("Skin_Jersey_Torso", penguin.Single(r => r.name == "Torso").sprite.name);
        Assert.Same(UnityEngine.Object.FindObjectOfType<Item>().hatSprites[(int)Item.HatTypes.P_HAT_VISOR], penguin.Single(r => r.name == "Hat").sprite);
    }

    [Fact]
    public void AnUpgradeTileShowsItsLevelAndTheBoxSellsTheNextUpgrade()
    {
        Launch(World.NewSaveFolder());
        Play.Run("wait 15", "click DayOne");
        // With DayOne's 500 this is 1200: level 1 costs 1000, leaving 200, and level 2 costs 4000.
        GameController.AddCoins(700);
        string box = Play.Run("click Store", "wait 2", "click Upgrade_SHIELD", "show");
        Assert.Contains("Upgrade_SHIELD: 0/5", box);
        Assert.Contains(PowerUpUpgrader.GetMessage(PowerUpUpgrader.PowerUps.SHIELD), box);
        Assert.Contains("MessagePrice: Price: 1000G", box);

        // Reopening the same tile after a purchase shows level 1/5 and the next price, 4000.
        string next = Play.Run("click Yes", "click Upgrade_SHIELD", "show");
        Assert.Contains("Upgrade_SHIELD: 1/5", next);
        Assert.Contains(PowerUpUpgrader.GetMessage(PowerUpUpgrader.PowerUps.SHIELD), next);
        Assert.DoesNotContain("Add 4 seconds to the shield!", next);
        Assert.Contains("MessagePrice: Price: 4000G", next);
        Assert.Equal(1, StoredData.GetInt(StoredData.dataTypes.SHIELD_LVL));
        Assert.Equal(200, GameController.TotalCoins);

        // Yes with 200 against 4000 closes the box and changes nothing.
        string refused = Play.Run("click Yes", "show");
        Assert.Contains("Upgrade_SHIELD: 1/5", refused);
        Assert.DoesNotContain("MessageText", refused);
        Assert.Equal(200, GameController.TotalCoins);

        // 30000 plus the 200 covers the four remaining levels; at 5/5 a click on the tile opens no
        // box at all.
        GameController.AddCoins(30000);
        for (int i = 0; i < 4; i++) Play.Run("click Upgrade_SHIELD", "click Yes");
        string full = Play.Run("click Upgrade_SHIELD", "show");
        Assert.Contains("Upgrade_SHIELD: 5/5", full);
        Assert.DoesNotContain("MessageText", full);
    }

    [Fact]
    public void AGoldenEggCracksOverTapsAndOpensOnGold()
    {
        Launch(World.NewSaveFolder());
        string none = Play.Run("wait 15", "click DayOne", "click MyPenguin", "wait 2", "show");
        // With no eggs there is no tap prompt, and the click on Egg fails with output starting
        // with error.
        Assert.DoesNotContain("TapMe", none);
        Assert.StartsWith("error", Play.Run("click Egg"));

        // Two eggs make the egg show up; the prompt needs the 2 s wait to appear.
        GameController.AddEggs(2);
        Assert.Contains("TapMe: Tap me!", Play.Run("wait 2", "show"));
        // Three taps only crack the egg: eggs stay 2 and gold stays at the 500 from DayOne.
        Play.Run("click Egg", "click Egg", "click Egg");
        Assert.Equal(2, GameController.OwnedEggs);
        Assert.Equal(500, GameController.TotalCoins);

        // The seed is fixed before the fourth tap so the payout draw repeats; it falls within 5000
        // to 6999.
        UnityEngine.Random.InitState(1);
        string open = Play.Run("click Egg", "wait 0.1", "show");
        int gold = int.Parse(Regex.Match(open, @"EggGold: \+ (\d+)").Groups[1].Value);
        Assert.InRange(gold, 5000, 6999);
        Assert.Equal(500 + gold, GameController.TotalCoins);
        Assert.Equal(1, GameController.OwnedEggs);
        // Just after opening, the shown total is still counting up, strictly between 500 and 500 +
        // gold; after 3 s it shows the full sum.
        Assert.InRange(int.Parse(Regex.Match(open, @"TotalGold: (\d+)").Groups[1].Value), 501, 499 + gold);
        Assert.Contains("TotalGold: " + (500 + gold), Play.Run("wait 3", "show"));
    }

    [Fact]
    public void TheDailyRewardPaysTodaysTileOnceAndKeepsTheDay()
    {
        string save = World.NewSaveFolder();
        Launch(save);
        string box = Play.Run("wait 15", "show");
        // The first box offers day one at 500 gold; a white tile marks today and the next tile is
        // tinted.
        Assert.Contains("DayOne: 500 gold", box);
        Image[] tiles = new[] { "DayOne", "DayTwo", "DayThree" }
            .Select(n => UnityEngine.Object.FindObjectsOfType<Image>().Single(i => i.name == n)).ToArray();
        Assert.Equal(Color.white, tiles[0].color);
        Assert.NotEqual(Color.white, tiles[1].color);

        // Clicking a tile for a later day pays nothing and leaves the box open.
        Assert.Contains("DayTwo: 1000 gold", Play.Run("click DayTwo", "show"));
        Assert.Equal(0, GameController.TotalCoins);
        // Today's tile pays 500 and closes the box.
        Assert.DoesNotContain("DayOne", Play.Run("click DayOne", "show"));
        Assert.Equal(500, GameController.TotalCoins);
        Play.Run("quit");
        // After the quit the saved day has moved on to TWO.
        Assert.Equal((int)DailyRewards.DAY.TWO, StoredData.GetInt(StoredData.dataTypes.CURRENT_DAY));

        Launch(save);
        // A relaunch on the same day shows no reward box.
        Assert.DoesNotContain("DayOne", Play.Run("wait 15", "show"));
        Play.Run("quit");

        // The next two days come: the saved day is three.
        StoredData.SaveData(StoredData.dataTypes.LAST_PLAY, DateTime.Today.AddDays(-1));
        // With yesterday as last play and day THREE saved, the next launch offers day three.
        StoredData.SaveData(StoredData.dataTypes.CURRENT_DAY, (int)DailyRewards.DAY.THREE);
        Launch(save);
        Play.Run("wait 15");
        Assert.Equal(Color.white, UnityEngine.Object.FindObjectsOfType<Image>().Single(i => i.name == "DayThree").color);
        // After the day three click the ad info reads COMPLETED, and the reward is one egg with
        // gold still at 500.
        EasyMobileInit.GetCurrentAdInfo();
        Assert.DoesNotContain("DayThree", Play.Run("click DayThree", "show"));
        Assert.Equal(EasyMobileInit.CURRENT_INFO.COMPLETED, EasyMobileInit.GetCurrentAdInfo());
        Assert.Equal(1, GameController.OwnedEggs);
        Assert.Equal(500, GameController.TotalCoins);
    }

    [Fact]
    public void ARunFillsAChallengeThatPaysWhenFullAndBringsTheNext()
    {
        Launch(World.NewSaveFolder());
        // Slot one starts on a land distance goal of 1500; clicking it unfinished pays nothing and
        // shows no prize.
        string menu = Play.Run("wait 15", "click DayOne", "click ChallengeOne", "show");
        Assert.Contains("ChallengeOneTitle: Run a distance of 1500", menu);
        Assert.Contains("ChallengeOneProgress: 0 / 1500", menu);
        Assert.DoesNotContain("ChallengeOnePrize", menu);
        Assert.Equal(500, GameController.TotalCoins);

        // On a fresh save the run opens with the tutorial prompt, so it is confirmed before
        // running 4 more seconds.
        Play.Run("click Play", "wait 8", "click TutorialOK", "wait 4");
        // Distance run so far already counts toward the challenge, and the menu shows that count
        // after pause and Home.
        int ran = ChallengeController.GetMyInfo(ChallengeController.BoxIDS.ONE).currentAmount;
        Assert.True(ran > 0);
        Assert.Contains("ChallengeOneProgress: " + ran + " / 1500", Play.Run("click Pause", "wait 1", "click Home", "wait 5", "show"));

        // Adding 1500 land distance fills the goal; Settings then Back brings the menu up again
        // with the new count.
        StatContoller.IncreaseStats(StatContoller.STAT_LIST.LAND_DISTANCE, 1500);
        string full = Play.Run("click Settings", "wait 2", "click Back", "wait 2", "show");
        // The count shown stops at the goal, 1500, even though run distance plus 1500 is more.
        Assert.Contains("ChallengeOneProgress: 1500 / 1500", full);
        Assert.Contains("ChallengeOnePrize: Tap me!", full);

        int coins = GameController.TotalCoins;
        string paid = Play.Run("click ChallengeOne", "show");
        // Collecting pays 250 once and replaces the goal with swim 2500, starting at 0.
        Assert.Contains("ChallengeOnePrize: +250 coins!", paid);
        Assert.Contains("ChallengeOneTitle: Swim a distance of 2500", paid);
        Assert.Contains("ChallengeOneProgress: 0 / 2500", paid);
        Assert.Equal(coins + 250, GameController.TotalCoins);

        // Slot two goes round the whole rotation and passes over the goal slot one holds.
        for (int i = 0; i < 16; i++)
        {
            // Each pass fills every goal except swim distance, then clicks slot two to collect and
            // move on; slot two must never take up the swim goal slot one holds.
            foreach (var goal in Enum.GetValues<ChallengeController.ChallengeListID>())
                if (goal != ChallengeController.ChallengeListID.DISTANCE_SWIM) ChallengeController.IncreaseWithID(goal, 100000);
            Assert.DoesNotContain("ChallengeTwoTitle: Swim", Play.Run("click ChallengeTwo", "show"));
        }
    }

    [Fact]
    public void TheStatsPageListsEachSavedLifetimeStat()
    {
        string save = World.NewSaveFolder();
        Launch(save);
        Play.Run("wait 15", "click DayOne");
        // Each stat from 0 up to SIZE gets 100 plus its index, so each row's number shows which
        // stat it came from; quit writes them and the relaunch reads them back.
        for (var stat = (StatContoller.STAT_LIST)0; stat < StatContoller.STAT_LIST.SIZE; stat++) StatContoller.SetStat(stat, 100 + (int)stat);
        Play.Run("quit");

        Launch(save);
        string page = Play.Run("wait 15", "click Settings", "wait 2", "show");
        string[] titles =
        {
            "Total Land Distance", "Total Swim Distance", "Green Fish Eaten", "Red Fish Eaten", "Blue Fish Eaten", "Pink Fish Eaten",
            "Big Fish Eaten", "Powerups Used", "Lifetime coins", "Orcas Destroyed", "Small Obstacles", "Big Obstacles", "Longest Game",
            "Jellyfish Destroyed", "Rainbow Jellyfish Found", "Missiles Used", "Lifetime eggs"
        };
        // Titles are in STAT_LIST order, so row i must read 100 + i with this exact markup and a
        // line break after it.
        for (int i = 0; i < titles.Length; i++) Assert.Contains(titles[i] + ":</u> <color=#FFFFFF>" + (100 + i) + "\n", page);
    }

    [Fact]
    public void SettingsSwitchMusicRememberedRestoreLeaderboardAndReplayTheTutorial()
    {
        string save = World.NewSaveFolder();
        Launch(save);
        Play.Run("wait 15", "click DayOne", "click Settings", "wait 2");
        Button music = UnityEngine.Object.FindObjectsOfType<Button>().Single(b => b.name == "Music");
        Assert.Equal("MusicOn", music.image.sprite.name);
        // Turning music off swaps the button sprite and sets the listener volume to 0.
        Play.Run("click Music");
        Assert.Equal("MusicOff", music.image.sprite.name);
        Assert.Equal(0f, AudioListener.volume);

        // With nothing bought, Restore shows a failure message; after Close, Leaderboard prints an
        // EasyMobile leaderboard line to the console.
        Assert.Contains("MessageText: Could not restore any purchases.", Play.Run("click Restore", "show"));
        Assert.Contains("[EasyMobile] Leaderboard", Printed("click Close", "click Leaderboard"));
        Play.Run("quit");

        // Tutorial step 3 is saved before the relaunch, and music must come back off from the
        // save.
        StoredData.SaveData(StoredData.dataTypes.TUTORIAL_SEQUENCE, 3);
        Launch(save);
        Play.Run("wait 15", "click Settings", "wait 2");
        music = UnityEngine.Object.FindObjectsOfType<Button>().Single(b => b.name == "Music");
        Assert.Equal("MusicOff", music.image.sprite.name);
        Assert.False(AudioController.musicOn);
        Play.Run("click Music");
        Assert.Equal("MusicOn", music.image.sprite.name);
        Assert.Equal(1f, AudioListener.volume);

        // The Tutorial button starts a run on the tutorial's first message and sets the saved step
        // back to 0.
        string run = Play.Run("click Tutorial", "wait 8", "show");
        Assert.Contains("[GameUI]", run);
        Assert.Contains("TutorialMessage: Tap to jump over the obstacle!", run);
        Assert.Equal(0, StoredData.GetInt(StoredData.dataTypes.TUTORIAL_SEQUENCE));
    }

    [Fact]
    public void StorePacksGoToBillingAndOnlyAPaidOneIsGranted()
    {
        Launch(World.NewSaveFolder());
        Play.Run("wait 15", "click DayOne", "click Store", "wait 2");
        // An unpaid pack fails at billing and grants nothing: gold stays 500, no eggs, no outfits.
        Assert.Contains("MessageText: Could not complete the purchase.", Play.Run("click Pack_CHEST_TEARFOUR", "show"));
        Assert.DoesNotContain("MessageText", Play.Run("click Close", "show"));
        Assert.Equal(500, GameController.TotalCoins);
        Assert.Equal(0, GameController.OwnedEggs);
        Assert.Equal(0, Owned());

        try
        {
            // Marks both products as paid for this test; finally marks them unpaid again so later
            // tests see them unpaid.
            InAppPurchasing.SetPaidForTest("Chest_TearFour", true);
            InAppPurchasing.SetPaidForTest("AdFree_Version", true);
            // The chest adds 40000 gold (40500 - 500), 20 eggs and 2 outfits.
            Assert.Contains("You've received", Play.Run("click Pack_CHEST_TEARFOUR", "show"));
            Assert.Equal(40500, GameController.TotalCoins);
            Assert.Equal(20, GameController.OwnedEggs);
            Assert.Equal(2, Owned());
            // A second received message follows the first after Close; closing it leaves no box.
            Assert.Contains("You've received", Play.Run("click Close", "show"));
            Assert.DoesNotContain("MessageText", Play.Run("click Close", "show"));

            // The ad-free pack sets the flag both in memory and in the save.
            Assert.Contains("Ads have been removed!", Play.Run("click Pack_ADFREE_VERSION", "show"));
            Assert.True(GameController.AdFree);
            Assert.True(StoredData.GetBool(StoredData.dataTypes.AD_FREE));
        }
        finally
        {
            InAppPurchasing.SetPaidForTest("Chest_TearFour", false);
            InAppPurchasing.SetPaidForTest("AdFree_Version", false);
        }
    }

    [Fact]
    public void ShareCapturesTheAreaBetweenItsMarksAndSharesIt()
    {
        string save = World.NewSaveFolder();
        Launch(save);
        Play.Run("wait 15", "click DayOne", "click MyPenguin", "wait 2");
        // Share writes a PNG named PolarRun_MyPenguin.png into the save folder and prints a share
        // line with that path and text.
        string shared = Printed("click Share", "wait 0.1");
        string png = Path.Combine(save, "PolarRun_MyPenguin.png");
        Assert.Contains("Share image " + png + ": Play Polar Run with me!", shared);
        byte[] file = File.ReadAllBytes(png);
        var share = UnityEngine.Object.FindObjectOfType<ShareFunction>();
        // In a PNG, bytes 16–19 and 20–23 hold the image width and height, big-endian. Width must
        // equal the x gap between the InitialX and Width marks, and height the y drop from
        // InitialX down to Height.
        Assert.Equal(share.Width.position.x - share.InitialX.position.x, (file[16] << 24) | (file[17] << 16) | (file[18] << 8) | file[19]);
        Assert.Equal(share.InitialX.position.y - share.Height.position.y, (file[20] << 24) | (file[21] << 16) | (file[22] << 8) | file[23]);
    }

    [Fact]
    public void ProgressSurvivesAQuitAndAQuitMidRunBanksTheRun()
    {
        string save = World.NewSaveFolder();
        Launch(save);
        Play.Run("wait 15", "click DayOne");
        GameController.AddCoins(7500);
        GameController.AddEggs(2);
        Play.Run("click MyPenguin", "wait 2", "click Cape_P_CAPE_RED", "click Yes", "click Back", "wait 2",
            "click Store", "wait 2", "click Upgrade_WINGS", "click Yes", "click Back", "wait 2",
            "click Settings", "wait 2", "click Music", "click Back", "wait 2",
            "click Play", "wait 8", "click TutorialOK", "wait 4");
        // Coins picked up in the run sit in LevelControl apart from the total; the expected total
        // after relaunch adds them, so quitting mid-run must bank them.
        LevelControl.AddCoins(30);
        int gold = GameController.TotalCoins + LevelControl.GetCoins(), distance = LevelControl.GetDistance();
        int land = StatContoller.GetStat(StatContoller.STAT_LIST.LAND_DISTANCE);
        int challenge = ChallengeController.GetMyInfo(ChallengeController.BoxIDS.ONE).currentAmount;
        Assert.True(distance > 0 && land > 0 && challenge > 0);
        Play.Run("quit");

        // A new process: nothing in memory.
        GameController.TotalCoins = GameController.OwnedEggs = -1;
        // Wrong values are set in memory so the asserts below pass only if the relaunch reloads
        // them from the save.
        Item.activeCape = Item.NO_ITEM;
        AudioController.musicOn = true;
        DailyRewards.currentDay = DailyRewards.DAY.ONE;
        Launch(save);
        string menu = Play.Run("wait 15", "show");
        // Today's reward was taken before the quit, so no box shows and the current day is TWO.
        Assert.DoesNotContain("DayOne", menu);
        Assert.Contains("TotalGold: " + gold, menu);
        Assert.Contains("ChallengeOneProgress: " + challenge + " / 1500", menu);
        Assert.Equal(2, GameController.OwnedEggs);
        Assert.True(Item.GetUnlocked(Item.CapeTypes.P_CAPE_RED));
        Assert.Equal((int)Item.CapeTypes.P_CAPE_RED, Item.activeCape);
        Assert.Equal(1, PowerUpUpgrader.GetLevel(PowerUpUpgrader.PowerUps.WINGS));
        Assert.Equal(land, StatContoller.GetStat(StatContoller.STAT_LIST.LAND_DISTANCE));
        // The run's distance is kept as the longest distance.
        Assert.Equal(distance, StatContoller.GetMaxDistance());
        Assert.False(AudioController.musicOn);
        Assert.Equal(1, StoredData.GetInt(StoredData.dataTypes.TUTORIAL_SEQUENCE));
        Assert.Equal(DailyRewards.DAY.TWO, DailyRewards.currentDay);
        // Music is switched back on, which the settings test shows sets the listener volume back
        // to 1.
        Play.Run("click Settings", "wait 2", "click Music");
    }

    // What the stand-ins print to the console while the commands run.
    static string Printed(params string[] commands)
    {
        // Keeps the current console writer so it can be put back.
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            Play.Run(commands);
        }
        finally
        {
            // Restored in finally, so output goes back to the console even when a command throws.
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    // Starts the host on a fixed seed.
    static void Launch(string save)
    {
        // Reseeds after Start, so random draws made while a test's commands run repeat on each
        // run.
        GameHost.Start(save);
        UnityEngine.Random.InitState(1);
    }

    // Outfits owned in every slot.
    static int Owned()
    {
        // Counts unlocked items over each index from 0 to SIZE - 1 in all four slots.
        return Enumerable.Range(0, (int)Item.HatTypes.SIZE).Count(i => Item.GetUnlocked((Item.HatTypes)i))
            + Enumerable.Range(0, (int)Item.BodyTypes.SIZE).Count(i => Item.GetUnlocked((Item.BodyTypes)i))
            + Enumerable.Range(0, (int)Item.FeetTypes.SIZE).Count(i => Item.GetUnlocked((Item.FeetTypes)i))
            + Enumerable.Range(0, (int)Item.CapeTypes.SIZE).Count(i => Item.GetUnlocked((Item.CapeTypes)i));
    }
}
