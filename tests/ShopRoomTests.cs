/*
 * Drives the shop, egg, present, rewarded video, links, settings, sounds, room editor, room chest
 * and roulette through the Game test host. The host launches the main scene, replays commands such
 * as "click", "drag", "call" and "ad skipped", and moves time forward with Wait. Tests then read
 * back UI state, static fields of the game's managers and PlayerPrefs. Several tests relaunch from
 * Application.persistentDataPath to check that saved state survives. The room tests share OpenPage
 * and Placed, and Placed takes a spot's item to be its first child.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopRoomTests {
    /// <summary>
    /// Panels are shown or hidden through CanvasGroup alpha, so most visibility checks compare
    /// alpha with 0 or 1.
    /// </summary>
    static CanvasGroup Group(string name) => Game.Group(name);

    // Job 20: the shop and its tabs.
    [Fact]
    public void ShopOpensOnCookiesAndSwitchesTabs() {
        Game.LaunchMain(("GOLDENTICKETS", 7));
        Game.Run("click Game_Controller.SetShop");
        // The shop opens fully visible, and the ticket label shows the seeded count of 7.
        Assert.Equal((1f, "7"), (Group("SHOP").alpha, Game.Get<Text>("goldenTicketCountText").text));
        // Cookies is the default tab, so on opening only its scroll view is visible.
        Assert.Equal((1f, 0f, 0f), (Group("cookiesScrollView").alpha, Group("trailsScrollView").alpha, Group("specialsScrollView").alpha));
        Game.Run("click trailsButton");
        Assert.Equal((0f, 1f), (Group("cookiesScrollView").alpha, Group("trailsScrollView").alpha));
        // The UI trail particles are on only while the trails tab is shown, and switching to
        // specials turns them off again.
        Assert.True(Game.Find("uiTrailParticles").activeSelf);
        Game.Run("click specialsButton");
        Assert.Equal(1, Group("specialsScrollView").alpha);
        Assert.False(Game.Find("uiTrailParticles").activeSelf);
        // Opening the specials tab clears the button's Animate flag.
        Assert.False(Game.Get<Animator>("specialsButton").bools["Animate"]);
    }

    // Job 21: specials bought with golden tickets, kept after a restart.
    [Fact]
    public void SpecialsAreBoughtWithTicketsAndStayUnlocked() {
        Game.LaunchMain(("GOLDENTICKETS", 7));
        Game.Run("click Game_Controller.SetShop", "click specialsButton");
        // Special 0 has no lock at all, so it is available from the start.
        Assert.Null(Game.Find("Lock0"));
        Assert.Equal("special cookie 2", Game.Get<Image>("SpecialImage2").sprite.name);
        // With 7 tickets Lock2 stays in place and the balance is unchanged, so that special cannot
        // be bought at this balance.
        Game.Run("click Lock2");
        Assert.NotNull(Game.Find("Lock2"));
        Assert.Equal(7, Game_Controller.GOLDENTICKETS);
        // Buying Lock1 takes the balance from 7 to 2, so it costs 5. SPECIALS1 is saved as 1 along
        // with the new balance.
        Game.Run("click Lock1");
        Assert.Null(Game.Find("Lock1"));
        Assert.Equal((1, 2), (PlayerPrefs.GetInt("SPECIALS1"), PlayerPrefs.GetInt("GOLDENTICKETS")));
        Assert.Equal(1, Game.Get<UIParticleSystem>("purchaseParticles").plays);
        Assert.True(Game.Get<AudioSource>("purchaseSound").isPlaying);
        // Selecting the bought special changes the player's sprite to it.
        Game.Run("click Special1");
        Assert.Equal("special cookie 1", Game.Get<SpriteRenderer>("Player").sprite.name);

        // Relaunching from the same data path reloads the saved unlocks: Lock1 stays gone and
        // Lock2 stays.
        Game.Launch(Application.persistentDataPath);
        Assert.Null(Game.Find("Lock1"));
        Assert.NotNull(Game.Find("Lock2"));
    }

    // Job 22: trails set the material and the particles.
    [Fact]
    public void TrailButtonsSetMaterialAndParticles() {
        // VIDEOSWATCHEDtrail_01 is seeded to 3, the count at which the video trail unlocks in the
        // next test.
        Game.LaunchMain(("VIDEOSWATCHEDtrail_01", 3));
        Game.Run("click Game_Controller.SetShop", "click trailsButton", "click Trail0");
        var trail = Game.Get<TrailRenderer>("Player");
        Assert.Equal("trail 0", trail.material.name);
        // Trail3 turns on the separate trailParticles object with its own material. Picking Trail2
        // afterwards sets its trail material and turns the particles off again.
        Game.Run("click Trail3");
        var particles = Game.Find("trailParticles");
        Assert.True(particles.activeSelf);
        Assert.Equal("trail particles 3", particles.GetComponent<ParticleSystemRenderer>().material.name);
        Game.Run("click Trail2");
        Assert.Equal("trail 2", trail.material.name);
        Assert.False(particles.activeSelf);
    }

    // Job 23: a trail unlocked by watching videos; skipped ones do not count.
    [Fact]
    public void TrailVideosCountToTheUnlock() {
        Game.LaunchMain();
        // One finished watch stores 1, and the label shows 2 still to watch, so three watches
        // unlock the trail.
        Game.Run("click Game_Controller.SetShop", "click trailsButton", "click Trail_Shop_Video");
        Assert.Equal((1, "2"), (PlayerPrefs.GetInt("VIDEOSWATCHEDtrail_01"), Game.Get<Text>("adsToWatchText").text));
        // A skipped ad does not count, and the stored total stays at 1.
        Game.Run("ad skipped", "click Trail_Shop_Video");
        Assert.Equal(1, PlayerPrefs.GetInt("VIDEOSWATCHEDtrail_01"));
        // After "ad finished", two more watches bring the total to 3. That removes the video
        // button, plays the purchase particles once, and the removal persists after a relaunch.
        Game.Run("ad finished", "click Trail_Shop_Video", "click Trail_Shop_Video");
        Assert.Null(Game.Find("Trail_Shop_Video"));
        Assert.Equal(1, Game.Get<UIParticleSystem>("purchaseParticles").plays);
        Game.Launch(Application.persistentDataPath);
        Assert.Null(Game.Find("Trail_Shop_Video"));
    }

    // Job 24: the egg costs 150 stars, fills with taps and hatches a shop character.
    [Fact]
    public void EggHatchesARandomSpecial() {
        Game.LaunchMain(("STARS", 149));
        // The egg button only works once the egg is collected, so the flag is set directly before
        // SetMenu is called.
        Egg_Manager.eggCollected = true;
        Game.Gc.SetMenu();
        // With 149 stars, one short of the price, the panel stays hidden and no stars are taken.
        Game.Run("click Egg_Manager.OpenEggPanel");
        Assert.Equal((149, 0f), (Game_Controller.STARS, Group("eggPanel").alpha));
        Game_Controller.STARS = 150;
        // At 150 the whole price is paid, leaving 0 saved in STARS, and the panel appears.
        Game.Run("click Egg_Manager.OpenEggPanel");
        Assert.Equal((0, 1f), (PlayerPrefs.GetInt("STARS"), Group("eggPanel").alpha));
        // Twenty taps fill the slider to 20 without unlocking any special. The twenty-first tap
        // hatches the egg.
        for (int i = 0; i < 20; i++) Game.Run("click Egg_Manager.Tap");
        Assert.Equal(20, Game.Get<Slider>("eggHatchSlider").value);
        Assert.True(Enumerable.Range(1, 5).All(i => PlayerPrefs.GetInt("SPECIALS" + i) == 0));
        Game.Run("click Egg_Manager.Tap");
        // Exactly one character must be the result. For 1 to 5 a SPECIALS flag of 1 marks it,
        // while character 0, which has no lock, is recognised only by the reward image. Single
        // fails if none or several match.
        int unlocked = Enumerable.Range(0, 6).Single(i => i > 0 ? PlayerPrefs.GetInt("SPECIALS" + i) == 1 : Game.Get<Image>("unlockedEggImage").sprite.name == "special cookie 0");
        Assert.Equal("special cookie " + unlocked, Game.Get<Image>("unlockedEggImage").sprite.name);
        // The reward image is shown after about two seconds, and the panel is hidden again four
        // seconds later.
        Game.Wait(2.1f);
        Assert.True(Game.Get<Image>("unlockedEggImage").enabled);
        Game.Wait(4);
        Assert.Equal(0, Group("eggPanel").alpha);
    }

    // Job 25: the present every showPresentEvery rounds reveals 100 stars.
    [Fact]
    public void PresentShowsEveryThirdRoundAndGivesStars() {
        Game.LaunchMain();
        // Each round plays one game, resets the hamburger slider and waits four seconds. The
        // button is checked hidden before each of the three rounds and must appear after the
        // third.
        for (int round = 1; round <= 3; round++) {
            Assert.Equal(0, Group("PRESENTBUTTON").alpha);
            Game.Play(1);
            Hamburger_Manager.actualSliderValue = 0;
            Game.Wait(4);
        }
        Assert.Equal(1, Group("PRESENTBUTTON").alpha);
        // Opening the present hides its button. About two seconds later 100 stars are added and
        // saved, and REVEAL is off after four more seconds.
        Game.Run("click Present_Manager.PresentButtonAction");
        Assert.Equal(0, Group("PRESENTBUTTON").alpha);
        Game.Wait(2.1f);
        Assert.Equal((100, 100), (Game_Controller.STARS, PlayerPrefs.GetInt("STARS")));
        Game.Wait(4);
        Assert.False(Game.Find("REVEAL").activeSelf);
    }

    // Job 26: the rewarded video pays LEVEL*49+128 stars; hiding the canvas opens merch once above level 1.
    [Fact]
    public void RewardedVideoPaysAndMerchShowsOnce() {
        // At LEVEL 3 a finished video pays 3*49+128 = 275 stars.
        Game.LaunchMain(("LEVEL", 3));
        Game.Run("click Game_Controller.ShowRewardedVideoPanel", "click UnityAdsButton");
        Assert.Equal(3 * 49 + 128, Game_Controller.STARS);
        Assert.Equal(0, Group("PRESENTAFTERLEVEL").alpha);
        // A skipped video pays nothing, so the total stays at 275.
        Game.Run("click Game_Controller.ShowRewardedVideoPanel", "ad skipped", "click UnityAdsButton");
        Assert.Equal(3 * 49 + 128, Game_Controller.STARS);
        // At level 3, hiding the present canvas the first time opens the merch canvas. After it is
        // closed, a second hide leaves it closed, so merch is offered once.
        Game.Run("click Game_Controller.ShowRewardedVideoPanel", "click UnityAdsButton.HidePresentCanvas");
        Assert.Equal(0, Group("PRESENTAFTERLEVEL").alpha);
        Assert.True(Game.Find("merchCanvas").activeSelf);
        Game.Run("click TeeshirtManager.ClosePanel", "click Game_Controller.ShowRewardedVideoPanel", "click UnityAdsButton.HidePresentCanvas");
        Assert.False(Game.Find("merchCanvas").activeSelf);
    }

    // Job 27: merch, rating, privacy and store links.
    [Fact]
    public void LinksOpenAndPanelsClose() {
        Game.LaunchMain();
        // Every merch link is opened before the panel is closed. Their URLs are checked in
        // Game.Log at the end.
        Game.Run("click Game_Controller.OpenMerchCanvas", "click TeeshirtManager.OpenTeeshirtLink", "click TeeshirtManager.OpenTanktopLink",
            "click TeeshirtManager.OpenMugLink", "click TeeshirtManager.OpenPhoneCaseLink", "click TeeshirtManager.ClosePanel");
        Assert.False(Game.Find("merchCanvas").activeSelf);
        // The rating panel is activated by hand so that its buttons can be clicked.
        Game.Find("ratingPanel").SetActive(true);
        Game.Run("click Rating_Panel.RateAndroid", "click Rating_Panel.ClosePanel", "click Game_Controller.SetSettings",
            "click Settings_Manager.OpenPrivacyPolicy", "click Settings_Manager.Rate", "click Game_Controller.CloseSettings", "click Game_Controller.OpenDragonGameLink");
        Assert.False(Game.Find("ratingPanel").activeSelf);
        Assert.Equal(0, Group("SETTINGS").alpha);
        // Each expected fragment only has to appear somewhere in the log written by the link calls
        // above.
        foreach (var url in new[] { "merch/teeshirt", "merch/tanktop", "merch/mug", "merch/phonecase", "privacy", "details?id=", "itms-apps://" })
            Assert.Contains(url, Game.Log);
        // Splitting the log on "details?id=" yields one more piece than there are matches. This
        // therefore asserts that exactly two such store links were opened.
        Assert.Equal(2, Game.Log.Split("details?id=").Length - 1);
    }

    // Job 28: settings toggles, saved, kept after a restart; vibration off keeps the game over quiet.
    [Fact]
    public void SettingsToggleAndPersist() {
        Game.LaunchMain();
        // Each button switches its setting off, and the music and jump volumes drop to 0.
        Game.Run("click Game_Controller.SetSettings", "click musicButton", "click soundsButton", "click vibrationButton");
        var sm = Object.FindObjectOfType<Sounds_Manager>();
        Assert.Equal((0f, 0f), (sm.BackgroundMusic.volume, sm.Jump.volume));
        // Off is saved as 10 in MUSIC, SOUNDS and VIBRATION. Turning music back on at the end
        // saves 11.
        Assert.Equal((10, 10, 10), (PlayerPrefs.GetInt("MUSIC"), PlayerPrefs.GetInt("SOUNDS"), PlayerPrefs.GetInt("VIBRATION")));
        Game.Launch(Application.persistentDataPath);
        // The Sounds_Manager is looked up again after the relaunch, so the restored volumes are
        // read from the relaunched scene.
        sm = Object.FindObjectOfType<Sounds_Manager>();
        Assert.Equal("OFF", Game.Get<Image>("musicButton").sprite.name);
        Assert.Equal((0f, 0f, false), (sm.BackgroundMusic.volume, sm.Star.volume, Settings_Manager.vibrationState));
        // A full round with vibration off must end without any "Vibrate" entry in the log.
        Game.Play(1);
        Hamburger_Manager.actualSliderValue = 0;
        Game.Wait(4);
        Assert.DoesNotContain("Vibrate", Game.Log);
        Game.Run("click Game_Controller.SetMenu", "click Game_Controller.SetSettings", "click musicButton");
        Assert.Equal((1f, 11, "ON"), (sm.BackgroundMusic.volume, PlayerPrefs.GetInt("MUSIC"), Game.Get<Image>("musicButton").sprite.name));
    }

    // Job 29: the sound events.
    [Fact]
    public void SoundsPlayAndStop() {
        Game.LaunchMain();
        var sm = Object.FindObjectOfType<Sounds_Manager>();
        // Starting the music and the button sound leaves both sources playing.
        Game.Run("call Sounds_Manager PlayBackgroundMusic", "call Sounds_Manager PlayButtonSound");
        Assert.True(sm.BackgroundMusic.isPlaying && sm.Button.isPlaying);
        // The room cookie's jump and blink sounds play on their own room sources, which are
        // checked separately from the Sounds_Manager ones.
        Game.Run("call Sounds_Manager StopBackgroundMusic", "click Game_Controller.SetRoom", "click Room_Global_Panel.DisableEditing",
            "call roomCookie PlayJumpSound", "call roomCookie PlayBlinkSound");
        Assert.False(sm.BackgroundMusic.isPlaying);
        Assert.True(Game.Get<AudioSource>("roomJumpSound").isPlaying && Game.Get<AudioSource>("roomBlinkSound").isPlaying);
    }

    // Job 30: the room, editing, its tabs and pages.
    [Fact]
    public void RoomEditingTabsAndPages() {
        Game.LaunchMain();
        Game.Run("click Game_Controller.SetRoom");
        Assert.True(Game.Find("roomCanvas").activeSelf);
        // Disabling editing hides the catalogue, clears canEdit, and shows the room cookie and the
        // enable button. Enabling reverses this and also hides the cookie's shadow.
        Game.Run("click Room_Global_Panel.DisableEditing");
        Assert.False(Game.Find("itemsContainer").activeSelf || Room_Global_Panel.canEdit);
        Assert.True(Game.Find("roomCookie").activeSelf && Game.Find("Room_Global_Panel.EnableEditing").activeSelf);
        Game.Run("click Room_Global_Panel.EnableEditing");
        Assert.True(Game.Find("itemsContainer").activeSelf && Room_Global_Panel.canEdit);
        Assert.False(Game.Find("roomCookieShadow").activeSelf || Game.Find("Room_Global_Panel.EnableEditing").activeSelf);
        // Choosing a tab shows its main page, hides the others and tints only the chosen tab
        // white.
        Game.Run("click RoomTab2");
        Assert.True(Game.Find("mainPage2").activeSelf);
        Assert.False(Game.Find("mainPage0").activeSelf);
        Assert.Equal(Color.white, Game.Get<Image>("RoomTab2").color);
        Assert.NotEqual(Color.white, Game.Get<Image>("RoomTab0").color);
        // Choosing a category swaps the main scroll view for the second one and makes that
        // category's page its content.
        Game.Run("click Category10");
        Assert.True(Game.Find("secondScrollRect").activeSelf && Game.Find("secondPage10").activeSelf);
        Assert.False(Game.Find("mainScrollRect").activeSelf || Game.Find("secondPage9").activeSelf);
        Assert.Equal("secondPage10", Game.Get<ScrollRect>("secondScrollRect").content.name);
    }

    /// <summary>
    /// Opens the room and waits 0.2 s before the tab and category clicks that expose the items the
    /// tests drag.
    /// </summary>
    static void OpenPage(int tab, int category) {
        Game.Run("click Game_Controller.SetRoom");
        Game.Wait(0.2f);
        Game.Run("click RoomTab" + tab, "click Category" + category);
    }

    /// <summary>
    /// Returns the item placed on a spot, taken as the spot's first child, or null when the spot is
    /// empty.
    /// </summary>
    static GameObject Placed(string spot) {
        var t = Game.Find(spot).transform;
        return t.childCount > 0 ? t.GetChild(0).gameObject : null;
    }

    // Job 31: furnishing a free spot, replacing an occupied one, dropping nowhere.
    [Fact]
    public void CatalogueItemsFurnishSpots() {
        // ObjectState01 set to 1 unlocks Item0_1, which later replaces Item0_0.
        Game.LaunchMain(("ObjectState01", 1));
        OpenPage(0, 0);
        // Dropping on a free spot places a copy showing the item's sprite and turns on the item's
        // second child as a used marker. It also saves "10.0" in room0.
        Game.Run("drag Item0_0 WallSpot1");
        Assert.Equal("Wall 0.0", Placed("WallSpot1").GetComponent<Image>().sprite.name);
        Assert.True(Game.Find("Item0_0").transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal("10.0", PlayerPrefs.GetString("room0"));
        // Dropping onto an occupied spot replaces its item after a short wait. The old item's
        // marker goes off, and room0 becomes "10.1".
        Game.Run("drag Item0_1 WallSpot1");
        Game.Wait(0.1f);
        Assert.Equal("Wall 0.1", Placed("WallSpot1").GetComponent<Image>().sprite.name);
        Assert.False(Game.Find("Item0_0").transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal("10.1", PlayerPrefs.GetString("room0"));
        // Drops on a tab or on a window spot place nothing and leave Item0_0 unused. WallSpot2
        // must stay empty too.
        Game.Run("drag Item0_0 RoomTab5", "drag Item0_0 WindowSpot1");
        Assert.False(Game.Find("Item0_0").GetComponent<Dragable>().isUsed);
        Assert.Null(Placed("WallSpot2"));
        Assert.Null(Placed("WindowSpot1"));
    }

    // Job 32: moving a placed item while editing.
    [Fact]
    public void PlacedItemsMoveStayOrLeave() {
        Game.LaunchMain();
        OpenPage(0, 0);
        // Item0_0 goes on WallSpot1 and Item1_0 on WallSpot2, giving two placed items to move.
        Game.Run("drag Item0_0 WallSpot1", "click RoomTab0", "click Category1", "drag Item1_0 WallSpot2");
        Game.Wait(0.5f);
        var first = Placed("WallSpot1");
        // With canEdit false a placed item cannot be dragged away.
        Room_Global_Panel.canEdit = false;
        Host.Drag(first, Game.Find("WindowSpot1"));
        Assert.Equal(first, Placed("WallSpot1"));
        // Once editing is back on, dropping onto the occupied WallSpot2 or back onto its own spot
        // leaves the item in place, with its image visible again.
        Game.Run("click Room_Global_Panel.DisableEditing", "click Room_Global_Panel.EnableEditing");
        Host.Drag(first, Game.Find("WallSpot2"));
        Assert.Equal(first, Placed("WallSpot1"));
        Host.Drag(first, Game.Find("WallSpot1"));
        Assert.Equal(first, Placed("WallSpot1"));
        Assert.True(first.GetComponent<Image>().enabled);
        // Dropping WallSpot2's item onto the occupied WallSpot1 leaves it on WallSpot2 and saves
        // "11.0" in room1.
        Host.Drag(Placed("WallSpot2"), Game.Find("WallSpot1"));
        Assert.Equal("11.0", PlayerPrefs.GetString("room1"));

        var moved = Placed("WallSpot2");
        // Dragging Item0_1 onto a tab places nothing. WallSpot1 is then marked free by hand, so
        // the next drop is accepted although the spot still holds an item.
        Game.Run("drag Item0_1 RoomTab5");
        Game.Find("WallSpot1").GetComponent<Spot>().isOccupied = false;
        Host.Drag(moved, Game.Find("WallSpot1"));
        // Moving the item away resets its old record to "000", the same empty form the room file
        // test saves, and reparents it under WallSpot1.
        Assert.Equal("000", PlayerPrefs.GetString("room1"));
        Assert.Equal(moved.transform.parent, Game.Find("WallSpot1").transform);

        // Dropping a placed wall item on RoomTab5 deletes it within 0.4 s. Unity's overloaded ==
        // reports the destroyed object as null.
        Host.Drag(moved, Game.Find("RoomTab5"));
        Game.Wait(0.4f);
        Assert.True(moved == null);
        Game.Run("click RoomTab5", "click Category14", "drag Item14_0 GroundSpot1");
        var ground = Placed("GroundSpot1");
        // A ground item dropped on the same tab stays on its spot.
        Host.Drag(ground, Game.Find("RoomTab5"));
        Game.Wait(0.4f);
        Assert.Equal(ground, Placed("GroundSpot1"));
        // Item1_0 becomes unused again once its placed copy is gone, and no room record still
        // holds "11.0".
        Assert.False(Game.Find("Item1_0").GetComponent<Dragable>().isUsed);
        Assert.DoesNotContain("11.0", Enumerable.Range(0, 8).Select(i => PlayerPrefs.GetString("room" + i)));
    }

    // Job 33: the room comes back after a restart, secondary spots included; unlocks are restored.
    [Fact]
    public void RoomIsRestoredAfterARestart() {
        // ObjectState12 set to 1 unlocks Item1_2, which is checked after the relaunch.
        Game.LaunchMain(("ObjectState12", 1));
        OpenPage(0, 0);
        Game.Run("drag Item0_0 WallSpot1");
        Game.Wait(0.6f);
        // Item9_0 goes onto rightSpot, a secondary spot carried by the placed wall item's prefab.
        Game.Run("click RoomTab2", "click Category9", "drag Item9_0 rightSpot");
        Assert.NotNull(Placed("rightSpot"));
        // After the relaunch the room is opened again. Both placed items, the one on the secondary
        // spot included, must return, and their catalogue entries must be marked used.
        Game.Launch(Application.persistentDataPath);
        Game.Run("click Game_Controller.SetRoom");
        Game.Wait(0.5f);
        Assert.Equal("Wall 0.0", Placed("WallSpot1").GetComponent<Image>().sprite.name);
        var rightSpot = Placed("WallSpot1").GetComponent<Room_Image_Prefab>().rightSpot;
        Assert.Equal("Small 9.0", rightSpot.GetChild(0).GetComponent<Image>().sprite.name);
        Assert.True(Game.Get<Dragable>("Item0_0").isUsed && Game.Get<Dragable>("Item9_0").isUsed);
        // Item1_0 and the seeded Item1_2 can be chosen, while Item1_1 and Item0_1 stay locked.
        Assert.True(Game.Get<Button>("Item1_0").interactable && Game.Get<Button>("Item1_2").interactable);
        Assert.False(Game.Get<Button>("Item1_1").interactable || Game.Get<Button>("Item0_1").interactable);
    }

    // Job 34: the room chest unlocks a catalogue item and shows its page.
    [Fact]
    public void RoomChestUnlocksAnItemAndOpensItsPage() {
        Game.LaunchMain();
        Game_Controller.hasCollectedRoomChest = true;
        Game.Run("click Game_Controller.SetLevelsMap", "click Room_Chest_Manager.OpenRoomChestReward");
        // Opening the reward hides the levels panel and clears the chest flag.
        Assert.False(Game.Find("roomChestLevelsPanel").activeSelf || Game_Controller.hasCollectedRoomChest);
        Game.Run("click Room_Chest_Manager.OpenChest");
        // About two seconds after the chest opens, the second scroll view shows the page of the
        // category it drew.
        Game.Wait(2.1f);
        var page = Game.Get<ScrollRect>("secondScrollRect").content;
        // The category number is read from the page name, so "secondPage14" gives 14.
        int category = int.Parse(page.name.Substring("secondPage".Length));
        // The unlocked item is whichever of Item<c>_1 and Item<c>_2 has ObjectState<c><sibling
        // index> saved as 1. Single requires exactly one.
        var item = Enumerable.Range(1, 2).Select(i => Game.Find("Item" + category + "_" + i)).Single(g => PlayerPrefs.GetInt("ObjectState" + category + g.transform.GetSiblingIndex()) == 1);
        // Three minus the found item's sibling index picks the other one: index 1 gives Item<c>_2
        // and index 2 gives Item<c>_1. This relies on sibling indexes matching the name suffixes.
        var other = Game.Find("Item" + category + "_" + (3 - item.transform.GetSiblingIndex()));
        Assert.Equal(item.transform.GetChild(0).GetComponent<Image>().sprite, Game.Get<Image>("rewardImage").sprite);
        Assert.True(page.gameObject.activeSelf && Game.Find("rewardImageContainer").activeSelf);
        Game.Wait(3);
        // Opening the room closes the reward panel. After 0.2 s only the won item of the pair is
        // interactable.
        Game.Run("click Room_Chest_Manager.OpenRoom");
        Assert.False(Game.Find("roomChestRewardPanel").activeSelf);
        Assert.True(Game.Find("roomCanvas").activeSelf);
        Game.Wait(0.2f);
        Assert.True(item.GetComponent<Button>().interactable);
        Assert.False(other.GetComponent<Button>().interactable);
        // The room's tabs and categories still work after arriving from the chest.
        Game.Run("click RoomTab5", "click Category14");
        Assert.True(Game.Find("secondScrollRect").activeSelf && Game.Find("secondPage14").activeSelf);
    }

    // Job 36: the daily wheel turns to a slot drawn with the weights.
    [Fact]
    public void RouletteStopsOnAWeightedSlot() {
        Game.LaunchMain();
        var roulette = Object.FindObjectOfType<Roulette>();
        // The indexes list holds each slot from 0 to 7 as many times as its weight in probability,
        // so each slot's share of the list equals its weight.
        Assert.Equal(roulette.probability, Enumerable.Range(0, 8).Select(i => roulette.indexes.Count(x => x == i)));
        Game.Run("click Roulette.SpinRoulette");
        Game.Wait(10);
        // Ten seconds after the spin, the wheel's angle less three full turns and a 25 degree
        // offset must be a whole number of 45 degree steps between 0 and 315, one step for each of
        // the eight slots.
        float angle = roulette.transform.localEulerAngles.z - (3 * 360 + 25);
        Assert.InRange(angle, 0, 7 * 45);
        Assert.Equal(0, angle % 45);
    }
}
