/*
 * Builds the player's side of the scene at startup: the camera, the penguin with its physics,
 * outfit renderers, animator, effects and sounds, the bear, one pickup prefab per power-up, and a
 * hidden crosshair. Player runs first and fills the static fields; LinkPlayer runs later, once
 * canvas and level may exist, to parent the crosshair and give the level's PowerUpInformation the
 * pickup array. The order inside Player matters: the cover, burst and missile shared fields are
 * set before any pickup is built, because PowerUp and CannonParts copy them into each prefab when
 * called.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using PType = PowerUpInformation.PType;
using PConstants = PowerUpInformation.PConstants;

// The player's side of the main scene: the camera, the penguin with its outfit parts and animator,
// the bear, the seven power-up prefabs and the cannon's crosshair.
public static partial class MainScene
{
    // The power-up prefabs in PType order, for PowerUpInformation.Pickup.
    public static GameObject[] powerUps;
    /// <summary>
    /// Built in Player but only placed under the canvas in LinkPlayer.
    /// </summary>
    public static GameObject crosshair;

    /// <summary>
    /// Size of the penguin's box; half the height lifts its spawn point so the box bottom rests on
    /// FloorTop (1.2 / 2 = 0.6).
    /// </summary>
    const float PenguinWidth = 0.8f, PenguinHeight = 1.2f;
    // Shared by every power-up prefab.
    static GameObject powerUpCover, powerUpBurst, cannonMissile;

    /// <summary>
    /// Fills the scene's player objects and the static fields that LinkPlayer reads later.
    /// </summary>
    static partial void Player()
    {
        mainCamera = Make.Obj("Main Camera", null, new Vector3(0, 5.5f, -10), typeof(Camera), typeof(AudioListener), typeof(CameraScript));
        mainCamera.tag = "MainCamera";
        mainCamera.GetComponent<Camera>().orthographicSize = 7;

        // Must run before the next line, which reads the penguin field that Penguin sets.
        Penguin();
        mainCamera.GetComponent<CameraScript>().penguinTransform = penguin.transform;

        bear = Make.Obj("Bear", null, new Vector3(-16, FloorTop + 1.2f, 0), typeof(BearSequence));
        Make.Drawn(bear, "Bear", 3, 2.4f);
        bear.GetComponent<BearSequence>().growl = Make.Sound("BearGrowl", 1.5f);

        // Built before the pickups because PowerUp reads powerUpCover and powerUpBurst into every
        // PowerUpOptions.
        powerUpCover = Make.Prefab("PowerUpCover", c => Make.Drawn(c, "PowerUpCover", 2, 2), typeof(PowerUpBase));
        powerUpBurst = Make.Effect("PowerUpBlowUp");
        // Must precede the Cannon, Snowmobile and Submarine builders, since CannonParts copies
        // cannonMissile into each cannon.
        cannonMissile = Missile();
        powerUps = new[] { JetPack(), Bubble(), Shield(), Wings(), Snowmobile(), Cannon(), Submarine() };

        crosshair = Make.Ui("Crosshair", null, typeof(Image), typeof(Button), typeof(CrosshairController));
        crosshair.GetComponent<Image>().sprite = Make.Art("Crosshair");
        // The crosshair starts with both its image and its button off, so it neither shows nor
        // takes taps.
        crosshair.GetComponent<Image>().enabled = crosshair.GetComponent<Button>().enabled = false;
        // Makes one child image per name in this order, each switched off, and hands them to the
        // controller as an array.
        crosshair.GetComponent<CrosshairController>().images = new[] { "CrosshairRing", "CrosshairTapHint" }
            .Select(n => { GameObject i = Make.Image(n, crosshair.transform, n).gameObject; i.SetActive(false); return i; }).ToArray();
    }

    static partial void LinkPlayer()
    {
        // Without a canvas the crosshair stays at the scene root; passing false keeps its local
        // layout instead of its world position.
        if (canvas != null) crosshair.transform.SetParent(canvas, false);
        // Searching with true includes inactive children; with no level or no PowerUpInformation
        // the pickups are simply not handed over.
        PowerUpInformation info = level != null ? level.GetComponentInChildren<PowerUpInformation>(true) : null;
        if (info != null) info.Pickup = powerUps;
    }

    // Starts off-screen left on the floor; PenguinInitial walks it in when a run starts.
    static void Penguin()
    {
        // Spawn height is FloorTop + 0.6, half of PenguinHeight, so the box stands on the floor.
        penguin = Make.Obj("Penguin", null, new Vector3(-14, FloorTop + PenguinHeight / 2, 0), typeof(Rigidbody2D), typeof(AudioSource),
            typeof(PenguinState), typeof(PenguinPhysics), typeof(PenguinActions), typeof(PenguinAnimation), typeof(PenguinParticles),
            typeof(PenguinAudioController), typeof(PenguinFinal), typeof(PenguinInitial), typeof(SkinManager), typeof(SkinController));
        penguin.tag = "Player";
        var body = penguin.GetComponent<Rigidbody2D>();
        // Three times the project gravity on this body.
        body.gravityScale = 3;
        // Only vertical motion is left to physics: x and rotation are locked.
        body.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
        Make.Box(penguin, PenguinWidth, PenguinHeight);
        penguin.GetComponent<AudioSource>().playOnAwake = false;

        // The drawn penguin: the animated body with its outfit parts.
        GameObject look = Make.Obj("Body", penguin.transform);
        Transform t = look.transform;
        // Local helper: makes a child of the body at (x, y) sized w by h, using the part's name
        // both for the object and its art.
        SpriteRenderer Part(string name, float x, float y, float w, float h) => Make.Drawn(Make.Obj(name, t, new Vector3(x, y, 0)), name, w, h);
        SpriteRenderer[] bodyParts = { Part("Torso", 0, 0, 0.8f, 1.1f), Part("FlipperFront", 0.2f, 0, 0.2f, 0.5f), Part("FlipperBack", -0.2f, 0, 0.2f, 0.5f) };
        SpriteRenderer[] feetParts = { Part("FootFront", 0.15f, -0.55f, 0.3f, 0.15f), Part("FootBack", -0.15f, -0.55f, 0.3f, 0.15f) };
        SpriteRenderer head = Part("Hat", 0, 0.55f, 0.7f, 0.5f);
        // The hat and cape draw nothing until an outfit gives them a sprite.
        head.sprite = null;
        SpriteRenderer cape = Part("Cape", -0.35f, 0.1f, 0.4f, 0.9f);
        cape.sprite = null;

        var skins = penguin.GetComponent<SkinController>();
        skins.HeadController = head.gameObject;
        skins.CapeController = cape.gameObject;
        skins.Plumes = new[] { Part("PlumeLeft", -0.1f, 0.5f, 0.2f, 0.15f).gameObject, Part("PlumeRight", 0.1f, 0.5f, 0.2f, 0.15f).gameObject };
        skins.Beak = new[] { Part("Beak", 0.45f, 0.3f, 0.2f, 0.1f).gameObject };
        // Hat count taken from the SIZE member, so the two flag arrays below have one entry per
        // hat value.
        int hats = (int)PenguinItemPurchase.HatTypes.SIZE;
        // Helmets cover the beak; only small hats leave the plumes out.
        var closed = new[] { PenguinItemPurchase.HatTypes.P_HAT_MEDIEVAL_CLOSED, PenguinItemPurchase.HatTypes.P_HAT_REDRANGER,
            PenguinItemPurchase.HatTypes.P_HAT_SHARK, PenguinItemPurchase.HatTypes.P_HAT_TREX };
        var small = new[] { PenguinItemPurchase.HatTypes.P_HAT_CATEARS, PenguinItemPurchase.HatTypes.P_HAT_RIBBON, PenguinItemPurchase.HatTypes.P_HAT_VISOR };
        // Entry i is false only for the four closed hats; for example P_HAT_SHARK hides the beak,
        // any other hat keeps it.
        skins.BeakOn = Enumerable.Range(0, hats).Select(i => !closed.Contains((PenguinItemPurchase.HatTypes)i)).ToArray();
        // Entry i is true only for the three small hats, so every other hat hides the plumes.
        skins.PlumesOn = Enumerable.Range(0, hats).Select(i => small.Contains((PenguinItemPurchase.HatTypes)i)).ToArray();

        var manager = penguin.GetComponent<SkinManager>();
        manager.bodyParts = bodyParts;
        manager.feetParts = feetParts;
        string[] bodySkins = { "Skin_Anime", "Skin_BlueDress", "Skin_Clown", "Skin_ElfOutfit", "Skin_FireFighter", "Skin_JediOrder",
            "Skin_Jersey", "Skin_Karate", "Skin_Kimono", "Skin_MedievalArmor", "Skin_MilitaryOutfit", "Skin_PinkDress", "Skin_Poncho",
            "Skin_Prison", "Skin_PurpleDress", "Skin_RedRangerOutfit", "Skin_RedDress", "Skin_SamuraiOutfit", "Skin_SantaClaus",
            "Skin_SharkOutfit", "Skin_TRexOutfit", "Skin_Tuxedo", "Skin_YellowDress", "Skin_Regular" };
        string[] shoeSkins = { "Skin_Shoe_AnimeCosplay", "Skin_Shoe_Clown", "Skin_Shoe_DressShoes", "Skin_Shoe_Heels",
            "Skin_Shoe_Medieval", "Skin_Shoe_Ranger", "Skin_Shoe_Suba", "Skin_Shoe_Slippers", "Skin_Shoe_BlueSneakers",
            "Skin_Shoe_BrownSneakers", "Skin_Shoe_GreenSneakers", "Skin_Shoe_OrangeSneakers", "Skin_Shoe_PinkSneakers",
            "Skin_Shoe_TRex", "Skin_Shoe_Regular" };
        // Each skin's sprite array follows the part array's order, so a sprite's index names the
        // renderer it belongs to.
        manager.bodySkins = Skins(bodySkins, bodyParts);
        manager.shoeSkins = Skins(shoeSkins, feetParts);
        // Starting look: each part gets its regular art, named like "Skin_Regular_Torso" or
        // "Skin_Regular_FootBack".
        foreach (SpriteRenderer r in bodyParts.Concat(feetParts)) r.sprite = Make.Art("Skin_Regular_" + r.name);

        // States named as PenguinAnimation's bools, each entered from any state while its bool is set;
        // the special states are played by name.
        var controller = new RuntimeAnimatorController("Penguin").State("Run", 0.4f, loop: true).State("Jump", 0.5f)
            .State("Fall", 0.5f, loop: true).State("Dive", 0.5f).State("Slide", 0.4f, loop: true).State("Swim", 0.8f, loop: true)
            .State("Trip", 0.5f, loop: true).State("Tired", 1f, loop: true)
            .State(PenguinAnimation.ANIM_GLIDE, 1f, loop: true).State(PenguinAnimation.ANIM_SUBMARINE, 1f, loop: true);
        // Each of these eight states is reached from any state when the bool of the same name is
        // true; the glide and submarine states get no transition here.
        foreach (string s in new[] { "Run", "Jump", "Fall", "Dive", "Slide", "Swim", "Trip", "Tired" })
            controller.When(RuntimeAnimatorController.AnyState, s, s, true);
        var animation = penguin.GetComponent<PenguinAnimation>();
        animation.animatorObject = look;
        // Regular and Mad both wrap the same base controller; only Regular is put on the body
        // below.
        animation.RegularAnimator = new AnimatorOverrideController(controller) { name = "Regular" };
        animation.MadAnimator = new AnimatorOverrideController(controller) { name = "Mad" };
        Make.Animated(look, animation.RegularAnimator);

        var particles = penguin.GetComponent<PenguinParticles>();
        particles.snowTrail = Make.Effect("SnowTrail");
        particles.snowJump = Make.Effect("SnowJump");
        particles.BubbleSplash = Make.Effect("BubbleSplash");
        particles.SingleBubble = Make.Effect("SingleBubble");

        var sounds = penguin.GetComponent<PenguinAudioController>();
        sounds.groundHit = Make.Sound("PenguinLand");
        sounds.slide = Make.Sound("PenguinSlide", 1);
        sounds.jump = Make.Sound("PenguinJump");
        sounds.trip = Make.Sound("PenguinTrip");
        sounds.death = Make.Sound("PenguinDeath", 2);
        sounds.swim = Make.Sound("PenguinSwim");

        var final = penguin.GetComponent<PenguinFinal>();
        final.Body = look;
        final.DeathParticleEXPL = Make.Effect("DeathExplosion");
        final.DeathParticle = Make.Effect("DeathSpirit", 3f, true);
    }

    /// <summary>
    /// Builds one Skin per name, its sprites fetched as name + "_" + part name, e.g.
    /// "Skin_Clown_FootFront"; an empty name list gives an empty array.
    /// </summary>
    static SkinManager.Skin[] Skins(string[] names, SpriteRenderer[] parts)
    {
        return names.Select(n => new SkinManager.Skin { name = n, sprites = parts.Select(p => Make.Art(n + "_" + p.name)).ToArray() }).ToArray();
    }

    // A pickup as PowerUpSpawner instantiates it: its art, a trigger, the level's scroll, the spawn
    // settings and PowerUpOptions with the sequence; fill adds the sequence's own parts.
    static GameObject PowerUp(string name, PType type, PConstants spawner, float unlockAt, Type sequence, Action<GameObject> fill)
    {
        // The sequence type is added with the other components, so fill can fetch it with
        // GetComponent.
        return Make.Prefab(name, go =>
        {
            // The pickup moves by its transform as the level scrolls.
            go.GetComponent<MoveWithLevel>().TransformMovement = true;
            Make.Drawn(go, name, 1.2f, 1.2f);
            Make.Box(go, 1.2f, 1.2f, true);
            var settings = go.GetComponent<PowerUpSettings>();
            settings.type = type;
            // Every pickup shares the same spawn-chance values: 0.2 to start, 0.5 maximum, 0.1
            // step, 100 for the step's block count.
            settings.probability = 0.2f;
            settings.maxProbability = 0.5f;
            settings.probabilityIncrease = 0.1f;
            settings.probabilityIncreaseBlocks = 100;
            // A positive unlockAt locks the pickup and stores that distance; Snowmobile passes 300
            // and starts FALSE, JetPack passes 0 and starts TRUE.
            settings.canSpawn = unlockAt > 0 ? PConstants.FALSE : PConstants.TRUE;
            settings.canSpawnDistance = unlockAt;
            settings.spawnerType = spawner;
            var options = go.GetComponent<PowerUpOptions>();
            options.myType = type;
            options.BlowUpParticle = powerUpBurst;
            options.Cover = powerUpCover;
            options.pickSound = Make.Sound("PowerUpPick");
            // Runs last, after the shared settings, so the sequence's own parts are added onto a
            // finished pickup.
            fill(go);
        }, typeof(MoveWithLevel), typeof(PowerUpSettings), typeof(PowerUpOptions), sequence);
    }

    static GameObject JetPack()
    {
        return PowerUp("JetPack", PType.JET_PACK, PConstants.LAND, 0, typeof(JetPackSequence), go =>
        {
            // The pickup gets its own looping engine source, which does not start by itself.
            var source = go.AddComponent<AudioSource>();
            source.clip = Make.Sound("JetPackEngine", 2);
            source.loop = true;
            source.playOnAwake = false;
            var jet = go.GetComponent<JetPackSequence>();
            // The takeoff plays until the fly state, which JetPackSequence waits for.
            jet.myAnims = Make.Animated(Make.Obj("JetPackAnims", go.transform), new RuntimeAnimatorController("JetPack")
                .State("Idle", 1f, loop: true).State("ANIM_TakeOff", 1f).State("ANIM_JetPackFly", 0.5f, loop: true)
                .When("Idle", "ANIM_TakeOff", "TakeOff", true).AtEnd("ANIM_TakeOff", "ANIM_JetPackFly"));
            // Placed under the animated child, so the penguin's seat point follows the jet pack's
            // animation.
            jet.penguinPos = Make.Obj("PenguinPos", jet.myAnims.transform).transform;
            jet.ParticleSpawner = Make.Obj("ParticleSpawner", jet.myAnims.transform, new Vector3(-0.3f, -0.7f, 0));
            jet.fire1 = Make.Effect("JetFireStart", 1f, true);
            jet.fire2 = Make.Effect("JetFireFly", 1f, true);
            jet.MissFire = Make.Effect("JetMissFire", 1f, true);
            jet.EndParticle = Make.Effect("JetPackEnd");
        });
    }

    static GameObject Bubble()
    {
        return PowerUp("BubblePowerUp", PType.BUBBLE, PConstants.WATER, 0, typeof(BubblePUSequence), go =>
        {
            // Grow starts when the Initiate bool is true and runs into the looping Around state
            // when it ends.
            Make.Animated(go, new RuntimeAnimatorController("BubblePowerUp").State("Idle", 1f, loop: true).State("Grow", 0.5f)
                .State("Around", 1f, loop: true).When("Idle", "Grow", "Initiate", true).AtEnd("Grow", "Around"));
            var bubble = go.GetComponent<BubblePUSequence>();
            bubble.Bubble = Make.Effect("BubbleTrail");
            bubble.BubblePop = Make.Effect("BubblePop");
        });
    }

    static GameObject Shield()
    {
        return PowerUp("Shield", PType.SHIELD, PConstants.ALL, 0, typeof(ShieldSequence), go =>
        {
            var shield = go.GetComponent<ShieldSequence>();
            shield.IceStream = Make.Effect("IceStream");
            shield.ShieldPop = Make.Effect("ShieldPop");
        });
    }

    static GameObject Wings()
    {
        return PowerUp("Wings", PType.WINGS, PConstants.LAND, 0, typeof(WingSequence),
            go => go.GetComponent<WingSequence>().EndParticle = Make.Effect("WingsEnd"));
    }

    // The pickup is the vehicle: it tilts on its own, with the seat on it and the smasher at its front.
    static GameObject Snowmobile()
    {
        return PowerUp("Snowmobile", PType.SNOW_MOBILE, PConstants.LAND, 300, typeof(SnowmobileSequence), go =>
        {
            // Draws the vehicle art at 2.4 by 0.8 over what PowerUp drew.
            Make.Drawn(go, "Snowmobile", 2.4f, 0.8f);
            go.AddComponent<SnowmobileRotation>();
            var ride = go.GetComponent<SnowmobileSequence>();
            // The seat sits back and above the vehicle's centre.
            ride.penguinPos = Make.Obj("Seat", go.transform, new Vector3(-0.3f, 0.6f, 0)).transform;
            ride.Smasher = Make.Obj("Smasher", go.transform, new Vector3(1.3f, 0.3f, 0));
            // A trigger box in front of the vehicle, switched off at build time.
            Make.Box(ride.Smasher, 0.6f, 1.4f, true);
            ride.Smasher.SetActive(false);
            // The cannon is a child object, so CannonParts adds a CannonSequence to it there.
            ride.cannon = CannonParts(Make.Obj("Cannon", go.transform, new Vector3(0.4f, 0.7f, 0)));
            ride.EndParticle = Make.Effect("SnowmobileEnd");
        });
    }

    static GameObject Cannon()
    {
        // The Cannon pickup's own CannonSequence, added by PowerUp, gets the fire points.
        return PowerUp("Cannon", PType.CANNON, PConstants.LAND, 200, typeof(CannonSequence), go => CannonParts(go));
    }

    static GameObject Submarine()
    {
        return PowerUp("Submarine", PType.SUBMARINE, PConstants.WATER, 400, typeof(SubmarineSequence), go =>
        {
            var sub = go.GetComponent<SubmarineSequence>();
            // As with the snowmobile, the cannon rides on a child near the top.
            sub.cannon = CannonParts(Make.Obj("Cannon", go.transform, new Vector3(0.3f, 0.6f, 0)));
            sub.EndParticle = Make.Effect("SubmarineEnd");
        });
    }

    // A cannon's fire points; the missile starts ahead of the penguin so that it does not hit it.
    static CannonSequence CannonParts(GameObject go)
    {
        var cannon = go.GetComponent<CannonSequence>() ?? go.AddComponent<CannonSequence>();
        // The fire point is 0.9 ahead of the cannon while the missile starts at 1.6.
        cannon.firePos = Make.Obj("FirePos", go.transform, new Vector3(0.9f, 0.2f, 0)).transform;
        cannon.missilePosition = Make.Obj("MissilePos", go.transform, new Vector3(1.6f, 0.2f, 0)).transform;
        cannon.fireExplosion = Make.Effect("CannonFire");
        cannon.EndPart = Make.Effect("CannonEnd");
        cannon.sound = Make.Sound("CannonShot");
        // Every cannon shares the one missile prefab built in Player.
        cannon.missile = cannonMissile;
        return cannon;
    }

    // Steered by the finger; without a body it meets the level's bodies (obstacles, ice), not the water.
    static GameObject Missile()
    {
        return Make.Prefab("Missile", m =>
        {
            m.tag = "Missile";
            Make.Drawn(m, "Missile", 0.8f, 0.3f);
            // The missile's box is a trigger matching its 0.8 by 0.3 art.
            Make.Box(m, 0.8f, 0.3f, true);
            var source = m.GetComponent<AudioSource>();
            source.clip = Make.Sound("MissileFlight", 3);
            // The flight sound is only loaded here and does not play on spawn.
            source.playOnAwake = false;
            var missile = m.GetComponent<MissileController>();
            missile.explosion = Make.Effect("MissileExplosion");
            missile.trail = Make.Effect("MissileTrail");
            missile.partPos = Make.Obj("TrailPos", m.transform, new Vector3(-0.4f, 0, 0)).transform;
            missile.sound = Make.Sound("MissileHit");
        }, typeof(AudioSource), typeof(MissileController));
    }
}
