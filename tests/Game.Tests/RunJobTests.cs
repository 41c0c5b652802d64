/*
 * Drives whole runs of the game through GameHost and scripted Play.Run commands ("wait", "click",
 * "pointer", "down", "up", "show"), then checks the penguin, the level and the screen text. Each
 * test calls Launch first, because it starts the host on a fresh save. It then usually calls
 * Quiet, clicks Play and uses the helpers to put the level's own prefabs a set distance ahead of
 * the penguin. The helpers wait in bounded polling loops, and the test asserts afterwards, so a
 * missing event shows up as a failed assert instead of an endless wait. State is shared through
 * static members (MainScene, LevelControl, GameController, StatContoller,
 * CoinSettings.coinMagnetOn), so a test that changes a static flag resets it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// A run from the host: playing, moving, hazards, pickups, death and after, pause and the tutorial.
public class RunJobTests
{
    /// <summary>
    /// Looked up again on every access through MainScene.penguin, so it still points at the live
    /// penguin after GameHost.Start restarts the game.
    /// </summary>
    static PenguinActions Penguin => MainScene.penguin.GetComponent<PenguinActions>();
    static PenguinState.State State => Penguin.GetState();
    /// <summary>
    /// World height of the penguin; SwimOut waits for this to reach 0 while rising.
    /// </summary>
    static float Y => MainScene.penguin.transform.position.y;

    // A new app on a new save, past the launch and today's daily gold (500); a returning player has
    // the tutorial done. Returns the save folder.
    static string Launch(int seed, bool tutorialDone = true)
    {
        string save = World.NewSaveFolder();
        GameHost.Start(save);
        // 3 is the value TUTORIAL_SEQUENCE reaches after the tutorial's three steps (see the
        // tutorial test), so no step stops the run.
        if (tutorialDone) StoredData.SaveData(StoredData.dataTypes.TUTORIAL_SEQUENCE, 3);
        Play.Run("wait 15", "click DayOne");
        // Seeded after the launch and menu waits, so random draws from this point on repeat for a
        // given seed.
        UnityEngine.Random.InitState(seed);
        return save;
    }

    // The level without its random hazards: no obstacle is laid on new ice and no water enemy comes,
    // so that only what a test puts in front of the penguin meets it.
    static void Quiet()
    {
        // Must run after Launch, and again after any GameHost.Start, because it changes components
        // of the level that is live at that moment.
        MainScene.level.GetComponentInChildren<ObstacleSpawner>().ProbabilityToSpawnObstacle = 0;
        // float.MaxValue is a distance the spawner never covers during a test.
        MainScene.level.GetComponentInChildren<WaterObstacleSpawner>().distanceToWait = float.MaxValue;
    }

    // Once the next ice is near, swims up with the finger held high until a jump out of the water
    // lands on it.
    static void SwimOut()
    {
        IceNear();
        Play.Run("pointer 0.5 0.95");
        // Up to ten tries; an attempt that falls back into the water starts the next try.
        for (int i = 0; i < 10 && State != PenguinState.State.GROUND; i++)
        {
            // The pointer is at 95% of the viewport height, so holding pulls the penguin upward;
            // the hold lasts until Y reaches 0, or at most 60 × 0.05 = 3 s.
            Play.Run("down 0");
            for (int j = 0; j < 60 && Y < 0; j++) Play.Run("wait 0.05");
            Play.Run("up 0");
            // After release, waits up to 3 s for either landing (GROUND) or falling back (WATER).
            for (int j = 0; j < 60 && State != PenguinState.State.GROUND && State != PenguinState.State.WATER; j++) Play.Run("wait 0.05");
        }
        Assert.Equal(PenguinState.State.GROUND, State);
    }

    // Waits for the next ice to come within reach of a jump out of the water.
    static void IceNear()
    {
        float x = MainScene.penguin.transform.position.x;
        bool near = false;
        // Polls up to 200 × 0.05 = 10 s. It returns without failing if no ice comes; the caller's
        // own asserts catch that.
        for (int i = 0; i < 200 && !near; i++)
        {
            // Near means any block whose x lies strictly between the penguin's x and 16 units past
            // it.
            near = UnityEngine.Object.FindObjectsOfType<FloorSettings>().Any(f => f.transform.position.x > x && f.transform.position.x < x + 16);
            if (!near) Play.Run("wait 0.05");
        }
    }

    static void Until(PenguinState.State state)
    {
        // At most 200 × 0.05 = 10 s of game time, then the assert stops the test at the step that
        // never came.
        for (int i = 0; i < 200 && State != state; i++) Play.Run("wait 0.05");
        Assert.Equal(state, State);
    }

    // The level's own obstacle, set on the ice block about `ahead` units in front of the penguin the
    // way ObstacleSpawner places it (a third of the block's height up, parented to the block).
    static GameObject Ahead(string name, float ahead)
    {
        // First throws InvalidOperationException when no obstacle prefab has that name.
        GameObject prefab = MainScene.level.GetComponentInChildren<ObstacleInformation>().Obstacles.First(o => o.name == name);
        float x = MainScene.penguin.transform.position.x + ahead;
        // Picks the leftmost block that starts less than 2 units behind the target. Example:
        // penguin at 0 with ahead 4 gives x = 4; with blocks at 1, 3 and 7, the block at 3 is
        // chosen because 3 > 2.
        FloorSettings floor = UnityEngine.Object.FindObjectsOfType<FloorSettings>()
            .Where(f => f.transform.position.x > x - 2).OrderBy(f => f.transform.position.x).First();
        Sprite sprite = floor.GetActiveSprite();
        // The offset is taken from the block's active sprite bounds, so blocks of any sprite size
        // get the obstacle over their middle.
        Vector3 at = floor.transform.position + new Vector3(sprite.bounds.center.x, sprite.bounds.size.y / 3);
        // Parenting to the block makes the obstacle scroll with it; the instance is returned so
        // the test can follow it.
        return UnityEngine.Object.Instantiate(prefab, at, Quaternion.identity, floor.transform);
    }

    // One of the level's pickups or water enemies, as its spawner would make it, `ahead` units in
    // front of the penguin at height y.
    static GameObject Spawn(GameObject prefab, float ahead, float y)
    {
        float x = MainScene.penguin.transform.position.x + ahead;
        // Not parented, so the object moves only as its own components move it; the prefab's
        // rotation is kept.
        return UnityEngine.Object.Instantiate(prefab, new Vector3(x, y), prefab.transform.rotation);
    }

    // The level's broken ice in place of `count` ice blocks from about `ahead` units in front of the
    // penguin, each aligned to the block on its left the way LevelCreator lays them.
    static List<BreakableSequence> BrokenIce(float ahead, int count)
    {
        GameObject prefab = MainScene.level.GetComponentInChildren<FloorInformation>().Floors
            .First(f => f.GetComponent<FloorSettings>().type == FloorInformation.FType.BROKEN_FLOOR);
        // Sorted by x, so floors[i - 1] and floors[i + 1] are the blocks to the left and right of
        // floors[i].
        List<FloorSettings> floors = UnityEngine.Object.FindObjectsOfType<FloorSettings>().OrderBy(f => f.transform.position.x).ToList();
        // Needs a block on each side of the range; if no block lies past the point, FindIndex
        // gives -1 and indexing throws.
        int first = floors.FindIndex(f => f.transform.position.x > MainScene.penguin.transform.position.x + ahead);
        var made = new List<BreakableSequence>();
        for (int i = first; i < first + count; i++)
        {
            Transform old = floors[i].transform;
            // The spacing to the right-hand neighbour is measured before the old block is
            // replaced, and is used for both alignments.
            float width = floors[i + 1].transform.position.x - old.position.x;
            GameObject block = UnityEngine.Object.Instantiate(prefab, old.position, Quaternion.identity, old.parent);
            // Copies the old block's velocity so the new block moves with the level from its first
            // frame.
            block.GetComponent<Rigidbody2D>().velocity = old.GetComponent<Rigidbody2D>().velocity;
            // From the second block on, floors[i - 1] is already the previous new block, so the
            // broken blocks chain onto one another.
            block.GetComponent<FloorSettings>().SetAlignment(floors[i - 1].gameObject, width);
            // The right-hand neighbour is re-aligned to the new block so no gap opens behind it.
            floors[i + 1].SetAlignment(block, width);
            // Writing the new block back into the list is what makes the next iteration align to
            // it.
            floors[i] = block.GetComponent<FloorSettings>();
            // DestroyImmediate removes the old block now, unlike Destroy, which waits for the end
            // of the frame.
            UnityEngine.Object.DestroyImmediate(old.gameObject);
            // The BreakableSequence is what the tests read to see whether a block broke.
            made.Add(block.GetComponentInChildren<BreakableSequence>());
        }
        return made;
    }

    // Plays `seconds` frame by frame and returns the penguin's highest point.
    static float Peak(float seconds)
    {
        // Starts from the current height, so the result is never below where the penguin began.
        float peak = Y;
        // One step per 1/60 s: 0.1 s gives 6 frames, 0.6 s gives 36.
        for (int i = 0; i < seconds * 60; i++)
        {
            GameHost.Wait(1f / 60);
            peak = Math.Max(peak, Y);
        }
        return peak;
    }

    /// <summary>
    /// Reads the first capture group as an int; when the pattern does not match, the group value is
    /// empty and int.Parse throws FormatException.
    /// </summary>
    static int Number(string screen, string pattern) => int.Parse(Regex.Match(screen, pattern).Groups[1].Value);
    /// <summary>
    /// Matches the doubled prefix as it appears in the "show" text; for example "Distance:
    /// Distance: 245" gives 245.
    /// </summary>
    static int Distance(string screen) => Number(screen, @"Distance: Distance: (\d+)");

    [Fact]
    public void PlayWalksThePenguinInTheBearComesAndGoesAndTheLevelScrollsIn()
    {
        Launch(1);
        var music = MainScene.managers.GetComponent<AudioSource>();
        Transform bear = MainScene.bear.transform;
        float bearOut = bear.position.x, bearIn = bearOut;
        Assert.Equal("MenuMusic", music.clip.name);

        Play.Run("click Play");
        // 90 steps of 0.1 s give 9 s, while the furthest x the bear reaches is kept.
        for (int i = 0; i < 9 * 10; i++)
        {
            Play.Run("wait 0.1");
            bearIn = Math.Max(bearIn, bear.position.x);
        }
        Assert.Contains("[GameUI]", Play.Run("show"));
        float quarter = Camera.main.ViewportToWorldPoint(new Vector3(0.25f, 0)).x;
        // The penguin settles at a quarter of the viewport width, checked to 2 decimal places.
        Assert.Equal(quarter, MainScene.penguin.transform.position.x, 2);
        Assert.True(bearIn > bearOut + 4);
        Assert.Equal(bearOut, bear.position.x, 1);
        Assert.Equal("GameMusic", music.clip.name);
        Assert.True(music.isPlaying);

        // Kept out of harm from here on, so that the level can be watched for a while.
        string[] parts = { "IceBlock(Clone)", "BrokenIce(Clone)", "CaveEntrance(Clone)", "CaveWall(Clone)", "SandFloor(Clone)",
            "SandArtifact(Clone)", "Icicle(Clone)", "Coin(Clone)", "Sky1(Clone)", "Snowdrifts1(Clone)", "music:CaveMusic", "music:GameMusic" };
        string[] wrecks = { "Shipwreck(Clone)", "Anchor(Clone)", "SunkenChestRuin(Clone)" };
        var seen = new HashSet<string>();
        var control = MainScene.level.GetComponent<LevelControl>();
        float speed = control.GetCurrentSpeed();
        int distance = Distance(Play.Run("show"));
        bool icicleFell = false;
        // At most 30 one-second steps; it stops early once every part, at least one wreck and a
        // falling icicle have been seen.
        for (int i = 0; i < 30 && !(parts.All(seen.Contains) && wrecks.Any(seen.Contains) && icicleFell); i++)
        {
            Penguin.SetInvinsible(-1);
            Play.Run("wait 1");
            // Every Transform in the scene is recorded by name; instantiated prefabs carry the
            // "(Clone)" suffix listed above.
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>()) seen.Add(t.name);
            // The "music:" prefix lets clip names share the set with object names.
            seen.Add("music:" + music.clip.name);
            // An icicle counts as fallen once it can fall and sits more than 3 units below its
            // parent's origin.
            icicleFell |= UnityEngine.Object.FindObjectsOfType<IcicleSettings>().Any(c => c.canFall && c.transform.localPosition.y < -3);
        }
        foreach (string part in parts) Assert.Contains(part, seen);
        // This overload passes when any seen name is one of the wrecks.
        Assert.Contains(seen, wrecks.Contains);
        Assert.True(icicleFell);
        Assert.True(Distance(Play.Run("show")) > distance + 100);
        Assert.True(control.GetCurrentSpeed() > speed + 1);
        // The penguin fell into the first water gap and stayed there.
        Assert.Equal(PenguinState.State.WATER, State);
    }

    [Fact]
    public void TheFingersJumpSlideAndSwimAndOxygenLastsOnlyUnderWater()
    {
        Launch(5);
        Quiet();
        Play.Run("click Play", "wait 5");
        float ground = Y;
        Play.Run("down 0");
        // A short tap is a 0.1 s hold, and the peak is read over 0.7 s in all; it must clear the
        // ground by more than 0.5.
        float tap = Peak(0.1f);
        Play.Run("up 0");
        tap = Math.Max(tap, Peak(0.6f));
        Assert.Equal(PenguinState.State.GROUND, State);
        Assert.True(tap > ground + 0.5f);

        // Finger 1 pressed on its own gives SLIDE, with the height unchanged to 1 decimal place.
        Play.Run("down 1", "wait 0.8");
        Assert.Equal(PenguinState.State.SLIDE, State);
        Assert.Equal(ground, Y, 1);
        Play.Run("up 1");
        // Releasing the slide gives a peak more than 4 units over the ground, far above the tap's
        // bar.
        Assert.True(Peak(0.6f) > ground + 4);

        Until(PenguinState.State.WATER);
        string screen = Play.Run("wait 0.3", "show");
        float entry = Y;
        // With the pointer at 20% of the viewport height, holding for 0.6 s takes the penguin more
        // than 1 unit below where it entered.
        Play.Run("pointer 0.5 0.2", "down 0", "wait 0.6", "up 0");
        Assert.True(Y < entry - 1);
        // Oxygen read 0.3 s after entry is compared with the value after the dive, and must have
        // fallen.
        Assert.True(Number(Play.Run("show"), @"Oxygen: (\d+)") < Number(screen, @"Oxygen: (\d+)"));
        SwimOut();
        // One second back on ice refills oxygen to 100.
        Assert.Contains("Oxygen: 100", Play.Run("wait 1", "show"));

        Play.Run("down 0");
        float held = Peak(0.5f);
        Play.Run("up 0");
        held = Math.Max(held, Peak(0.6f));
        // A 0.5 s hold must top the short tap by more than 1 unit.
        Assert.True(held > tap + 1);

        // Into the next gap with the oxygen of a minute under water: the frost grows, then the penguin dies.
        Until(PenguinState.State.WATER);
        // Set directly on the physics component, so the drain starts from 6 instead of a full
        // tank.
        Penguin.GetComponent<PenguinPhysics>().oxygen = 6;
        // The first overlay's Image alpha measures the frost.
        var frost = MainScene.canvas.GetComponentInChildren<FrozenOverlayController>().Overlays[0].GetComponent<UnityEngine.UI.Image>();
        Play.Run("wait 1");
        Assert.True(frost.color.a > 0.5f);
        Assert.Equal(PenguinState.State.WATER, State);
        bool emptied = false;
        // Polls up to 100 × 0.1 s = 10 s until death, and notes whether the screen ever read
        // "Oxygen: 0" on the way.
        for (int i = 0; i < 100 && State != PenguinState.State.DEAD; i++) emptied |= Play.Run("wait 0.1", "show").Contains("Oxygen: 0");
        Assert.True(emptied);
        Assert.Equal(PenguinState.State.DEAD, State);
        Assert.Contains("[DeathUI]", Play.Run("wait 1", "show"));
    }

    [Fact]
    public void ASmallObstacleTripsAndASecondTripSoonAfterKills()
    {
        Launch(1);
        Quiet();
        Play.Run("click Play");
        Until(PenguinState.State.WATER);
        SwimOut();
        Transform bear = MainScene.bear.transform;
        float bearOut = bear.position.x;
        Ahead("SmallRock", 4);
        // Polls up to 60 × 0.05 s = 3 s for the trip.
        for (int i = 0; i < 60 && !Penguin.GetTripped(); i++) Play.Run("wait 0.05");
        Assert.True(Penguin.GetTripped());
        Play.Run("wait 0.6");
        // After the trip the camera is no longer at x = 0.
        Assert.NotEqual(0f, Camera.main.transform.position.x);
        Assert.True(Penguin.GetLocked());
        int distance = Distance(Play.Run("show"));
        Play.Run("wait 0.5");
        // While the penguin is locked the distance stays the same over half a second.
        Assert.Equal(distance, Distance(Play.Run("show")));
        // The bear moved more than 2 units right of where it stood when the trip happened.
        Assert.True(bear.position.x > bearOut + 2);
        Assert.NotEqual(PenguinState.State.DEAD, State);

        Play.Run("wait 3");
        Assert.False(Penguin.GetLocked());
        Ahead("Crate", 4);
        Play.Run("wait 1.5");
        Assert.Equal(PenguinState.State.DEAD, State);
        Assert.Contains("[DeathUI]", Play.Run("wait 1", "show"));
    }

    [Fact]
    public void SlidingPassesWhatAllowsItAndBrokenIceBreaksUnderAPenguinStandingOnIt()
    {
        Launch(2);
        Quiet();
        Play.Run("click Play", "wait 5");
        // The puddle lies 3 units ahead and the two broken blocks start from 5 ahead, so one slide
        // covers both.
        GameObject puddle = Ahead("WaterPuddle", 3);
        List<BreakableSequence> slidOver = BrokenIce(5, 2);
        Play.Run("down 1", "wait 0.8");
        // After 0.8 s of sliding the puddle is more than 1 unit behind.
        Assert.True(puddle.transform.position.x < MainScene.penguin.transform.position.x - 1);
        Play.Run("wait 0.6");
        Assert.True(slidOver[1].transform.position.x < MainScene.penguin.transform.position.x - 2);
        Play.Run("up 1");
        Assert.False(Penguin.GetTripped());
        // canBreakNext stays false on both blocks, so sliding over them broke neither.
        Assert.All(slidOver, b => Assert.False(b.MyAnimator.canBreakNext));

        Until(PenguinState.State.WATER);
        SwimOut();
        // Three broken blocks start 2 units ahead, close enough that the penguin comes onto them
        // while running.
        List<BreakableSequence> stoodOn = BrokenIce(2, 3);
        Until(PenguinState.State.DEAD);
        Play.Run("wait 1");
        // Both the top and the bottom animator of every stood-on block are set to break.
        Assert.All(stoodOn, b => Assert.True(b.MyAnimator.canBreakNext && b.MyBottomAnimator.canBreakNext));
        Assert.Contains("[DeathUI]", Play.Run("show"));
    }

    static bool Playing(GameObject go, string state)
    {
        // Unity's == treats a destroyed GameObject as null, so a removed enemy reads as not
        // playing. Only layer 0 of the first Animator found in the children is checked.
        return go != null && go.GetComponentInChildren<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
    }

    /// <summary>
    /// Signed horizontal offset from the penguin; it is negative once the object is behind it.
    /// </summary>
    static float Ahead(GameObject go) => go.transform.position.x - MainScene.penguin.transform.position.x;

    [Fact]
    public void EachLandEnemyAttacksAsThePenguinComesNear()
    {
        Launch(3);
        Quiet();
        Play.Run("click Play", "wait 5");
        // Kept out of harm, so that every enemy can be watched on one stretch of ice.
        Penguin.SetInvinsible(-1);
        // Six enemies at 5, 7, 11, 13, 15 and 17 units ahead, so each is reached in turn during
        // the 1.5 s loop.
        GameObject snake = Ahead("Snake", 5), trap = Ahead("BearTrap", 7), spider = Ahead("SpiderGreen", 11);
        GameObject eskimo = Ahead("Eskimo", 13), skua = Ahead("Skua", 15), snowball = Ahead("Snowball", 17);
        // The spider's first child carries the animator that plays "Fall".
        GameObject hanging = spider.transform.GetChild(0).gameObject;
        Transform snowballBlock = snowball.transform.parent;
        // The snowball's start is kept in its block's local space, so a roll shows as a move of
        // more than 1 unit along the block and not as the level scrolling.
        float snowballOnBlock = snowball.transform.localPosition.x;
        var attacked = new HashSet<string>();
        // 90 frames of 1/60 s, 1.5 s in all.
        for (int i = 0; i < 90; i++)
        {
            Play.Run("wait " + (1f / 60));
            if (Playing(snake, "Attack") && Ahead(snake) < 3) attacked.Add("snake");
            if (Playing(trap, "Attack") && Ahead(trap) < 3 && trap.GetComponent<BearTrapController>().played) attacked.Add("trap");
            if (Playing(hanging, "Fall") && Ahead(spider) < 8.5f) attacked.Add("spider");
            if (Playing(eskimo, "Throw") && UnityEngine.Object.FindObjectOfType<NetSequence>() != null) attacked.Add("eskimo");
            if (Playing(skua, "FlyDown") && skua.transform.position.y < 4) attacked.Add("skua");
            if (snowball != null && snowball.transform.parent == snowballBlock && snowball.transform.localPosition.x < snowballOnBlock - 1)
                attacked.Add("snowball");
            // Checked every frame: the spider never falls while more than 8.5 units ahead, and the
            // snake never attacks while 3 or more units ahead.
            Assert.True(Ahead(spider) < 8.5f || !Playing(hanging, "Fall"));
            Assert.True(snake == null || Ahead(snake) < 3 || !Playing(snake, "Attack"));
        }
        // Sorted, so the check does not depend on the order of the attacks.
        Assert.Equal(new[] { "eskimo", "skua", "snake", "snowball", "spider", "trap" }, attacked.OrderBy(n => n));
    }

    [Fact]
    public void WaterEnemiesAttackAndADangerIconShowsTheSealComing()
    {
        Launch(3);
        Quiet();
        Play.Run("click Play");
        Until(PenguinState.State.WATER);
        var info = MainScene.level.GetComponentInChildren<WaterObstacleInformation>();
        GameObject Enemy(string name) => info.Obstacles.First(o => o.name == name);
        Transform[] spawners = MainScene.level.GetComponentInChildren<WaterObstacleSpawner>().spawners;
        // Placed exactly at spawner 0, as its spawner would do, so the danger icon has a seal to
        // track.
        GameObject seal = Spawn(Enemy("Seal"), Ahead(spawners[0].gameObject), spawners[0].position.y);
        GameObject jelly = Spawn(Enemy("PinkJellyfish"), 8, spawners[2].position.y);
        float sand = MainScene.level.GetComponentInChildren<SandSpawner>().BottomOfWorld.transform.position.y;
        // The eel starts 1.5 units above the bottom of the world, in the sand.
        GameObject eel = Spawn(Enemy("Eel"), 18, sand + 1.5f);
        float jellyFrom = jelly.transform.position.y, eelFrom = eel.transform.position.y;
        Play.Run("wait 0.1");
        // The highest icon is taken as the seal's, since spawner 0 is the one nearest the surface.
        DangerIcon icon = UnityEngine.Object.FindObjectsOfType<DangerIcon>().OrderBy(d => d.transform.position.y).Last();
        // The icon sits past 90% of the viewport width, at the right edge of the screen.
        Assert.True(icon.transform.position.x > Camera.main.ViewportToWorldPoint(new Vector3(0.9f, 0)).x);

        // The penguin dives a little, and what lurks below comes for it.
        Play.Run("pointer 0.5 0.2", "down 0", "wait 0.4", "up 0");
        float sealFrom = seal.transform.position.y;
        bool followed = false;
        // Up to 40 × 0.05 s = 2 s, until the seal's x comes down to 11.
        for (int i = 0; i < 40 && seal.transform.position.x > 11; i++)
        {
            Play.Run("wait 0.05");
            if (icon != null)
                followed |= Math.Abs(icon.transform.position.y - seal.transform.position.y) < 0.01f && seal.transform.position.y < sealFrom;
        }
        Assert.True(followed);
        // By the time the seal is on screen the icon has been destroyed, which Unity's == reports
        // as null.
        Assert.True(icon == null);
        Assert.True(Playing(seal, "Attack"));
        Play.Run("wait 0.5");
        Assert.True(seal.transform.position.y < sealFrom - 1);
        Assert.True(jelly.transform.position.y > jellyFrom);
        // Either state is accepted for the eel, the launch animation or a rise from where it
        // started.
        Assert.True(Playing(eel, "Launch") || eel.transform.position.y > eelFrom);
    }

    [Fact]
    public void AJellyfishNearThePenguinPushesOffAtTheEndOfItsHop()
    {
        Launch(3);
        Quiet();
        Play.Run("click Play");
        Until(PenguinState.State.WATER);
        GameObject prefab = MainScene.level.GetComponentInChildren<WaterObstacleInformation>().Obstacles.First(o => o.name == "PinkJellyfish");
        GameObject jelly = Spawn(prefab, 8, MainScene.level.GetComponentInChildren<WaterObstacleSpawner>().spawners[2].position.y);
        var body = jelly.GetComponent<Rigidbody2D>();
        float hop = 0, push = 0;
        // Up to 180 frames, 3 s, until the push is seen.
        for (int i = 0; i < 180 && push == 0; i++)
        {
            GameHost.Wait(1f / 60);
            // The hop time is taken only once, on the first frame the hop state plays.
            if (hop == 0 && Playing(jelly, "ANIM_JellyfishHop")) hop = Time.time;
            // An upward speed above 5 marks the push.
            if (body.velocity.y > 5) push = Time.time;
        }
        // The hop clip lasts half a second; the push comes at 90% of it.
        Assert.InRange(push - hop, 0.4f, 0.5f);
    }

    [Fact]
    public void AnOrcaComesInBehindThePenguinWaitsThenDashesIntoIt()
    {
        Launch(3);
        Quiet();
        Play.Run("click Play");
        Until(PenguinState.State.WATER);
        // Below the icicles of the ice that comes over the gap.
        Play.Run("wait 0.3", "pointer 0.5 0.2", "down 0", "wait 0.4", "up 0");
        GameObject prefab = MainScene.level.GetComponentInChildren<WaterObstacleInformation>().Obstacles.First(o => o.name == "Orca");
        // Spawned at the penguin's own x and height.
        GameObject orca = Spawn(prefab, 0, Y);
        Play.Run("wait 0.05");
        // Within 0.05 s it is more than 8 units behind the penguin, so it moves itself there after
        // spawning.
        Assert.True(Ahead(orca) < -8);
        Play.Run("wait 2");
        float behind = Ahead(orca);
        // After 2 s it waits 1 to 3 units behind, and it holds that offset to 2 decimals for the
        // following second.
        Assert.InRange(behind, -3, -1);
        Play.Run("wait 1");
        Assert.Equal(behind, Ahead(orca), 2);

        Until(PenguinState.State.DEAD);
        Assert.True(orca == null);
        // The dash both kills the penguin and destroys the orca, which the stat counts once.
        Assert.Equal(1, StatContoller.GetStat(StatContoller.STAT_LIST.ORCAS_DESTROYED));
        // The death comes from the dash and not from a trip.
        Assert.False(Penguin.GetTripped());
    }

    [Fact]
    public void PickupsAddGoldCountFishOpenChestsAndTheMagnetPullsCoins()
    {
        Launch(4);
        Quiet();
        Play.Run("click Play", "wait 5");
        var coins = MainScene.level.GetComponentInChildren<CoinSpawner>();
        // The first land power-up spawner's height is used as ground level for pickups.
        float land = MainScene.level.GetComponentInChildren<PowerUpSpawner>().GetLandSpawners()[0].y;
        // Every second- and third-tier coin plus the first non-stackable one; these are the fish.
        GameObject[] fish = coins.SecondCoins.Concat(coins.ThirdCoins).Concat(coins.NonStackableCoins.Take(1)).ToArray();
        // A coin over the penguin's head passes by, the rest are picked up.
        GameObject high = Spawn(coins.InitialCoins[0], 5, land + 3);
        for (int i = 0; i < 3; i++) Spawn(coins.InitialCoins[0], 2 + 1.2f * i, land);
        // Fish spaced 1.5 units apart from 6 ahead, so all are reached within the 1.3 s wait.
        for (int i = 0; i < fish.Length; i++) Spawn(fish[i], 6 + 1.5f * i, land);
        int gold = 3 + fish.Sum(f => f.GetComponent<CoinSettings>().CoinAmount);
        Play.Run("wait 1.3");
        Assert.Equal(gold, LevelControl.GetCoins());
        Assert.True(high != null && high.transform.position.x < MainScene.penguin.transform.position.x);
        foreach (var stat in new[] { StatContoller.STAT_LIST.RED_FISH, StatContoller.STAT_LIST.BLUE_FISH, StatContoller.STAT_LIST.GREEN_FISH,
            StatContoller.STAT_LIST.PINK_FISH, StatContoller.STAT_LIST.BIG_FISH })
            Assert.Equal(1, StatContoller.GetStat(stat));

        // With the magnet on, coins over the penguin's head come down to it.
        try
        {
            CoinSettings.coinMagnetOn = true;
            Spawn(coins.InitialCoins[0], 4, land + 3);
            Spawn(coins.InitialCoins[0], 5, land + 3);
            Play.Run("wait 0.6");
            // Both raised coins were pulled down, adding exactly 2.
            Assert.Equal(gold + 2, LevelControl.GetCoins());
            Assert.Contains("Gold: " + (gold + 2), Play.Run("show"));
        }
        finally
        {
            CoinSettings.coinMagnetOn = false;
        }

        // Under water: a rainbow jellyfish, then a money chest and seaweed on the sea floor.
        Until(PenguinState.State.WATER);
        Play.Run("wait 0.3");
        var enemies = MainScene.level.GetComponentInChildren<WaterObstacleInformation>().Obstacles;
        // ?. skips obstacles without a JellyfishController; the rainbow one swum into is worth 50
        // gold.
        Spawn(enemies.First(o => o.GetComponent<JellyfishController>()?.rainbow == true), 4, Y);
        Play.Run("wait 0.8");
        Assert.Equal(gold + 2 + 50, LevelControl.GetCoins());
        Assert.Equal(1, StatContoller.GetStat(StatContoller.STAT_LIST.RAINBOW_JELLYFISH_FOUND));

        var sand = MainScene.level.GetComponentInChildren<SandSpawner>();
        // Sand floor clones are found by the prefab's name as a prefix, and only those more than 6
        // units ahead are kept, sorted by x.
        Transform[] blocks = UnityEngine.Object.FindObjectsOfType<MoveWithLevel>().Where(m => m.name.StartsWith(sand.SandFloor.name))
            .Select(m => m.transform).Where(t => t.position.x > MainScene.penguin.transform.position.x + 6).OrderBy(t => t.position.x).ToArray();
        // Instantiated as children of the blocks so that they scroll with the sea floor.
        GameObject chest = UnityEngine.Object.Instantiate(sand.MoneyChest, blocks[0]);
        GameObject weed = UnityEngine.Object.Instantiate(sand.Artifact, blocks[1]);
        // Makes this artifact seaweed, which the penguin picks up instead of hitting.
        weed.GetComponent<SandArtifactController>().SetType(SandArtifactController.ARTIFACT_TYPE.SEA_WEED, 0);
        // An eel laid in the sand over a chest opens it empty; it is gone before it launches.
        GameObject emptied = UnityEngine.Object.Instantiate(sand.MoneyChest, blocks[2]);
        GameObject eel = UnityEngine.Object.Instantiate(enemies.First(o => o.name == "Eel"), blocks[2].position + new Vector3(0, 1.5f), Quaternion.identity);
        Play.Run("wait 0.1");
        UnityEngine.Object.Destroy(eel);
        // 0.1 s with the eel over it is enough for the third chest to show the opened sprite, and
        // no gold is counted for it.
        Assert.Equal(sand.MoneyChest.GetComponent<CoinSettings>().OpenedChest, emptied.GetComponent<SpriteRenderer>().sprite);
        // Sea-floor rocks trip a penguin that swims into them: none lies in the way this time.
        foreach (SandArtifactController rock in UnityEngine.Object.FindObjectsOfType<SandArtifactController>())
            if (rock.GetComponent<ObstacleOptions>().enabled) UnityEngine.Object.Destroy(rock.gameObject);
        // The pointer at 8% of the viewport height takes the penguin along the sea floor for 1 s.
        Play.Run("pointer 0.5 0.08", "down 0", "wait 1", "up 0", "wait 1");
        // The one full chest gives 100 gold; the emptied chest adds nothing.
        Assert.Equal(gold + 2 + 50 + 100, LevelControl.GetCoins());
        Assert.Equal(sand.MoneyChest.GetComponent<CoinSettings>().OpenedChest, chest.GetComponent<SpriteRenderer>().sprite);
        Assert.True(emptied.transform.position.x < MainScene.penguin.transform.position.x);
        // Picking up the seaweed destroys it and leaves its pop particle clone in the scene.
        Assert.True(weed == null);
        string pop = sand.Artifact.GetComponent<SandArtifactController>().pop.name + "(Clone)";
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<ParticleSystem>(), p => p.name == pop);
    }

    // Waits out the death screen's slide-in.
    static string Dies()
    {
        Until(PenguinState.State.DEAD);
        // The 1.5 s wait after death lets the screen text settle before it is read.
        return Play.Run("wait 1.5", "show");
    }

    // A seal from the water spawner nearest the surface, come for the penguin swimming under it.
    static void SealAttack()
    {
        Until(PenguinState.State.WATER);
        Transform spawner = MainScene.level.GetComponentInChildren<WaterObstacleSpawner>().spawners[0];
        GameObject seal = MainScene.level.GetComponentInChildren<WaterObstacleInformation>().Obstacles.First(o => o.name == "Seal");
        // Waiting 1 s under water before the seal appears gives the penguin time to sink under
        // spawner 0.
        Play.Run("wait 1");
        Spawn(seal, Ahead(spawner.gameObject), spawner.position.y);
    }

    [Fact]
    public void DeathShowsTheRunAndHomeBanksItsGoldAndDistance()
    {
        Launch(6);
        Quiet();
        // A null best score counts as 0.
        long best = EasyMobile.GameServices.GetBestScore("DistanceLeaderboard") ?? 0;
        int eggs = GameController.OwnedEggs;
        Play.Run("click Play", "wait 5");
        GameObject coin = MainScene.level.GetComponentInChildren<CoinSpawner>().InitialCoins[0];
        float land = MainScene.level.GetComponentInChildren<PowerUpSpawner>().GetLandSpawners()[0].y;
        // Three plain coins give the 3 gold shown on the death screen.
        for (int i = 0; i < 3; i++) Spawn(coin, 2 + 1.2f * i, land);
        Ahead("BigRock", 7);
        string death = Dies();
        int distance = LevelControl.GetDistance();
        Assert.Contains("[DeathUI]", death);
        // The exact death text, colour tag included, pairs the run's distance with its gold.
        Assert.Contains("Score: Distance: " + distance + "\n<color=#FFF700>Gold: 3\n", death);
        Assert.Contains("NewRecord: New record!", death);
        // A death adds one egg.
        Assert.Equal(eggs + 1, GameController.OwnedEggs);

        Play.Run("click DoubleGold", "wait 0.5", "click DoubleGold", "wait 0.5");
        // Clicking twice doubles only once: 3 becomes 6, not 12.
        Assert.Equal(6, LevelControl.GetCoins());
        string menu = Play.Run("click Home", "wait 4", "show");
        Assert.Contains("[MenuUI]", menu);
        // 506 is Launch's 500 daily gold plus the doubled 6.
        Assert.Contains("TotalGold: 506", menu);
        Assert.Equal(506, GameController.TotalCoins);
        Assert.Equal(distance, StatContoller.GetMaxDistance());
        // The leaderboard keeps the higher of the earlier best and this run.
        Assert.Equal(Math.Max(best, distance), EasyMobile.GameServices.GetBestScore("DistanceLeaderboard"));
        int progress = ChallengeController.GetMyInfo(ChallengeController.BoxIDS.ONE).currentAmount;
        Assert.True(progress > 0);
        Assert.Contains("ChallengeOneProgress: " + progress + " / ", menu);
    }

    [Fact]
    public void ARunRevivesOnceForGoldAndOnceByAnAdAndEveryThirdDeathShowsAnAd()
    {
        Launch(6);
        Quiet();
        // Enough for two gold revives at 500 each.
        GameController.TotalCoins = 1000;
        // Called once before the run; its result is not used here.
        EasyMobileInit.GetCurrentAdInfo();
        Play.Run("click Play", "wait 5");
        Ahead("BigRock", 4);
        Assert.Contains("[DeathUI]", Dies());
        Assert.Equal(1, GameController.timesPlayed);
        Play.Run("click ReviveGold");
        // A gold revive costs 500, so 1000 becomes 500.
        Assert.Equal(500, GameController.TotalCoins);
        // Polls up to 10 s until the penguin is alive again.
        for (int i = 0; i < 100 && State == PenguinState.State.DEAD; i++) Play.Run("wait 0.1");
        Assert.Contains("[GameUI]", Play.Run("show"));

        SealAttack();
        Assert.Contains("[DeathUI]", Dies());
        Assert.Equal(2, GameController.timesPlayed);
        // The second gold revive does nothing even with 500 gold left, so only one is allowed per
        // run.
        Assert.Contains("[DeathUI]", Play.Run("click ReviveGold", "wait 2", "show"));
        Assert.Equal(PenguinState.State.DEAD, State);
        Assert.Equal(500, GameController.TotalCoins);
        Play.Run("click ReviveAd");
        for (int i = 0; i < 100 && State == PenguinState.State.DEAD; i++) Play.Run("wait 0.1");
        Assert.Contains("[GameUI]", Play.Run("show"));

        SealAttack();
        Assert.Contains("[DeathUI]", Dies());
        Assert.Equal(0, GameController.timesPlayed);
        Assert.Equal(EasyMobileInit.CURRENT_INFO.COMPLETED, EasyMobileInit.GetCurrentAdInfo());
        // With both revives used, neither button brings the penguin back.
        Assert.Contains("[DeathUI]", Play.Run("click ReviveAd", "click ReviveGold", "wait 2", "show"));
        Assert.Equal(PenguinState.State.DEAD, State);
    }

    [Fact]
    public void ReviveForGoldWithTooLittleGoldDoesNothing()
    {
        Launch(6);
        // One short of the 500 a gold revive costs.
        GameController.TotalCoins = 499;
        Play.Run("click Play", "wait 5");
        Ahead("BigRock", 4);
        Dies();
        Assert.Contains("[DeathUI]", Play.Run("click ReviveGold", "wait 2", "show"));
        Assert.Equal(PenguinState.State.DEAD, State);
        Assert.Equal(499, GameController.TotalCoins);
    }

    [Fact]
    public void RetryStartsANewRunAndMyPenguinOpensTheOutfitsWithNoRecordBelowTheBest()
    {
        Launch(6);
        Play.Run("click Play", "wait 6");
        Ahead("BigRock", 4);
        Dies();
        int best = LevelControl.GetDistance();
        Play.Run("click Retry", "wait 6");
        Assert.Equal(best, StatContoller.GetMaxDistance());
        string run = Play.Run("show");
        Assert.Contains("[GameUI]", run);
        // The distance rising over 0.5 s shows that the new run is counting.
        Assert.True(Distance(Play.Run("wait 0.5", "show")) > Distance(run));

        // The rock is 2 units ahead instead of 4, so this run ends shorter than the best.
        Ahead("BigRock", 2);
        string death = Dies();
        Assert.True(LevelControl.GetDistance() < best);
        Assert.DoesNotContain("NewRecord", death);
        string outfits = Play.Run("click MyPenguin", "wait 4", "show");
        Assert.Contains("[MyPenguinUI]", outfits);
        // Leaving the death screen for MyPenguin ends the run.
        Assert.False(LevelControl.GameStarted);
    }

    [Fact]
    public void PauseFreezesTheRunAndContinueResumesIt()
    {
        Launch(7);
        Play.Run("click Play", "wait 5", "click Pause", "wait 1");
        int distance = LevelControl.GetDistance();
        // Two more seconds pass while paused, so the unchanged distance shows the run is frozen.
        string paused = Play.Run("wait 2", "show");
        Assert.Contains("[PauseUI]", paused);
        Assert.Contains("Score: Distance: " + distance, paused);
        Assert.Equal(distance, LevelControl.GetDistance());
        string resumed = Play.Run("click Continue", "wait 1", "show");
        Assert.Contains("[GameUI]", resumed);
        // After Continue the distance grows again.
        Assert.True(Distance(resumed) > distance);
    }

    [Fact]
    public void TheTutorialStopsForEachStepOnceAndReplaysFromSettings()
    {
        // false leaves TUTORIAL_SEQUENCE unset, so every step shows.
        string save = Launch(8, false);
        Quiet();
        // Broken ice may come on the next ice already, as it does later in a run.
        var floors = MainScene.level.GetComponentInChildren<FloorInformation>();
        // FloorInfo is indexed by floor type and field; this makes broken ice allowed with
        // probability 1, so the slide step has broken ice to meet.
        floors.FloorInfo[(int)FloorInformation.FType.BROKEN_FLOOR, (int)FloorInformation.FInfo.CAN_SPAWN] = (int)FloorInformation.FConstants.TRUE;
        floors.FloorInfo[(int)FloorInformation.FType.BROKEN_FLOOR, (int)FloorInformation.FInfo.CURRENT_PROBABILITY] = 1;

        string jump = Play.Run("click Play", "wait 5", "show");
        Assert.Contains("TutorialMessage: Tap to jump over the obstacle!", jump);
        // While a tutorial message is up the distance stays the same over a second.
        Assert.Equal(Distance(jump), Distance(Play.Run("wait 1", "show")));
        Play.Run("click TutorialOK", "wait 0.4", "down 0", "wait 0.4", "up 0", "wait 1");
        Assert.False(Penguin.GetTripped());
        Assert.Equal(1, StoredData.GetInt(StoredData.dataTypes.TUTORIAL_SEQUENCE));

        Until(PenguinState.State.WATER);
        string swim = Play.Run("wait 1", "show");
        Assert.Contains("TutorialMessage: Drag your finger to swim up and down.", swim);
        Assert.Equal(Distance(swim), Distance(Play.Run("wait 1", "show")));
        Play.Run("click TutorialOK");
        // Each OK moves the counter on by one; the swim step leaves it at 2.
        Assert.Equal(2, StoredData.GetInt(StoredData.dataTypes.TUTORIAL_SEQUENCE));

        IceNear();
        Play.Run("pointer 0.5 0.95", "down 0");
        string slide = "";
        // Polls up to 100 × 0.05 s = 5 s of the swim out with the finger held, until any tutorial
        // text shows.
        for (int i = 0; i < 100 && !slide.Contains("Tutorial"); i++) slide = Play.Run("wait 0.05", "show");
        Play.Run("up 0");
        Assert.Contains("TutorialMessage: Use two fingers to slide on the broken ice.", slide);
        Play.Run("click TutorialOK");
        Assert.Equal(3, StoredData.GetInt(StoredData.dataTypes.TUTORIAL_SEQUENCE));

        // A new start on the same save: no step shows again, until settings replay the tutorial.
        GameHost.Start(save);
        // Waits out the launch of the restarted game on the same save.
        Play.Run("wait 15");
        // The level is new after the restart, so its spawners are quietened again.
        Quiet();
        string again = Play.Run("click Play", "wait 8", "show");
        Assert.Contains("[GameUI]", again);
        Assert.DoesNotContain("Tutorial", again);
        Play.Run("click Pause", "wait 1", "click Home", "wait 4", "click Settings", "wait 1");
        string replay = Play.Run("click Tutorial", "wait 6", "show");
        Assert.Contains("[GameUI]", replay);
        Assert.Contains("TutorialMessage: Tap to jump over the obstacle!", replay);
        // Replaying from settings sets the counter back to 0, and the first step shows again.
        Assert.Equal(0, StoredData.GetInt(StoredData.dataTypes.TUTORIAL_SEQUENCE));
    }
}
