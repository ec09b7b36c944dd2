/*
 * Builds the Main scene from code: the camera, the event system, the player cookie with its body
 * and effects, the level generator with its platform and chunk prefabs, and the UI panels, wiring
 * each script field the way the inspector would. Build creates objects in dependency order, so
 * each reference exists before a field takes it, and it hands the shop, settings and room to the
 * partial class's other builders. Prefab templates live under one Prefabs object, which is
 * deactivated once everything is built. Last of all the music starts and the button sound is
 * attached to every button made so far.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>The Main scene: menu, levels map, levels, shop, rewards, settings and the room, with
/// every field that the scripts follow set as the inspector would.</summary>
public static partial class MainScene {

    /// <summary>
    /// Grey marks locked or unpressed items across the scene; the two warm colours are the level
    /// controller's unlocked tints for the plain and candy themes.
    /// </summary>
    static readonly Color Locked = new Color(0.5f, 0.5f, 0.5f), Unlocked = new Color(1, 0.8f, 0.2f), UnlockedCandy = new Color(1, 0.4f, 0.8f);

    public static void Build() {
        var cam = Add<Camera>("Main Camera", null, 0, 0, "MainCamera");
        cam.transform.localPosition = new Vector3(0, 0, -10);
        Add<EventSystem>("EventSystem");
        var prefabs = Obj("Prefabs");

        var game = Obj("Game_Controller");
        // Four managers share the Game_Controller object, and they are created first because
        // almost every later block stores a reference to one of them.
        var gc = game.AddComponent<Game_Controller>();
        var chests = game.AddComponent<Chest_Manager>();
        var hearts = game.AddComponent<Hearts_Manager>();
        var eggs = game.AddComponent<Egg_Manager>();

        var SM = Add<Sounds_Manager>("Sounds_Manager");
        // Reflection gives every public AudioSource field of Sounds_Manager its own child source,
        // named after the field plus Sound, so a field called Jump gets a JumpSound object; a new
        // AudioSource field needs no change here.
        foreach (var f in typeof(Sounds_Manager).GetFields().Where(f => f.FieldType == typeof(AudioSource))) f.SetValue(SM, Sound(f.Name + "Sound", SM.transform));

        // The cookie and the world.
        var player = Obj("Player", null, 0, -3, "Player");
        var cc = player.AddComponent<Character_Controller>();
        // Body adds the Rigidbody2D and circle collider that the next lines read back, so
        // _rigidbody must be assigned after this call or it would be null.
        Body<CircleCollider2D>(player);
        player.AddComponent<SpriteRenderer>().sprite = Spr("cookie");
        var trail = player.AddComponent<TrailRenderer>();
        cc._rigidbody = player.GetComponent<Rigidbody2D>();
        cc.jumpForce = 10; cc.moveSpeed = 5; cc.springForce = 15; cc.jetpackForce = 15; cc.jetpackDuration = 3;
        cc.maxX = 2.5f; cc.moveSpeedCoef = 10; cc.SM = SM; cc.gameController = gc;
        cc.jetpack = Add<SpriteRenderer>("jetpack", player.transform);
        cc.jetpack.enabled = false;
        cc.jetpackParticles = Add<ParticleSystem>("jetpackParticles", player.transform);
        // The three star particle systems share one name, so the command host tells them apart
        // only with the #N suffix.
        cc.starsParticles = new[] { Add<ParticleSystem>("starsParticles", player.transform), Add<ParticleSystem>("starsParticles", player.transform), Add<ParticleSystem>("starsParticles", player.transform) };
        cc.fireworkSound = Sound("fireworkSound", player.transform);
        cc.levelFinishedSound = Sound("levelFinishedSound", player.transform);
        cc.chestCollectedSound = Sound("chestCollectedSound", player.transform);
        var trailParticles = Add<ParticleSystem>("trailParticles", player.transform);
        trailParticles.gameObject.AddComponent<ParticleSystemRenderer>();
        cam.gameObject.AddComponent<Camera_Controller>().Player = player;

        var bgm = Add<Background_Manager>("Background_Manager", null, 0, 0);
        bgm.gameObject.AddComponent<SpriteRenderer>();
        bgm.backgrounds = new[] { Spr("background sky"), Spr("background hills"), Spr("background candy") };

        var best = Add<Best_Manager>("Best_Manager");
        best.player = player.transform;
        best.bestSound = Sound("bestSound", best.transform);
        best.bestDistanceLine = Obj("Best", best.transform, 0, 0, "Best").transform;
        // The best-distance line gets a trigger box and the Best tag, so a contact with it arrives
        // as OnTriggerEnter2D rather than as a collision.
        Collider<BoxCollider2D>(best.bestDistanceLine.gameObject, true);

        var level = Add<Level_Controller>("Level_Controller");
        level.gameController = gc; level.backgroundManager = bgm; level.Player = player;
        level.distanceBetweenPlatforms = 2.5f; level.initialYPos = -1;
        // The order of kinds fixes each prefab's index in both platform arrays: index 0 is plain,
        // 1 is Star and so on up to 8 for Spring, and the plain and candy arrays line up index for
        // index.
        string[] kinds = { "plain", "Star", "Broken", "Enemy", "Egg", "Donut", "Ticket", "Jetpack", "Spring" };
        level.Platforms = System.Array.ConvertAll(kinds, k => Platform(prefabs.transform, k, false));
        level.candyPlatforms = System.Array.ConvertAll(kinds, k => Platform(prefabs.transform, k, true));
        // Index 0 is an ordinary chunk and index 1 is the final chunk with the Finish trigger.
        level.simplePrefabs = new[] { Chunk(prefabs.transform, false, false), Chunk(prefabs.transform, false, true) };
        level.candyPrefabs = new GameObject[8];
        // Candy chunks 0 to 6 are ordinary, and only chunk 7 is final.
        for (int i = 0; i < 8; i++) level.candyPrefabs[i] = Chunk(prefabs.transform, true, i == 7);
        // The room chest template sits under Prefabs, so it is inactive once Build ends; its box
        // is a trigger and its tag is Chest.
        level.roomChest = Obj("Chest", prefabs.transform, 0, 0, "Chest");
        Collider<BoxCollider2D>(level.roomChest, true);
        level.unlockedColor = Unlocked; level.unlockedColorCandy = UnlockedCandy;

        // The screens.
        var canvas = Obj("Canvas").transform;
        var heartsBar = Obj("HeartsBar", canvas);
        hearts.heartsCounterText = Txt("heartsCounterText", heartsBar.transform);
        hearts.timerText = Txt("timerText", heartsBar.transform);
        hearts.maxTime = 600;

        gc.levelController = level; gc.chestManager = chests; gc.Player = player; gc.bgm = bgm; gc.bestManager = best;
        gc.askForReviewAfter = 3;
        // MENU starts visible and interactive; most screens below start as hidden groups or as
        // deactivated objects.
        gc.MENU = Panel("MENU", canvas);
        gc.levelMenuText = Txt("levelMenuText", gc.MENU.transform);
        var texts = Add<Text_Manager>("Text_Manager");
        texts.StarsMenu = Txt("StarsMenu", gc.MENU.transform);
        texts.BestMenu = Txt("BestMenu", gc.MENU.transform);
        // Each button is named Class.Method after the action it triggers, and this name is what a
        // click command has to give.
        Btn("Game_Controller.SetLevelsMap", gc.MENU.transform, gc.SetLevelsMap);
        Btn("Game_Controller.SetShop", gc.MENU.transform, gc.SetShop);
        Btn("Game_Controller.SetRoom", gc.MENU.transform, gc.SetRoom);
        Btn("Game_Controller.SetSettings", gc.MENU.transform, gc.SetSettings);
        Btn("Game_Controller.OpenMerchCanvas", gc.MENU.transform, gc.OpenMerchCanvas);
        Btn("Game_Controller.OpenDragonGameLink", gc.MENU.transform, gc.OpenDragonGameLink);
        Btn("Game_Controller.ShowRewardedVideoPanel", gc.MENU.transform, gc.ShowRewardedVideoPanel);
        eggs.eggButton = Btn("Egg_Manager.OpenEggPanel", gc.MENU.transform, eggs.OpenEggPanel);
        eggs.eggButton.gameObject.SetActive(false);

        gc.GAME = Panel("GAME", canvas, false);
        texts.Score = Txt("Score", gc.GAME.transform);
        texts.Best = Txt("Best Text", gc.GAME.transform);
        texts.Stars = Txt("Stars", gc.GAME.transform);
        var meter = Add<Slider>("HamburgerSlider", gc.GAME.transform);
        meter.maxValue = 100; meter.value = 100;
        var burger = meter.gameObject.AddComponent<Hamburger_Manager>();
        burger.unfillRate = 1; burger.unfillDelay = 0.2f;
        cc.HamburgerSlider = meter;
        cc.progressionSlider = Add<Slider>("progressionSlider", gc.GAME.transform);
        cc.bestParticles = Add<UIParticleSystem>("bestParticles", gc.GAME.transform);

        gc.REVIVE = Panel("REVIVE", canvas, false);
        gc.reviveImage = Img("reviveImage", gc.REVIVE.transform);
        Btn("Game_Controller.Revive", gc.REVIVE.transform, gc.Revive);

        gc.PRESENTAFTERLEVEL = Panel("PRESENTAFTERLEVEL", canvas, false);
        gc.rewardText = Txt("rewardText", gc.PRESENTAFTERLEVEL.transform);
        gc.rewardVideoCounterImage = Img("rewardVideoCounterImage", gc.PRESENTAFTERLEVEL.transform);
        // UnityAdsButton sits on a button built with no listener of its own, and Build's last loop
        // later gives it the button sound.
        var adsButton = Btn("UnityAdsButton", gc.PRESENTAFTERLEVEL.transform).gameObject.AddComponent<UnityAdsButton>();
        adsButton.presentCanvas = gc.PRESENTAFTERLEVEL;
        Btn("UnityAdsButton.HidePresentCanvas", gc.PRESENTAFTERLEVEL.transform, adsButton.HidePresentCanvas);

        // Levels map: sixty level buttons, the chest and its spots, the room chest panel.
        gc.LEVELSMAP = Panel("LEVELSMAP", canvas, false);
        var map = gc.LEVELSMAP.transform;
        Btn("Game_Controller.SetMenu", map, gc.SetMenu);
        gc.goldenTicketLevelCount = Txt("goldenTicketLevelCount", map);
        level.levelButtonsPanel = Obj("levelButtonsPanel", map).transform;
        for (int i = 0; i < 60; i++) {
            // Buttons fill a five-column grid: x is 180 plus 180 per column and y is 200 plus 120
            // per row, so Level8 (i = 7) lands at x 540, y 320, and Level60 at x 900, y 1520.
            var b = Btn("Level" + (i + 1), level.levelButtonsPanel, null, 180 + 180 * (i % 5), 200 + 120 * (i / 5));
            // Every level starts grey with raycastTarget off, which makes the command host's click
            // refuse it until a script turns raycastTarget back on.
            b.image.color = Locked; b.image.raycastTarget = false;
            Txt("label", b.transform);
        }
        level.buttonHalo = Img("buttonHalo", map).transform;
        level.buttonHalo.gameObject.SetActive(false);
        level.levelUnlockedParticles = Add<UIParticleSystem>("levelUnlockedParticles", map);
        var spots = Obj("chestSpots", map).transform;
        chests.chestSpots = new Transform[12];
        // Twelve chest spots stand in one column at x 900, with the same y steps as the level
        // rows, so spot 11 sits at y 1520.
        for (int i = 0; i < 12; i++) chests.chestSpots[i] = Obj("chestSpot" + i, spots, 900, 200 + 120 * i).transform;
        chests.chest = Obj("chest", map);
        Img("chestShadow", chests.chest.transform); Img("chestImage", chests.chest.transform);
        chests.chestsSprite = Spr("chest");
        chests.SM = SM;
        gc.roomChestLevelsPanel = Obj("roomChestLevelsPanel", map);
        var presents = Add<Present_Manager>("Present_Manager", map);
        presents.showPresentEvery = 3; presents.SM = SM;
        presents.PRESENTBUTTON = Panel("PRESENTBUTTON", map, false);
        Btn("Present_Manager.PresentButtonAction", presents.PRESENTBUTTON.transform, presents.PresentButtonAction);
        BuildPresent(presents, canvas);

        // Level chest reward panel.
        chests.chestRewardPanel = Panel("chestRewardPanel", canvas);
        var chestPanel = chests.chestRewardPanel.transform;
        chests.chestToShake = Btn("Chest_Manager.OpenChest", chestPanel, chests.OpenChest).image;
        chests.rewardText = Obj("rewardText", chestPanel);
        chests.halo = Obj("halo", chestPanel);
        chests.chestPresentParticles = Add<UIParticleSystem>("chestPresentParticles", chestPanel);
        chests.starImage = Img("starImage", chestPanel).gameObject;
        chests.starsAmountText = Txt("starsAmountText", chests.starImage.transform);
        chests.lifeImage = Img("lifeImage", chestPanel).gameObject;
        chests.livesAmountText = Txt("livesAmountText", chests.lifeImage.transform);
        chests.goldenTicketImage = Img("goldenTicketImage", chestPanel).gameObject;
        chests.goldenTicketsAmountText = Txt("goldenTicketsAmountText", chests.goldenTicketImage.transform);
        // The chest reward panel was built as a visible group, so it is hidden only by
        // deactivating its object, together with the three reward images.
        foreach (var g in new[] { chests.starImage, chests.lifeImage, chests.goldenTicketImage, chestPanel.gameObject }) g.SetActive(false);

        // Out of hearts.
        var noLives = Add<NoMoreLivesPanel>("noMoreLivesPanel", canvas);
        hearts.noMoreLivesPanel = noLives.gameObject;
        noLives.heartsManager = hearts;
        noLives.goldenTicketsNeededText = Txt("goldenTicketsNeededText", noLives.transform);
        noLives.heartParticle = Add<UIParticleSystem>("heartParticle", noLives.transform);
        Btn("NoMoreLivesPanel.PurchaseLife", noLives.transform, noLives.PurchaseLife);
        Btn("NoMoreLivesPanel.ClosePanel", noLives.transform, noLives.ClosePanel);
        // The heart-video component sits on a button with no click listener of its own, and it
        // gets a reference back to the panel.
        Btn("OneMoreHeartVideo", noLives.transform).gameObject.AddComponent<OneMoreHeartVideo>().noMoreLivesPanel = noLives;
        noLives.gameObject.SetActive(false);

        // The interlude.
        var entracte = Panel("newEntracte", canvas, false).gameObject.AddComponent<Entracte_Animation>();
        gc.newEntracte = entracte.gameObject;
        entracte.gameController = gc; entracte.duration = 1.5f; entracte.dollSpeed = 2;
        entracte.Doll = Img("Doll", entracte.transform, 100, 300);
        entracte.Loading = Txt("Loading", entracte.transform, "LOADING");
        entracte.Cloud = Img("Cloud", entracte.transform, -600, 1500); entracte.CloudFinalPos = Img("CloudFinalPos", entracte.transform, 540, 1500);
        entracte.Donut = Img("Donut", entracte.transform, 1700, 1200); entracte.DonutFinalPos = Img("DonutFinalPos", entracte.transform, 300, 1200);
        entracte.Hamburger = Img("Hamburger", entracte.transform, -600, 900); entracte.HamburgerFinalPos = Img("HamburgerFinalPos", entracte.transform, 780, 900);
        entracte.Star = Img("Star", entracte.transform, 1700, 600); entracte.StarFinalPos = Img("StarFinalPos", entracte.transform, 540, 600);
        // The interlude's object is deactivated as well as having its group hidden.
        entracte.gameObject.SetActive(false);

        gc.ratingPanel = Add<Rating_Panel>("ratingPanel", canvas).gameObject;
        var rating = gc.ratingPanel.GetComponent<Rating_Panel>();
        Btn("Rating_Panel.RateAndroid", rating.transform, rating.RateAndroid);
        Btn("Rating_Panel.ClosePanel", rating.transform, rating.ClosePanel);
        gc.ratingPanel.SetActive(false);

        var merch = Add<TeeshirtManager>("merchCanvas", canvas);
        // The game controller and the ads button share one merch object.
        gc.merchCanvas = adsButton.merchPanel = merch.gameObject;
        merch.teeshirtLink = "https://example.com/merch/teeshirt"; merch.tanktopLink = "https://example.com/merch/tanktop";
        merch.mugLink = "https://example.com/merch/mug"; merch.phoneCaseLink = "https://example.com/merch/phonecase";
        Btn("TeeshirtManager.OpenTeeshirtLink", merch.transform, merch.OpenTeeshirtLink);
        Btn("TeeshirtManager.OpenTanktopLink", merch.transform, merch.OpenTanktopLink);
        Btn("TeeshirtManager.OpenMugLink", merch.transform, merch.OpenMugLink);
        Btn("TeeshirtManager.OpenPhoneCaseLink", merch.transform, merch.OpenPhoneCaseLink);
        Btn("TeeshirtManager.ClosePanel", merch.transform, merch.ClosePanel);
        merch.gameObject.SetActive(false);

        var roulette = Add<Roulette>("dailyRewardGO", canvas);
        gc.dailyRewardGO = roulette.gameObject;
        // Eight roulette weights sum to 100: 30 + 20 + 15 + 10 + 10 + 5 + 5 + 5.
        roulette.probability = new[] { 30, 20, 15, 10, 10, 5, 5, 5 };
        Btn("Roulette.SpinRoulette", roulette.transform, roulette.SpinRoulette);
        roulette.gameObject.SetActive(false);

        // Ads.
        gc.adManager = Add<AdManager_UAds>("AdManager_UAds");
        gc.revive_Video = Add<Revive_Video>("Revive_Video");
        gc.revive_Video.gameController = gc;
        // The revive video holds the same Rigidbody2D that the character controller received.
        gc.revive_Video.playerRigidbody = cc._rigidbody;

        // These builders run in this order because BuildRoom finds the Settings_Manager that
        // BuildSettings creates and appends two sounds to it.
        BuildShop(canvas, gc, eggs, SM, texts, player, trail, trailParticles);
        BuildSettings(canvas, gc, SM);
        BuildRoom(canvas, gc, SM, prefabs);
        // Deactivating the holder last takes every template built under it out of the active
        // scene, including the room image prefab from BuildRoom.
        prefabs.SetActive(false);

        // As the inspector sets them: the music plays on awake and every button's On Click plays the button sound.
        SM.BackgroundMusic.Play();
        // Only buttons that exist at this point get the sound, so a button built after this loop
        // would be silent; buttons that already have listeners, such as the room chest's room
        // button, run PlayButtonSound after them.
        foreach (var b in Engine.Walk().SelectMany(t => t.gameObject.GetComponents<Button>())) b.onClick.AddListener(SM.PlayButtonSound);
    }

    /// <summary>A platform prefab: plain, Broken, with an Enemy, an egg platform, or carrying a pickup.</summary>
    static GameObject Platform(Transform holder, string kind, bool candy) {
        // Every platform prefab is named and tagged Platform; its sprite name joins an optional
        // candy prefix, the kind and the word platform, so a candy Star gives candy Star platform.
        var p = Obj("Platform", holder, 0, 0, "Platform");
        p.AddComponent<SpriteRenderer>().sprite = Spr((candy ? "candy " : "") + kind + " platform");
        Collider<BoxCollider2D>(p);
        var pb = p.AddComponent<Platform_Behavior>();
        if (kind == "Broken") {
            pb.Broken = true;
            // A broken platform gets two Piece children, 0.3 either side of centre.
            Obj("Piece", p.transform, -0.3f); Obj("Piece", p.transform, 0.3f);
        } else if (kind == "Enemy") {
            pb.Enemy = true;
            // The enemy stands 0.6 above the platform with a solid box, and a child EnemyTrigger,
            // also tagged Enemy, carries a trigger box, so one enemy can be met either as a
            // collision or as a trigger.
            var enemy = Obj("Enemy", p.transform, 0, 0.6f, "Enemy");
            enemy.AddComponent<SpriteRenderer>();
            Collider<BoxCollider2D>(enemy);
            var move = enemy.AddComponent<Enemy_Movement>();
            move.doMove = true; move.walkSpeed = 1; move.movementXmagnitude = 2;
            move.doMoveOnY = true; move.yFrequency = 90; move.movementYmagnitude = 0.5f;
            Collider<BoxCollider2D>(Obj("EnemyTrigger", enemy.transform, 0, 0, "Enemy"), true);
        } else if (kind != "plain") {
            // The pickup is named after its kind and tagged with it too, except for Jetpack and
            // Spring, whose null tag leaves the tag unset.
            var pickup = Obj(kind, p.transform, 0, 0.5f, kind == "Jetpack" || kind == "Spring" ? null : kind);
            Collider<CircleCollider2D>(pickup, true);
            if (kind == "Egg") {
                // Egg platforms are also marked by a pale tint on the platform sprite.
                pb.isEgg = true; pb.chanceAppearance = 30;
                p.GetComponent<SpriteRenderer>().color = new Color(1, 0.9f, 0.6f);
                pickup.AddComponent<Animator>();
            }
            if (kind == "Ticket") pickup.AddComponent<Animator>();
            if (kind == "Star") pickup.AddComponent<Rotate>().angle = 2;
            if (kind == "Donut" || kind == "Jetpack") pickup.AddComponent<Appearance_Chance>().appearanceChance = 60;
        }
        return p;
    }

    /// <summary>A chunk of platforms with its size; the final one carries the Finish.</summary>
    static GameObject Chunk(Transform holder, bool candy, bool final) {
        var c = Obj(final ? "FinalChunk" : "Chunk", holder);
        // Final chunks are 6 tall and the others 10, and the size is read back to place the
        // children.
        c.AddComponent<Chunk_Behavior>().size = final ? 6 : 10;
        float size = c.GetComponent<Chunk_Behavior>().size;
        for (int i = 0; i < 3; i++) {
            // Three platforms step up the chunk from the bottom, at x -1.5, 0 and 1.5 and y =
            // -size/2 + 1 + 2.5i, so a size 10 chunk puts them at -4, -1.5 and 1, and a size 6
            // chunk at -2, 0.5 and 3.
            var p = Obj("Platform", c.transform, (i - 1) * 1.5f, -size / 2 + 1 + i * 2.5f, "Platform");
            p.AddComponent<SpriteRenderer>().sprite = Spr(candy ? "candy platform" : "platform");
            Collider<BoxCollider2D>(p);
            p.AddComponent<Platform_Behavior>();
        }
        // Only final chunks get the Finish trigger, half a unit below the top edge, which is y 2.5
        // in a size 6 chunk.
        if (final) Collider<BoxCollider2D>(Obj("Finish", c.transform, 0, size / 2 - 0.5f, "Finish"), true);
        return c;
    }
}
