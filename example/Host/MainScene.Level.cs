/*
 * Builds, through Make.Prefab, every prefab and marker object the level's spawners read, and hands
 * them to the components added to the Level object. Level runs first: it creates the shared effect
 * prefabs and the danger icon into static fields, and it creates the bottom marker object. Only
 * after that does it call Terrain, Pickups, WaterEnemies, SeaFloor and Background, which read
 * those fields and that object. Spawnable things share one tuning scheme: a starting probability,
 * a cap, an increase over 3000 blocks, and a distance before they may spawn. Shape caches blank
 * placeholder sprites so the same name, size and pivot give the same Sprite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FType = FloorInformation.FType;
using OType = ObstacleInformation.OType;
using WType = WaterObstacleInformation.OType;

// The level's side of the main scene: the level object with the game's speed, stages and every
// spawner, the world markers and the water, and the prefabs they lay out: ice blocks (broken ice
// too), obstacles and enemies, water enemies, coins and fish, sand, sea-floor artifacts, caves,
// icicles, background strips, bubbles and effects.
public static partial class MainScene
{
    // An ice block is 2 wide; its top piece (the surface at the block's origin, FloorTop) and its
    // bottom piece (under water, with icicles) are 1.5 high each. Obstacles are placed a third of the
    // top's height above a block's origin, so their art stands on the surface from that point.
    const float BlockWidth = 2f, TopHeight = 1.5f, BottomHeight = 1.5f, Lift = TopHeight / 3f;
    // New things appear just past the view's right edge (x 12.4).
    const float SpawnX = 16f;
    /// <summary>
    /// SandHeight is the sand strip's height. Chests, sand artifacts, wrecks and bubble points are
    /// lifted by it so they stand on the sand's top.
    /// </summary>
    const float CaveSize = 2f, SandHeight = 1f;

    /// <summary>
    /// Keyed by name, size and pivot, so one name used at two sizes gets two sprites.
    /// </summary>
    static readonly Dictionary<string, Sprite> shapes = new Dictionary<string, Sprite>();
    /// <summary>
    /// Prefab fills read these, so Level assigns them before any builder runs.
    /// </summary>
    static GameObject blowUp, sparkle, shatter, dangerIcon;

    static partial void Level()
    {
        level = Make.Obj("Level", null, typeof(LevelControl), typeof(GameStages), typeof(UIController), typeof(TutorialController),
            typeof(ProgressionControl), typeof(EnvironmentSpawner));
        var control = level.GetComponent<LevelControl>();
        // With these values, ten additions of 1 take the speed from 10 to the cap of 20.
        control.InitialGameSpeed = 10;
        control.MaxGameSpeed = 20;
        control.GameSpeedAdd = 1;
        control.GameSpeedAddInDistance = 100;
        Transform t = level.transform;

        blowUp = Make.Effect("ObstacleBlowUp");
        sparkle = Make.Effect("CoinSparkle", 0.5f);
        shatter = Make.Effect("IceShatter");
        // Shared by the Skua, Seal, Orca and Eel prefabs.
        dangerIcon = Make.Prefab("DangerIcon", go => Make.Drawn(go, "DangerIcon", 0.8f, 0.8f), typeof(DangerIcon));

        // The world's markers and the water: one trigger over the whole water area, beyond both edges.
        var world = Make.Obj("WorldDefiners", t, typeof(WorldDefiners)).GetComponent<WorldDefiners>();
        world.waterLine = Make.Obj("WaterLine", world.transform, new Vector3(0, WaterLine, 0)).transform;
        world.topOffWorld = Make.Obj("TopOfWorld", world.transform, new Vector3(0, WorldTop, 0)).transform;
        // Placed at SpawnX and passed on to SeaFloor, where the sand and artifact spawners use it
        // as their bottom anchor.
        GameObject bottom = Make.Obj("BottomOfWorld", world.transform, new Vector3(SpawnX, WorldBottom, 0));
        world.botOffWorld = bottom.transform;
        // The centre and height give a box whose top is exactly WaterLine and whose bottom is
        // WorldBottom - 6. Its 70 width centred on x 5 spans x -30 to 40, past the left edge at
        // -20 and SpawnX.
        GameObject water = Make.Obj("Water", t, new Vector3(5, (WaterLine + WorldBottom - 6) / 2, 0));
        water.tag = "Water";
        water.layer = LayerMask.NameToLayer("Water");
        Make.Box(water, 70, WaterLine - WorldBottom + 6, true);
        // Past the view's left edge: what scrolls into it and reacts to DestroyOnImpact is removed.
        GameObject edge = Make.Obj("LeftEdge", t, new Vector3(-20, (WorldTop + WorldBottom) / 2, 0), typeof(Rigidbody2D));
        edge.tag = "DestroyOnImpact";
        // A trigger contact needs a Rigidbody2D on at least one side. This kinematic body lets
        // body-less coins and scenery that reach it register too.
        edge.GetComponent<Rigidbody2D>().isKinematic = true;
        Make.Box(edge, 2, WorldTop - WorldBottom, true);

        var ambient = Make.Obj("Ambient", t, typeof(AmbientController)).GetComponent<AmbientController>();
        ambient.aurora = Make.Obj("Aurora", ambient.transform, new Vector3(0, 9, 0));
        Make.Drawn(ambient.aurora, "Aurora", 25, 6);

        Terrain(t);
        Pickups(t);
        WaterEnemies(t);
        SeaFloor(t, bottom);
        Background(t);
    }

    // LevelCreator lays blocks to the right of its object, which sits past the view's right edge on
    // the surface; ObstacleSpawner, ObstacleInformation and FloorInformation are found beside it.
    static void Terrain(Transform t)
    {
        // At x 14 the creator sits between the view's right edge and SpawnX.
        GameObject creator = Make.Obj("LevelCreator", t, new Vector3(14, FloorTop, 0),
            typeof(FloorInformation), typeof(ObstacleInformation), typeof(ObstacleSpawner), typeof(LevelCreator));
        var levelCreator = creator.GetComponent<LevelCreator>();
        // Both floor kinds share one icicle prefab.
        GameObject icicle = Icicle();
        // Regular floor never stands in for a special run; broken ice comes after 150.
        levelCreator.RegularFloor = Floor("IceBlock", FType.REGULAR, 0, 100000, icicle, null);
        // A probability of 0.5 gives it a cap of 1, while regular floor's 0 gives a cap of 0.
        // Neither may spawn until its unlock distance.
        GameObject broken = Floor("BrokenIce", FType.BROKEN_FLOOR, 0.5f, 150, icicle, Breakable);
        creator.GetComponent<FloorInformation>().Floors = new[] { levelCreator.RegularFloor, broken };
        creator.GetComponent<ObstacleInformation>().Obstacles = Obstacles();

        // The TopSpawner y of 3.5 × CaveSize and the sprite height of 3 × CaveSize + 1 are both 7
        // at CaveSize 2. The sprite's pivot is its bottom-left, so the spawner sits on its top
        // edge.
        levelCreator.caveEntrance = Make.Prefab("CaveEntrance", go =>
        {
            go.GetComponent<MoveWithLevel>().TransformMovement = true;
            go.GetComponent<SpriteRenderer>().sprite = Shape("CaveEntrance", 3, 3 * CaveSize + 1, 0, 0);
            Make.Obj("TopSpawner", go.transform, new Vector3(CaveSize / 2, 3.5f * CaveSize, 0));
        }, typeof(SpriteRenderer), typeof(MoveWithLevel));
        // Set in a wall, which carries it; what is frozen in the ice varies.
        GameObject treasure = Coin("FrozenTreasure", CoinSettings.FISH_TYPE.NONE, 10, 0.8f, 0.5f, false);
        // The three frozen-content sprites come from Make.Art rather than Shape.
        treasure.AddComponent<SpriteChanger>().sprites = new[] { "FrozenFish", "FrozenCoins", "FrozenGem" }.Select(n => Make.Art(n, 0.8f, 0.5f)).ToArray();
        levelCreator.caveWall = Make.Prefab("CaveWall", go =>
        {
            go.GetComponent<MoveWithLevel>().TransformMovement = true;
            var cave = go.GetComponent<CaveController>();
            cave.sprites = Enumerable.Range(0, 3).Select(i => Make.Art("CaveWall" + i, CaveSize, CaveSize)).ToArray();
            // The first of the three wall sprites is the one the prefab shows.
            go.GetComponent<SpriteRenderer>().sprite = cave.sprites[0];
            cave.artifact = treasure;
        }, typeof(SpriteRenderer), typeof(MoveWithLevel), typeof(CaveController));
        // Unlike the wall and ceiling, the bottom piece gets no MoveWithLevel here.
        levelCreator.caveWallBottom = Make.Prefab("CaveWallBottom", go => Make.Drawn(go, "CaveWallBottom", CaveSize, CaveSize));
        levelCreator.caveWallTop = Make.Prefab("CaveWallTop", go =>
        {
            go.GetComponent<MoveWithLevel>().TransformMovement = true;
            Make.Drawn(go, "CaveCeiling", CaveSize, CaveSize);
        }, typeof(MoveWithLevel));
    }

    // A block: the solid ice (tag and layer Floor) with its top and bottom pieces, moved by the level.
    static GameObject Floor(string name, FType type, float probability, float unlockAt, GameObject icicle, Action<GameObject, FloorSettings> fill)
    {
        return Make.Prefab(name, go =>
        {
            go.tag = "Floor";
            go.layer = LayerMask.NameToLayer("Floor");
            go.GetComponent<Rigidbody2D>().isKinematic = true;
            // A 2 × 3 box offset by (1, -1.5) spans x 0 to 2 and y 0 to -3. It runs from the
            // surface at the block's origin down through both pieces.
            Make.Box(go, BlockWidth, TopHeight + BottomHeight).offset = new Vector2(BlockWidth / 2, -(TopHeight + BottomHeight) / 2);
            var floor = go.GetComponent<FloorSettings>();
            floor.type = type;
            floor.probability = probability;
            floor.maxProbability = probability > 0 ? 1 : 0;
            floor.probabilityIncrease = probability;
            // All spawnables here share the 3000 used with probabilityIncreaseBlocks.
            floor.probabilityIncreaseBlocks = 3000;
            floor.canSpawn = FloorInformation.FConstants.FALSE;
            floor.canSpawnDistance = unlockAt;
            // Each part has two sprite variants. They are pivoted top-left, so a piece hangs down
            // and to the right from its origin.
            Sprite[] Pieces(string part, float height) => Enumerable.Range(0, 2).Select(i => Shape(name + part + i, BlockWidth, height, 0, 1)).ToArray();
            floor.MiddleTop = Pieces("MiddleTop", TopHeight);
            floor.MiddleBottom = Pieces("MiddleBottom", BottomHeight);
            floor.EndTopLeft = Pieces("EndTopLeft", TopHeight);
            floor.EndBottomLeft = Pieces("EndBottomLeft", BottomHeight);
            floor.EndTopRight = Pieces("EndTopRight", TopHeight);
            floor.EndBottomRight = Pieces("EndBottomRight", BottomHeight);
            // LevelCreator measures the prefab before any block has started.
            floor.activeSprite = floor.MiddleTop[0];
            floor.myTop = Make.Obj("Top", go.transform, typeof(SpriteRenderer));
            floor.myTop.GetComponent<SpriteRenderer>().sprite = floor.MiddleTop[0];
            // The bottom piece starts 1.5 below the top, so together they cover the same 0 to -3
            // as the box.
            floor.myBottom = Make.Obj("Bottom", go.transform, new Vector3(0, -TopHeight, 0), typeof(SpriteRenderer), typeof(IcicleSpawner));
            floor.myBottom.GetComponent<SpriteRenderer>().sprite = floor.MiddleBottom[0];
            floor.myBottom.GetComponent<IcicleSpawner>().Icicles = icicle;
            // Runs last because Breakable reads myBottom and the sprite arrays set above.
            fill?.Invoke(go, floor);
        }, typeof(Rigidbody2D), typeof(FloorSettings), typeof(MoveWithLevel));
    }

    // Broken ice: a trigger over the surface that breaks under a penguin that neither slides nor
    // jumps, and the two pieces that play the break.
    static void Breakable(GameObject go, FloorSettings floor)
    {
        GameObject trigger = Make.Obj("Breakable", go.transform, typeof(BreakableSequence));
        var capsule = trigger.AddComponent<CapsuleCollider2D>();
        capsule.isTrigger = true;
        // A 2 × 0.4 capsule offset by (1, 0.2) covers x 0 to 2 and y 0 to 0.4, a thin strip lying
        // on the surface.
        capsule.size = new Vector2(BlockWidth, 0.4f);
        capsule.offset = new Vector2(BlockWidth / 2, 0.2f);
        var sequence = trigger.GetComponent<BreakableSequence>();
        sequence.MyAnimator = BrokenPiece("BrokenIceTop", false, floor.MiddleTop[0], floor.EndTopLeft[0], floor.EndTopRight[0]);
        sequence.MyBottom = floor.myBottom;
        sequence.MyBottomAnimator = BrokenPiece("BrokenIceBottom", true, floor.MiddleBottom[0], floor.EndBottomLeft[0], floor.EndBottomRight[0]);
    }

    // The animator stays off until Activate turns it on with the AnimationType of the piece.
    static BRAnimationController BrokenPiece(string name, bool bottom, Sprite middle, Sprite left, Sprite right)
    {
        // Whole and Broken loop at 1 second. The six break states are added below.
        var controller = new RuntimeAnimatorController("BrokenIce").State("Whole", 1f, loop: true).State("Broken", 1f, loop: true);
        string[] breaks = { "BreakBottomLeft", "BreakBottomMiddle", "BreakBottomRight", "BreakTopLeft", "BreakTopMiddle", "BreakTopRight" };
        for (int i = 0; i < breaks.Length; i++)
            controller.State(breaks[i], 0.6f).WhenInt("Whole", breaks[i], "AnimationType", i).AtEnd(breaks[i], "Broken");
        GameObject piece = Make.Prefab(name, go =>
        {
            go.GetComponent<SpriteRenderer>().sprite = middle;
            // The animator is left disabled.
            Make.Animated(go, controller).enabled = false;
            var anim = go.GetComponent<BRAnimationController>();
            anim.bottom = bottom;
            anim.Left = left;
            anim.Right = right;
            anim.ExplosionAnimation = shatter;
        }, typeof(SpriteRenderer), typeof(Animator), typeof(BRAnimationController));
        return piece.GetComponent<BRAnimationController>();
    }

    // Hangs under a block; most stay, a few fall as they pass.
    static GameObject Icicle()
    {
        return Make.Prefab("Icicle", go =>
        {
            go.tag = "Obstacle";
            var icicle = go.GetComponent<IcicleSettings>();
            icicle.staticSprites = Enumerable.Range(0, 2).Select(i => Shape("Icicle" + i, 0.5f, 1, 0.5f, 1)).ToArray();
            icicle.fallSprites = Enumerable.Range(0, 2).Select(i => Shape("FallingIcicle" + i, 0.5f, 1, 0.5f, 1)).ToArray();
            go.GetComponent<SpriteRenderer>().sprite = icicle.staticSprites[0];
            // With the pivot at the top-centre the art spans y 0 to -1. The 0.9-high box centred
            // at -0.5 covers -0.05 to -0.95.
            Make.Box(go, 0.4f, 0.9f, true).offset = new Vector2(0, -0.5f);
            var options = go.GetComponent<ObstacleOptions>();
            options.killPenguin = false;
            options.tripPenguin = true;
            options.BlowUpParticle = shatter;
        }, typeof(SpriteRenderer), typeof(IcicleSettings), typeof(ObstacleOptions));
    }

    // One prefab of each obstacle type, in OType order.
    static GameObject[] Obstacles()
    {
        // Idle moves to Attack when the bool Attack is true, and goes on to Attacked once Attack
        // ends.
        RuntimeAnimatorController Attack(string name) => new RuntimeAnimatorController(name).State("Idle", 1f, loop: true)
            .State("Attack", 0.5f).State("Attacked", 1f, loop: true).When("Idle", "Attack", "Attack", true).AtEnd("Attack", "Attacked");
        GameObject net = Make.Prefab("Net", go =>
        {
            go.tag = "Obstacle";
            // The net's body keeps the default body type with gravity 1.
            go.GetComponent<Rigidbody2D>().gravityScale = 1;
            Make.Drawn(go, "Net", 1.2f, 0.3f);
            Make.Box(go, 1.2f, 0.3f, true);
            var options = go.GetComponent<ObstacleOptions>();
            options.killPenguin = false;
            options.tripPenguin = true;
            options.BlowUpParticle = blowUp;
        }, typeof(Rigidbody2D), typeof(NetSequence), typeof(MoveWithLevel), typeof(ObstacleOptions));

        // Only BigRock, SmallRock, SmallRock2 and Crate have unlock distance 0 and may spawn from
        // the start.
        return new[]
        {
            Obstacle("BigRock", OType.BIG_ROCK, 1.6f, 1.4f, 0, 0.25f, false),
            Obstacle("BigRock2", OType.BIG_ROCK2, 1.8f, 1.2f, 40, 0.25f, false),
            Obstacle("SmallRock", OType.SMALL_ROCK, 0.8f, 0.6f, 0, 0.25f, true),
            Obstacle("SmallRock2", OType.SMALL_ROCK2, 0.9f, 0.5f, 0, 0.25f, true),
            Obstacle("Snowman", OType.SNOW_MAN, 1, 1.8f, 20, 0.25f, false),
            Obstacle("Crate", OType.CRATE, 1, 1, 0, 0.25f, true),
            Obstacle("WaterPuddle", OType.WATER_PUDDLE, 1.6f, 0.2f, 60, 0.25f, true, go => go.GetComponent<ObstacleOptions>().checkSlide = true),
            Obstacle("WoodenLog", OType.WOODEN_LOG, 1.8f, 0.5f, 20, 0.25f, true),
            Obstacle("EggNest", OType.EGG_NEST, 1.2f, 0.6f, 60, 0.25f, true),
            Obstacle("ParkedSnowmobile", OType.SNOW_MOBILE, 2.2f, 1, 150, 0.25f, false),
            Obstacle("BrokenIgloo", OType.BROKEN_IGLOO, 2.4f, 1.6f, 150, 0.25f, false),
            Obstacle("CrateStack", OType.CRATE2, 1.1f, 2, 40, 0.25f, false),
            Obstacle("Snake", OType.SNAKE, 1.2f, 0.5f, 100, 0.25f, true, go => Make.Animated(go, Attack("Snake")), typeof(SnakeSequence)),
            Obstacle("Eskimo", OType.ESKIMO, 1, 1.8f, 120, 0.25f, false, go =>
            {
                // The throw lets go of the net halfway.
                Make.Animated(go, new RuntimeAnimatorController("Eskimo").State("Idle", 1f, loop: true).State("Throw", 1f)
                    .State("Thrown", 1f, loop: true).When("Idle", "Throw", "Throw", true).AtEnd("Throw", "Thrown")
                    .Key("Throw", 0.5f, "canThrowNet", true));
                go.GetComponent<EskimoSequence>().net = net;
            }, typeof(EskimoSequence)),
            Obstacle("Skua", OType.SKUA, 1.2f, 0.9f, 120, 0.25f, true, go =>
            {
                go.GetComponent<ObstacleOptions>().checkSlide = true;
                go.GetComponent<ObstacleOptions>().dangerIcon = dangerIcon;
                Make.Animated(go, new RuntimeAnimatorController("Skua").State("Fly", 0.5f, loop: true).State("FlyDown", 0.7f, "FlyDown", true)
                    .State("FlyAway", 0.5f, loop: true).When("Fly", "FlyDown", "InitialAttack", true).When("FlyDown", "FlyAway", "Finish", true));
            }, typeof(MoveWithLevel), typeof(SkuaController)),
            Obstacle("Snowball", OType.SNOW_BALL, 1.2f, 1.2f, 80, 0.25f, true,
                go => Make.Animated(go, new RuntimeAnimatorController("Snowball").State("Roll", 0.5f, loop: true)), typeof(SnowballController)),
            Obstacle("BearTrap", OType.BEAR_TRAP, 1, 0.4f, 100, 0.25f, true, go =>
            {
                // playSound is set 0.2 of the way into Attack.
                Make.Animated(go, Attack("BearTrap").Key("Attack", 0.2f, "playSound", true));
                go.GetComponent<BearTrapController>().bearTrap = Make.Sound("BearTrapSnap");
            }, typeof(BearTrapController)),
            Spider("SpiderBlue", OType.SPIDER_BLUE),
            Spider("SpiderGreen", OType.SPIDER_GREEN),
            Spider("SpiderPink", OType.SPIDER_PINK),
        };
    }

    // An obstacle on a block: its art and trigger stand on the surface, with its own kinematic body
    // so that broken ice notices it.
    static GameObject Obstacle(string name, OType type, float width, float height, float unlockAt, float probability, bool trip,
        Action<GameObject> fill = null, params Type[] scripts)
    {
        var types = new List<Type> { typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(Obstacle), typeof(ObstacleOptions) };
        // Extra scripts such as SnakeSequence are added on top of the four base components.
        types.AddRange(scripts);
        return Make.Prefab(name, go =>
        {
            go.GetComponent<Rigidbody2D>().isKinematic = true;
            Hazard(go, name, width, height, trip);
            // An obstacle counts as big when either side exceeds 1.5: BigRock (1.6 × 1.4), Snowman
            // (1 × 1.8) and WaterPuddle (1.6 wide) are big, while Crate (1 × 1) is not. Then fill
            // runs last, so it can override these defaults, such as checkSlide.
            Tune(go.GetComponent<Obstacle>(), type, unlockAt, probability, height > 1.5f || width > 1.5f);
            fill?.Invoke(go);
        }, types.ToArray());
    }

    static void Hazard(GameObject go, string name, float width, float height, bool trip)
    {
        go.tag = "Obstacle";
        // With the pivot at Lift/height, the sprite's bottom lies Lift below the origin, on the
        // surface. For Crate, the pivot is 0.5, and the box, centred on the origin, spans from
        // 0.05 to 0.95 above the surface.
        go.GetComponent<SpriteRenderer>().sprite = Shape(name, width, height, 0.5f, Lift / height);
        Make.Box(go, width * 0.8f, height * 0.9f, true).offset = new Vector2(0, height / 2 - Lift);
        var options = go.GetComponent<ObstacleOptions>();
        // Exactly one of kill and trip is set.
        options.killPenguin = !trip;
        options.tripPenguin = trip;
        options.BlowUpParticle = blowUp;
        options.destroySound = Make.Sound("ObstacleHit");
    }

    static void Tune(Obstacle obstacle, OType type, float unlockAt, float probability, bool big)
    {
        obstacle.type = type;
        obstacle.probability = probability;
        // The cap is double the start: 0.25 gives 0.5.
        obstacle.maxProbability = probability * 2;
        obstacle.probabilityIncrease = probability;
        obstacle.probabilityIncreaseBlocks = 3000;
        obstacle.SpaceBetweenObstacles = 0;
        obstacle.SpaceAfterObstacles = big ? 1 : 0;
        // An unlock distance of 0 makes the obstacle spawnable at once. Any other distance leaves
        // it off until canSpawnDistance.
        obstacle.canSpawn = unlockAt > 0 ? ObstacleInformation.OConstants.FALSE : ObstacleInformation.OConstants.TRUE;
        obstacle.canSpawnDistance = unlockAt;
        // Only obstacles that are not big may be flipped.
        obstacle.FlipX = !big;
    }

    // A cave spider hangs from a thread above the block and drops to head height; the fall moves it.
    static GameObject Spider(string name, OType type)
    {
        return Make.Prefab(name, go =>
        {
            go.GetComponent<Rigidbody2D>().isKinematic = true;
            // Spiders unlock at 100 with probability 0.5, and they are not big, so they may flip.
            Tune(go.GetComponent<Obstacle>(), type, 100, 0.5f, false);
            go.GetComponent<Obstacle>().OnlyCave = ObstacleInformation.OConstants.TRUE;
            // The root has no SpriteRenderer. The art, the trigger and the options are on this
            // child, which Hazard fills.
            GameObject spider = Make.Obj("Spider", go.transform, typeof(SpriteRenderer), typeof(ObstacleOptions), typeof(SpiderSequence));
            Hazard(spider, name, 0.8f, 0.8f, false);
            spider.GetComponent<ObstacleOptions>().checkSlide = true;
            Make.Animated(spider, new RuntimeAnimatorController(name).State("Hang", 1f, loop: true).State("Fall", 0.4f)
                .State("Dangle", 1f, loop: true).When("Hang", "Fall", "Fall", true).AtEnd("Fall", "Dangle")
                .Key("Fall", 0.5f, "localPosition", new Vector3(0, 1.8f, 0)).Key("Fall", 1f, "localPosition", new Vector3(0, 0.6f, 0)));
        }, typeof(Rigidbody2D), typeof(Obstacle));
    }

    // PowerUpSpawner's spawn points and the coins and fish. PowerUpSpawner comes before CoinSpawner:
    // CoinSpawner's Start copies the positions PowerUpSpawner's Start reads.
    static void Pickups(Transform t)
    {
        GameObject pickups = Make.Obj("Pickups", t, typeof(PowerUpInformation), typeof(PowerUpSpawner), typeof(CoinSpawner));
        var spawner = pickups.GetComponent<PowerUpSpawner>();
        GameObject Point(string name, float y) => Make.Obj(name, pickups.transform, new Vector3(SpawnX, y, 0));
        // Land points sit 1, 3 and 4.5 above the surface. Water points sit 2, 5 and 8 below the
        // water line.
        spawner.LandSpawners = new[] { Point("LandSpawner0", FloorTop + 1), Point("LandSpawner1", FloorTop + 3), Point("LandSpawner2", FloorTop + 4.5f) };
        spawner.WaterSpawners = new[] { Point("WaterSpawner0", WaterLine - 2), Point("WaterSpawner1", WaterLine - 5), Point("WaterSpawner2", WaterLine - 8) };
        spawner.LandSpecialSpawners = Point("LandSpecialSpawner", FloorTop + 2.5f);
        spawner.WaterSpecialSpawners = Point("WaterSpecialSpawner", WaterLine - 6);

        var coins = pickups.GetComponent<CoinSpawner>();
        // Values rise from 1 for a coin to 3 and 5 for fish, with 25 and 20 for the non-stackable
        // ones.
        coins.InitialCoins = new[] { Coin("Coin", CoinSettings.FISH_TYPE.NONE, 1, 0.5f, 0.5f) };
        coins.SecondCoins = new[] { Coin("RedFish", CoinSettings.FISH_TYPE.RED, 3, 0.7f, 0.4f), Coin("BlueFish", CoinSettings.FISH_TYPE.BLUE, 3, 0.7f, 0.4f) };
        coins.ThirdCoins = new[] { Coin("GreenFish", CoinSettings.FISH_TYPE.GREEN, 5, 0.7f, 0.4f), Coin("PinkFish", CoinSettings.FISH_TYPE.PINK, 5, 0.7f, 0.4f) };
        coins.NonStackableCoins = new[] { Coin("BigFish", CoinSettings.FISH_TYPE.BIG, 25, 1.4f, 0.8f), Coin("GoldBag", CoinSettings.FISH_TYPE.NONE, 20, 0.8f, 0.8f) };
    }

    // Coins and fish move by their transform, without a body, so that the water trigger leaves them be.
    static GameObject Coin(string name, CoinSettings.FISH_TYPE fish, int amount, float width, float height, bool scroll = true)
    {
        return Make.Prefab(name, go =>
        {
            go.tag = "Coin";
            if (scroll) go.AddComponent<MoveWithLevel>().TransformMovement = true;
            Make.Drawn(go, name, width, height);
            // The trigger box matches the drawn size exactly.
            Make.Box(go, width, height, true);
            var coin = go.GetComponent<CoinSettings>();
            coin.myType = fish;
            coin.CoinAmount = amount;
            coin.CoinPickup = Make.Sound("CoinPickup");
            coin.BlowUpParticle = sparkle;
        }, typeof(CoinSettings));
    }

    static void WaterEnemies(Transform t)
    {
        GameObject enemies = Make.Obj("WaterObstacles", t, typeof(WaterObstacleInformation), typeof(WaterObstacleSpawner));
        // Farther out than the pickups, so that a danger icon shows a while before its enemy.
        enemies.GetComponent<WaterObstacleSpawner>().spawners = new[] { 2f, 5f, 8f }
            .Select((d, i) => Make.Obj("WaterObstacleSpawner" + i, enemies.transform, new Vector3(SpawnX + 8, WaterLine - d, 0)).transform).ToArray();

        // One controller is shared by every jellyfish. Hop returns to Swim when it ends.
        var swim = new RuntimeAnimatorController("Jellyfish").State("Swim", 1f, "Jellyfish_Swim", true).State("ANIM_JellyfishHop", 0.5f, "Jellyfish_Hop")
            .AtEnd("ANIM_JellyfishHop", "Swim");
        GameObject hopBubbles = Make.Effect("HopBubbles");
        GameObject Jellyfish(string name, WType type, float unlockAt, float probability, bool rainbow) =>
            WaterEnemy(name, type, 0.8f, 1, unlockAt, probability, rainbow, rainbow ? 100 : 10, swim, go =>
            {
                var body = go.GetComponent<Rigidbody2D>();
                // Runs after WaterEnemy made the body kinematic, turning it back into a dynamic
                // body without gravity.
                body.isKinematic = false;
                body.gravityScale = 0;
                var jelly = go.GetComponent<JellyfishController>();
                jelly.HopBubbles = hopBubbles;
                jelly.rainbow = rainbow;
                var options = go.GetComponent<ObstacleOptions>();
                options.killPenguin = false;
                // A rainbow jellyfish neither trips nor kills, and NoAddCoin is set for it. The
                // other jellyfish trip and are flagged as Jellyfish.
                options.tripPenguin = !rainbow;
                options.Jellyfish = !rainbow;
                options.NoAddCoin = rainbow;
            }, typeof(JellyfishController));

        // Attack and Relax can be entered from any state when their bool is set.
        RuntimeAnimatorController Predator(string name) => new RuntimeAnimatorController(name).State("Swim", 1f, loop: true)
            .State("Attack", 0.6f, loop: true).State("Relax", 1f, loop: true)
            .When(RuntimeAnimatorController.AnyState, "Attack", "Attack", true).When(RuntimeAnimatorController.AnyState, "Relax", "Relax", true);
        enemies.GetComponent<WaterObstacleInformation>().Obstacles = new[]
        {
            Jellyfish("PurpleJellyfish", WType.PURPLE_JELLYFISH, 0, 0.15f, false),
            Jellyfish("PinkJellyfish", WType.PINK_JELLYFISH, 0, 0.15f, false),
            Jellyfish("GreenJellyfish", WType.GREEN_JELLYFISH, 40, 0.15f, false),
            Jellyfish("BlueJellyfish", WType.BLUE_JELLYFISH, 80, 0.15f, false),
            Jellyfish("RainbowJellyfish", WType.RAINBOW_JELLYFISH, 50, 0.1f, true),
            WaterEnemy("Seal", WType.SEAL, 2, 1, 100, 0.25f, false, 40, Predator("Seal"),
                go => go.GetComponent<ObstacleOptions>().dangerIcon = dangerIcon, typeof(SealController)),
            WaterEnemy("Orca", WType.ORCA, 3, 1.4f, 200, 0.15f, true, 150, Predator("Orca"), go =>
            {
                go.GetComponent<ObstacleOptions>().orca = true;
                go.GetComponent<ObstacleOptions>().dangerIcon = dangerIcon;
            }, typeof(OrcaController)),
            // The eel waits in the sand and launches from below.
            WaterEnemy("Eel", WType.EEL, 2, 0.6f, 150, 0.2f, true, 60, new RuntimeAnimatorController("Eel").State("Hide", 1f, loop: true)
                .State("Launch", 0.5f, "Eel_Launch").State("Swim", 1f, loop: true).When("Hide", "Launch", "Launch", true).AtEnd("Launch", "Swim"), go =>
            {
                go.GetComponent<WaterObstacle>().sand = true;
                go.GetComponent<ObstacleOptions>().dangerIcon = dangerIcon;
                go.GetComponent<EelController>().myAnimator = go.GetComponent<Animator>();
            }, typeof(EelController)),
        };
    }

    static GameObject WaterEnemy(string name, WType type, float width, float height, float unlockAt, float probability, bool oneAlive,
        float cooldown, RuntimeAnimatorController animations, Action<GameObject> fill, Type controller)
    {
        return Make.Prefab(name, go =>
        {
            go.tag = "Obstacle";
            go.GetComponent<Rigidbody2D>().isKinematic = true;
            Make.Drawn(go, name, width, height);
            // The hit box is 80% of the art in both directions.
            Make.Box(go, width * 0.8f, height * 0.8f, true);
            Make.Animated(go, animations);
            var options = go.GetComponent<ObstacleOptions>();
            options.BlowUpParticle = blowUp;
            var enemy = go.GetComponent<WaterObstacle>();
            enemy.type = type;
            enemy.probability = probability;
            enemy.maxProbability = probability * 2;
            enemy.probabilityIncrease = probability;
            enemy.probabilityIncreaseBlocks = 3000;
            enemy.canSpawn = unlockAt > 0 ? WaterObstacleInformation.OConstants.FALSE : WaterObstacleInformation.OConstants.TRUE;
            enemy.canSpawnDistance = unlockAt;
            enemy.oneAlive = oneAlive;
            enemy.distanceForNewSpawn = cooldown;
            // fill is called without a null check, so every caller passes one.
            fill(go);
        }, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(WaterObstacle), typeof(MoveWithLevel), typeof(ObstacleOptions), typeof(Animator), controller);
    }

    // The sand along the bottom with its seaweed, rocks and chests; wrecks on it and drifting things
    // and fish above it; bubbles rising.
    static void SeaFloor(Transform t, GameObject bottom)
    {
        var sand = Make.Obj("SandSpawner", t, typeof(SandSpawner)).GetComponent<SandSpawner>();
        sand.BottomOfWorld = bottom;
        sand.SandFloor = Make.Prefab("SandFloor", go =>
        {
            go.GetComponent<MoveWithLevel>().TransformMovement = true;
            // Four-wide tiles, pivoted at the bottom-centre.
            go.GetComponent<SpriteRenderer>().sprite = Shape("SandFloor", 4, SandHeight, 0.5f, 0);
        }, typeof(SpriteRenderer), typeof(MoveWithLevel));
        sand.MoneyChest = Make.Prefab("MoneyChest", go =>
        {
            go.tag = "Coin";
            go.transform.localPosition = new Vector3(0, SandHeight, 0);
            go.GetComponent<SpriteRenderer>().sprite = Shape("MoneyChest", 1.2f, 0.9f, 0.5f, 0);
            // The 0.45 offset is half the 0.9 height, so the box rests on the chest's base.
            Make.Box(go, 1.2f, 0.9f, true).offset = new Vector2(0, 0.45f);
            var chest = go.GetComponent<CoinSettings>();
            chest.OpenedChest = Shape("MoneyChestOpen", 1.2f, 0.9f, 0.5f, 0);
            chest.CoinAmount = 100;
            chest.CoinPickup = Make.Sound("ChestOpen");
            chest.BlowUpParticle = sparkle;
        }, typeof(SpriteRenderer), typeof(CoinSettings));
        sand.Artifact = Make.Prefab("SandArtifact", go =>
        {
            go.transform.localPosition = new Vector3(0, SandHeight, 0);
            var artifact = go.GetComponent<SandArtifactController>();
            Sprite[] Kinds(string kind, int count, float width, float height) =>
                Enumerable.Range(0, count).Select(i => Shape(kind + i, width, height, 0.5f, 0)).ToArray();
            artifact.Seaweeds = Kinds("Seaweed", 8, 0.6f, 1.6f);
            artifact.Rocks = Kinds("SeaRock", 5, 1, 0.7f);
            artifact.Specials = Kinds("Shell", 4, 0.6f, 0.5f);
            artifact.pop = Make.Effect("SeaweedPop");
            artifact.sound = Make.Sound("SeaweedPop");
            // The prefab shows the first seaweed until the controller chooses a kind.
            go.GetComponent<SpriteRenderer>().sprite = artifact.Seaweeds[0];
            Make.Box(go, 0.6f, 1, true).offset = new Vector2(0, 0.5f);
            // Rocks turn it on.
            var options = go.GetComponent<ObstacleOptions>();
            options.enabled = false;
            options.killPenguin = false;
            options.tripPenguin = true;
            options.BlowUpParticle = blowUp;
        }, typeof(SpriteRenderer), typeof(SandArtifactController), typeof(ObstacleOptions));

        var artifacts = Make.Obj("ArtifactSpawner", t, typeof(ArtifactSpawner)).GetComponent<ArtifactSpawner>();
        artifacts.bottomOfWorld = bottom;
        artifacts.sandSpawnLength = 60;
        artifacts.waterSpawnLength = 80;
        artifacts.timeIntervals = 8;
        GameObject Wreck(string name, float width, float height) => Make.Prefab(name, go =>
        {
            go.GetComponent<MoveWithLevel>().TransformMovement = true;
            // A pivot y of -SandHeight/height puts the sprite's bottom SandHeight above the
            // origin. For Shipwreck that is -1/3 of 3, so the wreck rests on the sand's top.
            go.GetComponent<SpriteRenderer>().sprite = Shape(name, width, height, 0.5f, -SandHeight / height);
        }, typeof(SpriteRenderer), typeof(MoveWithLevel));
        artifacts.SandArtifacts = new[] { Wreck("Shipwreck", 6, 3), Wreck("Anchor", 1.2f, 1.6f), Wreck("SunkenChestRuin", 2, 1.2f) };
        GameObject Drifter(string name, float width, float height) => Make.Prefab(name, go =>
        {
            // Drifters get a kinematic body, unlike the body-less wrecks.
            go.GetComponent<Rigidbody2D>().isKinematic = true;
            Make.Drawn(go, name, width, height);
        }, typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(MoveWithLevel));
        artifacts.WaterArtifacts = new[] { Drifter("SeaTurtle", 1.4f, 0.8f), Drifter("Driftwood", 1.6f, 0.4f), Drifter("IceChunk", 1, 0.8f) };
        artifacts.WaterArtifactSpawners = new[] { Make.Obj("WaterArtifactSpawner0", artifacts.transform, new Vector3(SpawnX, WaterLine - 3, 0)),
            Make.Obj("WaterArtifactSpawner1", artifacts.transform, new Vector3(SpawnX, WaterLine - 7, 0)) };
        var fishSwim = new RuntimeAnimatorController("Fish").State("Wiggle", 1f, loop: true).State("Straight", 1f, loop: true)
            .When("Wiggle", "Straight", "Straight", true);
        GameObject Fish(string name, float width, float height) => Make.Prefab(name, go =>
        {
            go.GetComponent<Rigidbody2D>().isKinematic = true;
            // The animator and art go on a child Swimmer, so the wiggle plays while the root
            // moves.
            Make.Animated(Make.Obj("Swimmer", go.transform), fishSwim).gameObject.AddComponent<SpriteRenderer>().sprite = Make.Art(name, width, height);
        }, typeof(Rigidbody2D), typeof(MoveWithLevel));
        artifacts.fishes = new[] { Fish("FishSchool", 2, 1), Fish("Cod", 0.9f, 0.4f), Fish("Puffer", 0.6f, 0.6f) };
        artifacts.fishSpawners = new[] { Make.Obj("FishSpawner0", artifacts.transform, new Vector3(SpawnX, WaterLine - 4, 0)),
            Make.Obj("FishSpawner1", artifacts.transform, new Vector3(SpawnX, WaterLine - 9, 0)) };

        var bubbles = Make.Obj("BubbleSpawner", t, typeof(BubbleSpawner)).GetComponent<BubbleSpawner>();
        bubbles.Bubbles = Make.Effect("Bubbles", 1.5f);
        bubbles.spawners = new[] { -9f, 4f }
            .Select((x, i) => Make.Obj("BubblePoint" + i, bubbles.transform, new Vector3(x, WorldBottom + SandHeight, 0)).transform).ToArray();
    }

    // Five strips from the far sky to the near snowdrifts, each scrolling slower the farther it is,
    // with a first tile already in view.
    static void Background(Transform t)
    {
        var background = Make.Obj("Background", t, typeof(BackgroundSpawner)).GetComponent<BackgroundSpawner>();
        background.SpawnPos = Make.Obj("SpawnPos", background.transform, new Vector3(0, FloorTop, 0));
        string[] strips = { "Sky", "Mountains", "Glaciers", "Hills", "Snowdrifts" };
        float[] heights = { 13, 8, 6, 4, 2 };
        var layers = new GameObject[strips.Length][];
        for (int i = 0; i < strips.Length; i++)
        {
            // A copy of i for the lambda. A C# for loop shares one i across iterations, so
            // capturing it could see its final value.
            int layer = i;
            layers[i] = Enumerable.Range(0, 2).Select(v => Make.Prefab(strips[layer] + v, go =>
            {
                var move = go.GetComponent<MoveWithLevel>();
                move.TransformMovement = true;
                // Sky 0.1, Mountains 0.25, Glaciers 0.4, Hills 0.55, Snowdrifts 0.7.
                move.TransformMultiplier = 0.1f + 0.15f * layer;
                go.GetComponent<SpriteRenderer>().sprite = Shape(strips[layer] + v, 26, heights[layer], 0.5f, 0);
            }, typeof(SpriteRenderer), typeof(MoveWithLevel))).ToArray();
            // Tile 0 of each strip is instantiated under SpawnPos at once. LayerSpawned must
            // already have room for all five strips.
            background.LayerSpawned[i] = UnityEngine.Object.Instantiate(layers[i][0], background.SpawnPos.transform).transform;
        }
        // Layer1 is the sky and Layer5 the snowdrifts, following strips' order.
        background.Layer1 = layers[0];
        background.Layer2 = layers[1];
        background.Layer3 = layers[2];
        background.Layer4 = layers[3];
        background.Layer5 = layers[4];
    }

    // A blank sprite with its pivot at (px, py), fractions of its size: (0, 1) is the top-left corner.
    static Sprite Shape(string name, float width, float height, float px, float py)
    {
        string key = name + "@" + width + "x" + height + "@" + px + "," + py;
        if (!shapes.TryGetValue(key, out Sprite sprite))
        {
            // One unit is 100 pixels: an Icicle of 0.5 × 1 gets a 50 × 100 texture. Sizes under
            // half a pixel are raised to 1.
            int w = Math.Max(1, (int)Math.Round(width * 100)), h = Math.Max(1, (int)Math.Round(height * 100));
            sprite = Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(px, py));
            sprite.name = name;
            shapes[key] = sprite;
        }
        return sprite;
    }
}
