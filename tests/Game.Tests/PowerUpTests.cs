/*
 * Plays runs from the host and forces power-up pickups into the penguin's path to check how
 * power-ups start, replace one another, end, get spent on a trip, and what bought levels add.
 * StartRun puts a fresh save past the tutorial, may buy shop tiles, and starts a run with seed 6.
 * PickUp clones the level's own pickup prefab ahead of the penguin and steps frames until the
 * penguin holds it; RockAhead then sets a tripping rock in front. Results are read from static
 * state on MainScene, LevelControl and PowerUpSpawner.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using PType = PowerUpInformation.PType;

// Power-ups in a run from the host: a pickup starts its sequence, one at a time, a trip uses it up, bought levels change it.
public class PowerUpTests
{
    /// <summary>
    /// Looked up on each use, so it follows whatever penguin the current run has.
    /// </summary>
    static PenguinActions Penguin => MainScene.penguin.GetComponent<PenguinActions>();

    // A returning player (tutorial done) buys the given shop tiles with the gold they have, then starts a run.
    static void StartRun(params string[] upgrades)
    {
        GameHost.Start(World.NewSaveFolder());
        // Saved before the loading wait, so the run starts with no tutorial.
        StoredData.SaveData(StoredData.dataTypes.TUTORIAL_SEQUENCE, 3);
        UnityEngine.Random.InitState(6);
        Play.Run("wait 15", "click DayOne");
        if (upgrades.Length > 0)
        {
            // 100000 gold covers every tile asked for; each tile gets a second to open its box
            // before Yes.
            GameController.TotalCoins = 100000;
            Play.Run("click Store", "wait 2");
            foreach (string tile in upgrades) Play.Run("click " + tile, "wait 1", "click Yes", "wait 1");
            Play.Run("click Back", "wait 2");
        }
        Play.Run("click Play", "wait 4");
    }

    // The level's own pickup of that type, at the height of the first land spawner, x units ahead of
    // the penguin; waits until the penguin has it.
    static GameObject PickUp(PType type, float x)
    {
        var spawner = MainScene.level.GetComponentInChildren<PowerUpSpawner>();
        GameObject prefab = MainScene.level.GetComponentInChildren<PowerUpInformation>().GetPickup((int)type);
        // At the first land spawner's height the pickup sits in the penguin's path.
        Vector3 at = new Vector3(MainScene.penguin.transform.position.x + x, spawner.GetLandSpawners()[0].y);
        GameObject pickup = UnityEngine.Object.Instantiate(prefab, at, prefab.transform.rotation);
        // Steps up to 300 frames of 1/60 s (5 s) until the penguin holds this pickup; the assert
        // fails if it never does.
        for (int i = 0; i < 300 && Penguin.GetPowerupUse() != pickup; i++) GameHost.Wait(1f / 60);
        Assert.Equal(pickup, Penguin.GetPowerupUse());
        return pickup;
    }

    // A small rock (it trips) set as ObstacleSpawner sets it on the ice block just ahead of the penguin, once
    // the 2 s of safety a pickup gives are over.
    static GameObject RockAhead()
    {
        // Waits out the 2 s of safety plus 0.05 s.
        Play.Run("wait 2.05");
        GameObject rock = MainScene.level.GetComponentInChildren<ObstacleInformation>().Obstacles.First(o => o.name == "SmallRock");
        float x = MainScene.penguin.transform.position.x + 1.5f;
        // Takes the first floor block whose center lies within 1.1 units of the point 1.5 ahead;
        // First throws if none does.
        FloorSettings floor = UnityEngine.Object.FindObjectsOfType<FloorSettings>().First(f => Mathf.Abs(f.transform.position.x - x) < 1.1f);
        Bounds block = floor.GetActiveSprite().bounds;
        // Parented to the block at its center x and a third of its height, so it moves with the
        // floor; 0.4 s lets the penguin reach it.
        rock = UnityEngine.Object.Instantiate(rock, floor.transform.position + new Vector3(block.center.x, block.size.y / 3), Quaternion.identity, floor.transform);
        Play.Run("wait 0.4");
        return rock;
    }

    /// <summary>
    /// Reads the number after the doubled Distance label.
    /// </summary>
    static int Distance(string screen) => int.Parse(Regex.Match(screen, @"Distance: Distance: (\d+)").Groups[1].Value);

    [Fact]
    public void AJetpackStopsTheLevelTakesOffFliesUnderTheFingerAndEnds()
    {
        StartRun();
        var spawner = MainScene.level.GetComponentInChildren<PowerUpSpawner>();
        // The offset puts the jetpack at the first land spawner's own x.
        GameObject jetpack = PickUp(PType.JET_PACK, spawner.GetLandSpawners()[0].x - MainScene.penguin.transform.position.x);
        float ground = MainScene.penguin.transform.position.y;
        // While the jetpack takes off the level halts: speed 0 and distance unchanged over half a
        // second.
        Assert.Equal(0, LevelControl.gameSpeed);
        Assert.Equal(Distance(Play.Run("show")), Distance(Play.Run("wait 0.5", "show")));

        Play.Run("wait 2");
        Assert.True(MainScene.penguin.transform.position.y > ground + 1);
        // Two seconds on, the penguin is more than 1 unit above the ground and the level runs over
        // 1.4 times its normal speed.
        Assert.True(LevelControl.gameSpeed > 1.4f * UnityEngine.Object.FindObjectOfType<LevelControl>().GetCurrentSpeed());
        // Holding a pointer near the top center for 1.5 s lifts the penguin above y 8.
        Play.Run("pointer 0.5 0.95", "down 0", "wait 1.5", "up 0");
        Assert.True(MainScene.penguin.transform.position.y > 8);

        // After 14 s the jetpack has ended: its object is destroyed, nothing is in use, the
        // spawner flag is cleared and the penguin is alive in the run.
        Play.Run("wait 14");
        Assert.True(jetpack == null);
        Assert.Null(Penguin.GetPowerupUse());
        Assert.False(PowerUpSpawner.PowerUpInUse);
        Assert.NotEqual(PenguinState.State.DEAD, Penguin.GetState());
        Assert.Contains("[GameUI]", Play.Run("show"));
    }

    [Fact]
    public void ASecondPickupEndsTheRunningOne()
    {
        StartRun();
        GameObject snowmobile = PickUp(PType.SNOW_MOBILE, 3);
        Play.Run("wait 0.5");
        // The snowmobile runs the level over 1.2 times normal speed.
        Assert.True(LevelControl.gameSpeed > 1.2f * UnityEngine.Object.FindObjectOfType<LevelControl>().GetCurrentSpeed());

        GameObject wings = PickUp(PType.WINGS, 3);
        Assert.True(snowmobile == null);
        Assert.Equal(wings, Penguin.GetPowerupUse());
        // The wings take over: the snowmobile is destroyed and speed is back to normal, compared
        // to one decimal place.
        Assert.Equal(UnityEngine.Object.FindObjectOfType<LevelControl>().GetCurrentSpeed(), LevelControl.gameSpeed, 1);
        Assert.True(PowerUpSpawner.PowerUpInUse);
    }

    [Fact]
    public void LeavingARunWhileAPowerUpRunsLetsTheNextRunSpawnPickups()
    {
        StartRun();
        PickUp(PType.SHIELD, 3);
        // The run is left through Pause and Home while the shield is running.
        Assert.Contains("[MenuUI]", Play.Run("click Pause", "wait 1", "click Home", "wait 8", "show"));

        Play.Run("click Play", "wait 4");
        Assert.False(PowerUpSpawner.PowerUpInUse);
    }

    [Fact]
    public void ATripUsesThePowerUpUpInsteadOfTrippingThePenguin()
    {
        StartRun();
        GameObject wings = PickUp(PType.WINGS, 3);
        GameObject rock = RockAhead();

        // With no upgrades the trip spends the wings: rock and wings are destroyed, the penguin
        // does not trip and speed stays above 5.
        Assert.True(rock == null);
        Assert.True(wings == null);
        Assert.Null(Penguin.GetPowerupUse());
        Assert.False(Penguin.GetTripped());
        Assert.True(LevelControl.gameSpeed > 5);
    }

    [Fact]
    public void BoughtWingLevelsKeepTheWingsThroughATrip()
    {
        // Three bought wing levels keep the wings in use through the same trip.
        StartRun("Upgrade_WINGS", "Upgrade_WINGS", "Upgrade_WINGS");
        Assert.Equal(3, PowerUpUpgrader.GetLevel(PowerUpUpgrader.PowerUps.WINGS));
        GameObject wings = PickUp(PType.WINGS, 3);
        GameObject rock = RockAhead();

        Assert.True(rock == null);
        Assert.Equal(wings, Penguin.GetPowerupUse());
        Assert.False(Penguin.GetTripped());
    }

    // Snowmobile level 2 carries a cannon of 3 shots, fired through the crosshair; then the crosshair stays off.
    [Fact]
    public void ASnowmobilesCannonFiresItsBoughtShotsThenNoMore()
    {
        StartRun("Upgrade_SNOW_MOBILE", "Upgrade_SNOW_MOBILE");
        GameObject snowmobile = PickUp(PType.SNOW_MOBILE, 3);
        var crosshair = UnityEngine.Object.FindObjectOfType<CrosshairController>();
        for (int shot = 0; shot < 3; shot++)
        {
            // Empty output means the click went through; a missile must appear, and up to 600
            // frames (10 s) are stepped until it is gone before the next shot.
            Assert.Equal("", Play.Run("pointer 0.9 0.1", "click Crosshair", "wait 0.1"));
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<MissileController>());
            for (int i = 0; i < 600 && UnityEngine.Object.FindObjectOfType<MissileController>() != null; i++) GameHost.Wait(1f / 60);
            Play.Run("wait 0.1");
        }
        // After the third shot the snowmobile is still in use, but the crosshair is inactive, a
        // further click fails and no missile appears.
        Assert.Equal(snowmobile, Penguin.GetPowerupUse());
        Assert.False(crosshair.CheckActive());
        Assert.StartsWith("error", Play.Run("click Crosshair", "wait 0.1"));
        Assert.Null(UnityEngine.Object.FindObjectOfType<MissileController>());
    }
}
