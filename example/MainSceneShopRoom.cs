/*
 * Builds the Main scene's shop, egg panel, present reveal, settings and decorating room as the
 * partial class's further builders, each called by Build with the objects it needs. BuildShop
 * wires the specials and trails pages with shared purchase effects, BuildSettings hands the
 * settings their buttons and sound sources, and BuildRoom lays out the catalogue tabs, pages and
 * items, the drop spots and the room chest reward. BuildRoom must run after BuildSettings, because
 * it finds the Settings_Manager and appends two sounds. Its image prefab goes under the Prefabs
 * holder, which Build deactivates afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>The Main scene's shop, egg, present, settings and room.</summary>
public static partial class MainScene {

    static void BuildShop(Transform canvas, Game_Controller gc, Egg_Manager eggs, Sounds_Manager SM, Text_Manager texts, GameObject player, TrailRenderer trail, ParticleSystem trailParticles) {
        gc.SHOP = Panel("SHOP", canvas, false);
        var shop = gc.SHOP.transform;
        Btn("Game_Controller.SetMenu", shop, gc.SetMenu);
        texts.starsShop = Txt("starsShop", shop);
        var general = Add<Shop_General_Manager>("Shop_General_Manager", shop);
        gc.shopGeneralManager = general;
        general.goldenTicketCountText = Txt("goldenTicketCountText", shop);
        general.cookiesScrollView = Panel("cookiesScrollView", shop);
        general.trailsScrollView = Panel("trailsScrollView", shop);
        general.specialsScrollView = Panel("specialsScrollView", shop);
        general.cookiesButton = Btn("cookiesButton", shop);
        general.trailsButton = Btn("trailsButton", shop);
        general.specialsButton = Btn("specialsButton", shop);
        // The specials tab button gets an Animator whose Animate flag is already set to true.
        general.specialsButton.gameObject.AddComponent<Animator>().SetBool("Animate", true);
        general.inactiveButtonColor = Locked;
        general.uiTrailParticles = new[] { Add<UIParticleSystem>("uiTrailParticles", general.trailsScrollView.transform), Add<UIParticleSystem>("uiTrailParticles", general.trailsScrollView.transform) };

        // One purchase particle system and one purchase sound serve both the specials manager and
        // the trails manager.
        var purchaseParticles = Add<UIParticleSystem>("purchaseParticles", shop);
        var purchaseSound = Sound("purchaseSound", shop);
        var specials = Add<Specials_Shop_Manager>("Specials_Shop_Manager", general.specialsScrollView.transform);
        eggs.shopManager = specials;
        specials.shopGeneralManager = general;
        specials.player = player.GetComponent<SpriteRenderer>();
        specials.purchaseParticles = purchaseParticles; specials.purchaseSound = purchaseSound;
        specials.specialsSprites = new Sprite[6];
        for (int i = 0; i < 6; i++) {
            specials.specialsSprites[i] = Spr("special cookie " + i);
            // Special slots sit in three columns, with x at 200 plus 300 per column and y at 1200
            // minus 400 per row, so Special4 lands at x 500, y 800; prices run 0, 5 and so on up
            // to 25.
            var slot = Btn("Special" + i, specials.transform, null, 200 + 300 * (i % 3), 1200 - 400 * (i / 3));
            slot.gameObject.AddComponent<Character_Shop>().price = i * 5;
            slot.image.sprite = specials.specialsSprites[i];
            // Only the first special, priced 0, starts in its full colour; the others are greyed.
            if (i > 0) slot.image.color = Locked;
            Txt("price", Img("SpecialImage" + i, slot.transform).transform);
            // A Lock button sits on each slot, and while it is active the command host's click
            // refuses the slot itself because a child button covers it.
            Btn("Lock" + i, slot.transform);
        }

        var trails = Add<Trails_Shop_Manager>("Trails_Shop_Manager", general.trailsScrollView.transform);
        trails.trailRenderer = trail; trails.trailParticles = trailParticles;
        trails.purchaseParticles = purchaseParticles; trails.purchaseSound = purchaseSound;
        trails.trailSprites = new Sprite[4];
        trails.trailMaterials = new Material[4];
        for (int i = 0; i < 4; i++) {
            trails.trailSprites[i] = Spr("trail " + i);
            trails.trailMaterials[i] = new Material("trail " + i);
            var b = Btn("Trail" + i, trails.transform, null, 200 + 200 * i, 1200);
            Img("TrailImage" + i, b.transform);
            // Only trails 2 and 3 get a Trail_Shop, and hasParticles is true for trail 3 alone,
            // though both get a particle material.
            if (i >= 2) {
                var ts = b.gameObject.AddComponent<Trail_Shop>();
                ts.hasParticles = i == 3;
                ts.particleMaterial = new Material("trail particles " + i);
            }
            if (i == 3) {
                // Trail 3 takes a video button child with a count of 3 instead of a frame image,
                // and that child also makes the command host's click refuse Trail3 itself.
                var video = Btn("Trail_Shop_Video", b.transform).gameObject.AddComponent<Trail_Shop_Video>();
                video.adsToWatchText = Txt("adsToWatchText", video.transform);
                video.videosToWatch = 3;
            }
            else Img("TrailFrame" + i, b.transform);
        }

        // The egg panel starts hidden, and its tap button is stored as eggButtonPanel, separate
        // from the menu's eggButton.
        eggs.eggPanel = Panel("eggPanel", canvas, false);
        eggs.eggButtonPanel = Btn("Egg_Manager.Tap", eggs.eggPanel.transform, eggs.Tap);
        eggs.eggHatchSlider = Add<Slider>("eggHatchSlider", eggs.eggPanel.transform);
        eggs.unlockedEggImage = Img("unlockedEggImage", eggs.eggPanel.transform);
        eggs.starsParticles = Add<UIParticleSystem>("eggStarsParticles", eggs.eggPanel.transform);
        eggs.eggSprites = new[] { Spr("egg") };
        eggs.soundsManager = SM;
        eggs.tapAmount = 20;
    }

    static void BuildPresent(Present_Manager presents, Transform canvas) {
        // The reveal panel is hidden as a group and also deactivated at the end, and its stars
        // text starts as +100.
        presents.REVEAL = Panel("REVEAL", canvas, false);
        presents.PresentToShake = Img("PresentToShake", presents.REVEAL.transform);
        presents.StarsParticles = Add<UIParticleSystem>("presentStarsParticles", presents.REVEAL.transform);
        presents.Halo = Obj("presentHalo", presents.REVEAL.transform);
        presents.StarsText = Txt("StarsText", presents.REVEAL.transform, "+100").gameObject;
        presents.REVEAL.gameObject.SetActive(false);
    }

    static void BuildSettings(Transform canvas, Game_Controller gc, Sounds_Manager SM) {
        gc.SETTINGS = Panel("SETTINGS", canvas, false);
        var s = Add<Settings_Manager>("Settings_Manager", gc.SETTINGS.transform);
        s.ONSprite = Spr("ON"); s.OFFSprite = Spr("OFF");
        s.musicButton = Btn("musicButton", s.transform);
        s.soundsButton = Btn("soundsButton", s.transform);
        s.vibrationButton = Btn("vibrationButton", s.transform);
        foreach (var b in new[] { s.musicButton, s.soundsButton, s.vibrationButton }) b.image.sprite = s.ONSprite;
        s.musicSound = SM.BackgroundMusic;
        // The settings receive six of the Sounds_Manager's sources here, and BuildRoom later
        // appends the room cookie's two.
        s.sounds = new[] { SM.Button, SM.Star, SM.Donut, SM.Defeat, SM.DrumRoll, SM.Jump };
        s.privacyPolicyLink = "https://example.com/privacy";
        s.rateUsLink = "https://example.com/rate";
        Btn("Settings_Manager.OpenPrivacyPolicy", s.transform, s.OpenPrivacyPolicy);
        Btn("Settings_Manager.Rate", s.transform, s.Rate);
        Btn("Game_Controller.CloseSettings", s.transform, gc.CloseSettings);
    }

    /// <summary>Bottom tabs in order, with how many catalogue pages each holds (the pages that
    /// Room_Chest_Manager maps to tabs).</summary>
    static readonly Spot.SpotType[] Tabs = { Spot.SpotType.Wall, Spot.SpotType.Window, Spot.SpotType.Small, Spot.SpotType.Big, Spot.SpotType.Carpet, Spot.SpotType.Ground };
    /// <summary>
    /// PagesPerTab must keep the length of Tabs, because BuildRoom indexes it by tab. Its counts
    /// add up to 15 categories, numbered 0 to 14 across the tabs: Wall holds 0 to 4, Window 5 to 8,
    /// Small 9 and 10, Big 11, Carpet 12 and 13, and Ground 14.
    /// </summary>
    static readonly int[] PagesPerTab = { 5, 4, 2, 1, 2, 1 };

    static void BuildRoom(Transform canvas, Game_Controller gc, Sounds_Manager SM, GameObject prefabs) {
        var room = Add<Room_Global_Panel>("roomCanvas", canvas);
        gc.roomCanvas = room.gameObject;
        Btn("Game_Controller.SetMenu", room.transform, gc.SetMenu);
        room.pressedColor = Color.white; room.unPressedColor = Locked;
        var unlock = room.gameObject.AddComponent<Room_Unlock_Manager>();

        var spotsPanel = Add<Spots_Panel>("spotsPanel", room.transform);
        var dragImage = Img("dragImage", room.transform);
        // The drag image starts disabled and is handed to both the spots panel and the item
        // container.
        dragImage.enabled = false;
        spotsPanel.imageToMove = dragImage.transform; spotsPanel.RGP = room;
        room.spotsParent = spotsPanel.transform;

        room.itemsContainer = Obj("itemsContainer", room.transform);
        var dic = room.itemsContainer.AddComponent<Dragable_Image_Container>();
        dic.RGP = room; dic.dragableImage = dragImage.transform; dic.spotContainer = spotsPanel.transform; dic.maxDistanceFromSpot = 150;
        room.bottomButtonsPanel = Obj("bottomButtonsPanel", room.itemsContainer.transform).transform;
        room.mainScrollRect = Add<ScrollRect>("mainScrollRect", room.itemsContainer.transform);
        room.secondScrollRect = Add<ScrollRect>("secondScrollRect", room.itemsContainer.transform);
        var mainContent = Obj("mainContent", room.mainScrollRect.transform).transform;
        var secondContent = Obj("secondContent", room.secondScrollRect.transform).transform;
        // Room_Unlock_Manager and, further down, Room_Chest_Manager both get the second scroll
        // view's content, where the category pages live.
        unlock.secondSrollView = secondContent;

        var prefab = Img("roomImagePrefab", prefabs.transform);
        prefab.gameObject.AddComponent<Dragable_Image>();
        var rip = prefab.gameObject.AddComponent<Room_Image_Prefab>();
        // The image prefab carries two secondary Small spots at x 120 and -120, and each one
        // points back at the prefab itself.
        rip.rightSpot = RoomSpot("rightSpot", prefab.transform, 120, 0, Spot.SpotType.Small, room, prefab.gameObject, true);
        rip.leftSpot = RoomSpot("leftSpot", prefab.transform, -120, 0, Spot.SpotType.Small, room, prefab.gameObject, true);
        dic.imagePrefab = prefab.gameObject;

        // category keeps counting across tabs, so page and item names are unique over the whole
        // catalogue.
        int category = 0;
        for (int t = 0; t < Tabs.Length; t++) {
            Btn("RoomTab" + t, room.bottomButtonsPanel, null, 90 + 180 * t, 100);
            var page = Obj("mainPage" + t, mainContent);
            for (int p = 0; p < PagesPerTab[t]; p++, category++) {
                Btn("Category" + category, page.transform, null, 150 + 200 * p, 300);
                var second = Obj("secondPage" + category, secondContent);
                for (int i = 0; i < 3; i++) {
                    // Each category page gets three items, named Item plus the category and index,
                    // such as Item5_0 to Item5_2.
                    var item = Btn("Item" + category + "_" + i, second.transform, null, 150 + 250 * i, 300);
                    var drag = item.gameObject.AddComponent<Dragable>();
                    // Only the first item of each Window category is a real window: Item5_0,
                    // Item6_0, Item7_0 and Item8_0.
                    drag.isRealWindow = Tabs[t] == Spot.SpotType.Window && i == 0;
                    drag.secXpos = 150;
                    item.gameObject.AddComponent<Spot>().spotType = Tabs[t];
                    // The sprite name joins the tab's enum name, the category and the item, as in
                    // Window 5.0.
                    Img("ItemImage" + category + "_" + i, item.transform).sprite = Spr(Tabs[t] + " " + category + "." + i);
                    Img("used", item.transform).gameObject.SetActive(false);
                }
            }
        }
        var count = new Dictionary<Spot.SpotType, int>();
        foreach (var (type, x, y) in new[] { (Spot.SpotType.Wall, 250, 1400), (Spot.SpotType.Wall, 830, 1400), (Spot.SpotType.Window, 540, 1650), (Spot.SpotType.Small, 250, 950),
                 (Spot.SpotType.Small, 830, 950), (Spot.SpotType.Big, 540, 1100), (Spot.SpotType.Ground, 540, 450), (Spot.SpotType.Carpet, 540, 700) }) {
            // The per-type count numbers repeated spot types: the two Wall spots become WallSpot1
            // and WallSpot2, the two Small ones become SmallSpot1 and SmallSpot2, and the rest end
            // in 1.
            count[type] = count.GetValueOrDefault(type) + 1;
            // These room spots are primary, with secondary false, unlike the two spots on the
            // image prefab.
            RoomSpot(type + "Spot" + count[type], spotsPanel.transform, x, y, type, room, prefab.gameObject, false);
        }

        room.enableEditingButton = Btn("Room_Global_Panel.EnableEditing", room.transform, room.EnableEditing).gameObject;
        room.disableEditingButton = Btn("Room_Global_Panel.DisableEditing", room.transform, room.DisableEditing).gameObject;
        var cookie = Add<Room_Cookie>("roomCookie", room.transform);
        cookie.jumpSound = Sound("roomJumpSound", cookie.transform);
        cookie.blinkSound = Sound("roomBlinkSound", cookie.transform);
        var settings = Object.FindObjectOfType<Settings_Manager>();
        // The cookie's jump and blink sources are appended, so the settings hold eight sources in
        // all.
        settings.sounds = settings.sounds.Concat(new[] { cookie.jumpSound, cookie.blinkSound }).ToArray();
        room.roomCookie = cookie.gameObject;
        room.roomCookieShadow = Img("roomCookieShadow", room.transform).gameObject;
        // The enable-editing button, the cookie and its shadow start inactive, while the
        // disable-editing button stays active.
        foreach (var g in new[] { room.enableEditingButton, room.roomCookie, room.roomCookieShadow }) g.SetActive(false);

        // The room chest manager sits on the canvas rather than in the room, so it stays active
        // when the room canvas is deactivated below.
        var rc = Add<Room_Chest_Manager>("Room_Chest_Manager", canvas);
        gc.roomChestManager = rc;
        rc.roomGlobalPanel = room; rc.SM = SM;
        rc.chestRewardPanel = Panel("roomChestRewardPanel", canvas);
        var panel = rc.chestRewardPanel.transform;
        rc.chestToShake = Btn("Room_Chest_Manager.OpenChest", panel, rc.OpenChest).image;
        rc.rewardText = Obj("roomRewardText", panel);
        rc.halo = Obj("roomHalo", panel);
        rc.chestPresentParticles = Add<UIParticleSystem>("roomChestParticles", panel);
        var roomButton = Btn("Room_Chest_Manager.OpenRoom", panel, rc.OpenRoom);
        // The room button runs OpenRoom and then the game controller's SetRoom, in the order the
        // listeners were added.
        roomButton.onClick.AddListener(gc.SetRoom);
        rc.roomButton = roomButton.gameObject;
        rc.rewardImageContainer = Obj("rewardImageContainer", panel);
        rc.rewardImage = Img("rewardImage", rc.rewardImageContainer.transform);
        rc.objectsViewportParent = secondContent;
        rc.hurraySound = Sound("hurraySound", panel);
        rc.levelsMapChest = gc.roomChestLevelsPanel;
        // The levels map's room chest panel gets the button that opens the room chest reward, and
        // both that panel and the reward panel start inactive.
        Btn("Room_Chest_Manager.OpenRoomChestReward", gc.roomChestLevelsPanel.transform, rc.OpenRoomChestReward);
        gc.roomChestLevelsPanel.SetActive(false);
        panel.gameObject.SetActive(false);
        room.gameObject.SetActive(false);
    }

    static Transform RoomSpot(string name, Transform parent, float x, float y, Spot.SpotType type, Room_Global_Panel room, GameObject prefab, bool secondary) {
        // A spot is a disabled image, so it draws nothing, and it carries a Spot holding its type,
        // whether it is secondary, the second scroll view and the image prefab.
        var image = Img(name, parent, x, y);
        image.enabled = false;
        var spot = image.gameObject.AddComponent<Spot>();
        spot.spotType = type;
        spot.isSecondary = secondary;
        spot.secondScrollView = room.secondScrollRect.transform;
        spot.imagePrefab = prefab;
        return spot.transform;
    }
}
