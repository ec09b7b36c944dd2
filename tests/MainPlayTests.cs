/*
 * Scenario tests that play the game end to end through the Game helpers: each test launches into
 * the menu with chosen saved values, moves through it with host commands (click, slide, ad),
 * Engine.Frame and Game.Wait, and checks static counters, PlayerPrefs, UI values and the printed
 * log. Several tests launch more than once, and each launch restores the scripts' statics, seeds
 * Random with 7 and points PlayerPrefs at a new data folder unless one is passed. StompEnemy and
 * EndRun are the shared steps for landing on an enemy and for finishing a run. Game.Play must come
 * before anything that needs a live level.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainPlayTests {
    /// <summary>
    /// Read afresh each time, so it follows the state after every frame or relaunch.
    /// </summary>
    static Game_Controller.GameState State => Game_Controller.state;

    // Job 5: the menu at start.
    [Fact]
    public void MenuShowsSavedTotalsLevelAndHearts() {
        // LaunchMain writes these on top of the returning-player defaults and then launches, so
        // the totals are already in the statics before any frame runs.
        Game.LaunchMain(("STARS", 12), ("BEST", 30), ("GOLDENTICKETS", 4), ("LEVEL", 2));
        Assert.Equal((12, 30, 4), (Game_Controller.STARS, Game_Controller.BEST, Game_Controller.GOLDENTICKETS));
        // A short wait lets frames fill in the menu's texts before the listing is read.
        Game.Wait(0.1f);
        string shown = Game.Shown();
        // Saved LEVEL 2 shows as level 3, the same one-step offset as in the finish test, where
        // LEVEL 1 shows Level 2; the listing writes the line break as a backslash and an n.
        Assert.Contains("levelMenuText: Level\\n3", shown);
        Assert.Contains("StarsMenu: 12", shown);
        Assert.Contains("BestMenu: Best: 30", shown);
        Assert.Contains("heartsCounterText: 5", shown);
        Assert.Contains("timerText: FULL", shown);
        Assert.False(Game.Find("Egg_Manager.OpenEggPanel").activeInHierarchy);
        // The egg panel follows eggCollected only when the menu is set again, so SetMenu is called
        // after the flag changes.
        Egg_Manager.eggCollected = true;
        Game.Gc.SetMenu();
        Assert.True(Game.Find("Egg_Manager.OpenEggPanel").activeInHierarchy);
    }

    // Job 5: a first launch gives five hearts.
    [Fact]
    public void FirstLaunchGivesFiveHearts() {
        // No HEARTS key is saved, so the stub's GetInt would answer 0; the five hearts must be
        // written by the launch itself.
        string data = Game.NewData();
        PlayerPrefs.SetInt("TUTORIAL", 42);
        Game.Launch(data);
        Assert.Equal(5, PlayerPrefs.GetInt("HEARTS"));
        Assert.Equal("5", Game.Get<Text>("heartsCounterText").text);
    }

    // Job 6: the levels map.
    [Fact]
    public void LevelsMapUnlocksUpToProgressionWithChestAndTickets() {
        // With PROGRESSION 31 the map is expected to open every level up to 32, one past the
        // progression, and to keep 33 shut.
        Game.LaunchMain(("PROGRESSION", 31), ("GOLDENTICKETS", 4));
        Game_Controller.hasCollectedRoomChest = true;
        Game.Run("click Game_Controller.SetLevelsMap");
        Assert.Equal(1, Game.Group("LEVELSMAP").alpha);
        Assert.Equal("60", Game.Find("Level60").GetComponentInChildren<Text>().text);
        var level = Game.Level;
        // Colours are compared channel by channel with no tolerance; level 30 takes the plain
        // unlocked colour and level 32 the candy one.
        Assert.Equal(level.unlockedColor, Game.Get<Image>("Level30").color);
        Assert.Equal(level.unlockedColorCandy, Game.Get<Image>("Level32").color);
        Assert.False(Game.Get<Image>("Level33").raycastTarget);
        Assert.Equal("4", Game.Get<Text>("goldenTicketLevelCount").text);
        Assert.True(Game.Find("chest").activeSelf);
        // Vector3 Equals allows up to 1e-5 of difference. Across these tests the expected chest
        // spots line up with progression divided by five, remainder dropped: 31 gives 6, 25 gives
        // 5, 20 gives 4 and 5 gives 1.
        Assert.Equal(Game.Find("chestSpot6").transform.position, Game.Find("chest").transform.position);
        Assert.True(Game.Find("roomChestLevelsPanel").activeSelf);
        // Clicking a shut level must leave the game out of the GAME state.
        Game.Run("click Level33");
        Assert.NotEqual(Game_Controller.GameState.GAME, State);
    }

    // Job 7: starting a level spends a heart and spawns it; with no hearts the panel opens.
    [Fact]
    public void StartingALevelSpendsAHeartOrOpensNoMoreLives() {
        Game.LaunchMain();
        // Play clicks through the levels map into Level1, which costs one of the five saved
        // hearts.
        Game.Play(1);
        Assert.Equal(Game_Controller.GameState.GAME, State);
        Assert.Equal(4, PlayerPrefs.GetInt("HEARTS"));
        // The camera starts at the origin, ten units back on z.
        Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
        var children = Game.Level.GetComponentsInChildren<Transform>(true);
        Assert.Contains(children, t => t.tag == "Finish");
        Assert.Contains(children, t => t.tag == "Chest");
        // The stub analytics prints the event name and then key=value pairs, which gives this
        // exact line.
        Assert.Contains("Analytics level_start level_index=1", Game.Log);
        Assert.NotNull(Game.Get<SpriteRenderer>("Background_Manager").sprite);

        // A second launch within the same test: the statics return to their start values, and a
        // fresh data folder holds zero hearts.
        Game.LaunchMain(("HEARTS", 0));
        Game.Play(1);
        Assert.True(Game.Find("noMoreLivesPanel").activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("HEARTS"));
        // With no heart, no level is built: the level object stays empty and the state stays on
        // the map.
        Assert.Equal(0, Game.Level.transform.childCount);
        Assert.Equal(Game_Controller.GameState.LEVELSMAP, State);
    }

    // Job 8: jumping, bouncing and scoring once a platform, breaking, sliding, camera, progression.
    [Fact]
    public void CookieBouncesScoresOnceAndSlidesWithinBounds() {
        Game.LaunchMain();
        Game.Play(1);
        var cookie = Game.Cookie;
        // The run starts with an upward speed of 10.
        Assert.Equal(10, cookie._rigidbody.velocity.y);
        Game.Wait(0.5f);
        float camY = Camera.main.transform.position.y, progress = cookie.progressionSlider.value;
        Assert.True(camY > 0 && progress > 0);
        Game.Wait(1f);
        // This compares against whichever value is higher, so it passes only if the camera's
        // height after another second is at least camY: the camera may rise but never drop.
        Assert.Equal(camY < Camera.main.transform.position.y ? Camera.main.transform.position.y : camY, Camera.main.transform.position.y);
        // Pickup switches on the first platform that is not Broken and returns it once it stays
        // active after a frame.
        var plain = Game.Pickup("Platform", g => !g.GetComponent<Platform_Behavior>().Broken);
        Assert.True(Game.Touch(plain));
        // The first landing scores one point and sets the upward speed back to 10.
        Assert.Equal((1, 10f), (Game_Controller.SCORE, cookie._rigidbody.velocity.y));
        // A second landing on the same platform, after the cookie has had time to come back down,
        // must not score again.
        Game.Wait(1.2f);
        Game.Touch(plain);
        Assert.Equal(1, Game_Controller.SCORE);
        Game.Wait(0.1f);
        Assert.Contains("Score: 1", Game.Shown());

        var broken = Game.Pickup("Platform", g => g.GetComponent<Platform_Behavior>()?.Broken == true);
        // Placing the cookie one unit above makes the contact a landing from above.
        cookie.transform.position = broken.transform.position + Vector3.up;
        Game.Touch(broken);
        Game.Wait(0.3f);
        // Within 0.3 s the broken platform has lost its collider, and its first child carries a
        // Rigidbody2D.
        Assert.Null(broken.GetComponent<BoxCollider2D>());
        Assert.NotNull(broken.transform.GetChild(0).GetComponent<Rigidbody2D>());

        Game.Run("slide 300");
        Assert.True(cookie.transform.position.x > 0);
        // A slide far past the edge is expected to stop exactly at -maxX.
        Game.Run("slide -20000");
        Assert.Equal(-cookie.maxX, cookie.transform.position.x);

        var level = Game.Level.transform;
        // Children are taken in height order: child 0 is the lowest, and child 30 starts switched
        // off.
        Transform lowest = level.GetChild(0), thirtyFirst = level.GetChild(30);
        Assert.False(thirtyFirst.gameObject.activeSelf);
        // With the cookie 10.5 units above the lowest platform and no speed, one frame is enough
        // for the level to remove the lowest platform and switch on the thirty-first.
        cookie.transform.position = new Vector3(0, lowest.position.y + 10.5f, 0);
        cookie._rigidbody.velocity = Vector2.zero;
        Engine.Frame();
        Assert.True(lowest == null && thirtyFirst.gameObject.activeSelf);
    }

    // Job 9: the pickups.
    [Fact]
    public void PickupsGiveTheirRewards() {
        Game.LaunchMain();
        Game.Play(1);
        var cookie = Game.Cookie;
        // A star is counted at once and destroyed a frame later.
        var star = Game.Pickup("Star");
        Game.Touch(star);
        Engine.Frame();
        Assert.Equal(1, Game_Controller.STARS);
        Assert.True(star == null);

        // A donut adds 10 to a meter at 50 but leaves an empty meter at 0. The meter is then
        // refilled to 100 so that it cannot empty and end the run during the later pickups.
        Hamburger_Manager.actualSliderValue = 50;
        Game.Touch(Game.Pickup("Donut"));
        Assert.Equal(60, Hamburger_Manager.actualSliderValue);
        Hamburger_Manager.actualSliderValue = 0;
        Game.Touch(Game.Pickup("Donut"));
        Assert.Equal(0, Hamburger_Manager.actualSliderValue);
        Hamburger_Manager.actualSliderValue = 100;

        var ticket = Game.Pickup("Ticket");
        Game.Touch(ticket);
        Assert.Equal(1, Game_Controller.GOLDENTICKETS);
        // The stub Animator keeps every SetBool value in bools, which lets the test read the
        // Animate flag.
        Assert.True(ticket.GetComponent<Animator>().bools["Animate"]);

        var egg = Game.Pickup("Egg");
        Game.Touch(egg);
        Assert.True(Egg_Manager.eggCollected);

        var chest = Game.Pickup("Chest");
        Game.Touch(chest);
        Assert.True(Game_Controller.hasCollectedRoomChest);
        Assert.True(cookie.chestCollectedSound.isPlaying);

        Game.Touch(Game.Pickup("Spring"));
        // A spring sets the upward speed to 15 and makes the cookie immune, so a side touch from
        // an enemy trigger does not end the run; the immunity is over 2.1 s later.
        Assert.Equal(15, cookie._rigidbody.velocity.y);
        Assert.False(cookie.canDie);
        Game.Touch(Game.Pickup("EnemyTrigger"));
        Assert.Equal(Game_Controller.GameState.GAME, State);
        Game.Wait(2.1f);
        Assert.True(cookie.canDie);

        // A jetpack switches the collider to a trigger and turns gravity off. After 3.1 s gravity
        // is back, but immunity lasts about two more seconds.
        Game.Touch(Game.Pickup("Jetpack"));
        Assert.True(cookie.jetpack.enabled && cookie.GetComponent<Collider2D>().isTrigger);
        Assert.Equal(0, cookie._rigidbody.gravityScale);
        Game.Wait(3.1f);
        Assert.Equal(1, cookie._rigidbody.gravityScale);
        Assert.False(cookie.canDie || cookie.jetpack.enabled);
        Game.Wait(2f);
        Assert.True(cookie.canDie);

        var best = Game.Find("Best");
        // The Best line is switched on by hand. Touching it hides it, plays its particles once and
        // starts its sound.
        best.SetActive(true);
        Game.Touch(best);
        Assert.False(best.activeSelf);
        Assert.Equal(1, Game.Get<UIParticleSystem>("bestParticles").plays);
        Assert.True(Game.Get<AudioSource>("bestSound").isPlaying);
    }

    // Job 10: the meter drains and its emptying ends the run; full again in the menu.
    [Fact]
    public void MeterDrainsAndEmptyEndsTheRun() {
        Game.LaunchMain();
        Game.Play(1);
        Game.Wait(1);
        // From a full meter, one second of play leaves 94 to 96, a drain of about five per second.
        Assert.InRange(Hamburger_Manager.actualSliderValue, 94, 96);
        Hamburger_Manager.actualSliderValue = 0;
        // An empty meter ends the run within three seconds. The stub Handheld prints Vibrate, so
        // the log shows that the vibration call was made.
        Game.Wait(3);
        Assert.NotEqual(Game_Controller.GameState.GAME, State);
        Assert.Contains("Vibrate", Game.Log);
        Game.Gc.SetMenu();
        Game.Wait(0.1f);
        var meter = Game.Get<Slider>("HamburgerSlider");
        // Back in the menu the slider is full again.
        Assert.Equal(meter.maxValue, meter.value);
    }

    /// <summary>
    /// Falls back to the host's search by name when no enemy in the level stays active after being
    /// switched on. Placing the cookie one unit above makes the touch a landing, as opposed to the
    /// side touch tested with EnemyTrigger.
    /// </summary>
    static GameObject StompEnemy() {
        var enemy = Game.Pickup("Enemy") ?? Game.Find("Enemy");
        Game.Cookie.transform.position = enemy.transform.position + Vector3.up;
        Game.Touch(enemy);
        return enemy;
    }

    // Job 11: landing on an enemy offers a revive; reviving immunises and flies; the countdown ends the run; each run has its offers.
    [Fact]
    public void LandingOnAnEnemyOffersReviveThatFliesOn() {
        Game.LaunchMain();
        Game.Play(1);
        var cookie = Game.Cookie;
        StompEnemy();
        // The offer shows the REVIVE group and freezes the cookie by making its body Static, which
        // in the stub also zeroes its speed.
        Assert.Equal(1, Game.Group("REVIVE").alpha);
        Assert.Equal(RigidbodyType2D.Static, cookie._rigidbody.bodyType);
        // The offer lasts between five and six seconds; after that the run is over.
        Game.Wait(5);
        Assert.Equal(Game_Controller.GameState.GAME, State);
        Game.Wait(1);
        Assert.NotEqual(Game_Controller.GameState.GAME, State);

        Game.Wait(2.1f);
        Game.Play(1);
        StompEnemy();
        // Right after the landing the revive button cannot be clicked yet, and the host prints
        // Nothing to click; one second later it can be clicked.
        Game.Run("click Game_Controller.Revive");
        Assert.Contains("Nothing to click", Game.Log);
        Game.Wait(1);
        Game.Run("click Game_Controller.Revive");
        Assert.Equal(0, Game.Group("REVIVE").alpha);
        // Reviving hides the offer, unfreezes the body and starts the jetpack, with immunity
        // lasting about five seconds.
        Assert.Equal(RigidbodyType2D.Dynamic, cookie._rigidbody.bodyType);
        Assert.True(cookie.jetpack.enabled);
        Assert.False(cookie.canDie);
        Game.Wait(5.1f);
        Assert.True(cookie.canDie);
        Assert.Equal(Game_Controller.GameState.GAME, State);

        // Offers are counted per run: once a full run has ended, the next run offers a revive
        // again.
        EndRun();
        Game.Play(1);
        StompEnemy();
        Assert.Equal(1, Game.Group("REVIVE").alpha);
    }

    // Job 11: two revive offers a run, then the third landing ends it with the meter full again; a side touch ends it at once.
    [Fact]
    public void ReviveIsOfferedTwiceARunAndSideTouchEndsIt() {
        Game.LaunchMain();
        Game.Play(1);
        // Each pass lands on an enemy, waits for the revive button, answers the ad as skipped,
        // clicks Revive and waits out the five-second immunity. The second pass still shows the
        // offer, so the run goes on after a skipped ad.
        for (int i = 0; i < 2; i++) {
            StompEnemy();
            Assert.Equal(1, Game.Group("REVIVE").alpha);
            Game.Wait(1);
            Game.Run("ad skipped", "click Game_Controller.Revive");
            Game.Wait(5.1f);
        }
        // The third landing gets no offer: the panel stays hidden, the rewarded-video flag is set
        // and the run ends on the next frame.
        StompEnemy();
        Assert.Equal(0, Game.Group("REVIVE").alpha);
        Assert.True(Game_Controller.canProposeRewardedVideo);
        Engine.Frame();
        Assert.NotEqual(Game_Controller.GameState.GAME, State);

        Game.Wait(3);
        // Three seconds after that ending, the static meter value is back at the slider's maximum.
        Assert.Equal(Game.Get<Slider>("HamburgerSlider").maxValue, Hamburger_Manager.actualSliderValue);
        Game.Play(1);
        var side = Game.Pickup("EnemyTrigger");
        // An enemy trigger touched from the side, with no immunity, leads straight to GAMEOVER.
        Game.Touch(side);
        Assert.Equal(Game_Controller.GameState.GAMEOVER, State);
    }

    /// <summary>Empties the meter and plays on until the run is over.</summary>
    static void EndRun(float then = 2.1f) {
        // Steps frame by frame instead of waiting a fixed time, because how soon the run ends
        // depends on the meter. The extra wait afterwards lets the game-over steps play out.
        Hamburger_Manager.actualSliderValue = 0;
        while (State == Game_Controller.GameState.GAME) Engine.Frame();
        Game.Wait(then);
    }

    // Job 12: game over resets the score, saves, shows the interlude and the map; ads and rating.
    [Fact]
    public void GameOverSavesShowsMapAndEveryFourthPlaysAnAd() {
        Game.LaunchMain();
        // Four runs in one session; the rating panel is expected from the third run on.
        for (int run = 1; run <= 4; run++) {
            Game.Play(1);
            // SCORE and STARS are set by hand so the checks can see the score reset and the stars
            // saved at game over.
            Game_Controller.SCORE = 7;
            Game_Controller.STARS = run;
            EndRun();
            Assert.Equal(0, Game_Controller.SCORE);
            Assert.Equal(run, PlayerPrefs.GetInt("STARS"));
            Assert.Equal(1, Game.Group("LEVELSMAP").alpha);
            Assert.Equal(0, Game.Level.transform.childCount);
            Assert.Equal(run >= 3, Game.Find("ratingPanel").activeSelf);
        }
        // The stub Advertisement prints Ad, the placement and the answer, so counting this text
        // (pieces minus one) counts the ads shown: exactly one over four runs, with the default
        // Finished answer.
        Assert.Equal(1, Game.Log.Split("Ad video: Finished").Length - 1);
        Assert.Contains("Video completed", Game.Log);

        Game.Play(1);
        // With the rewarded-video flag set before the run ends, the present panel shows after only
        // 0.1 s.
        Game_Controller.canProposeRewardedVideo = true;
        EndRun(0.1f);
        Assert.Equal(1, Game.Group("PRESENTAFTERLEVEL").alpha);
    }

    // Job 13: the finish: fireworks, then the next level unlocked and rewarded.
    [Fact]
    public void FinishUnlocksTheNextLevelWithReward() {
        Game.LaunchMain();
        Game.Play(1);
        var cookie = Game.Cookie;
        Game.Touch(Game.Pickup("Finish"));
        // Touching the finish starts the finish sound and the first star particles at once.
        Assert.True(cookie.levelFinishedSound.isPlaying && cookie.starsParticles[0].isPlaying);
        // Saving comes late: nothing is saved at 2.9 s, and by 4.1 s both PROGRESSION and LEVEL
        // are 1.
        Game.Wait(2.9f);
        Assert.Equal(0, PlayerPrefs.GetInt("PROGRESSION"));
        Game.Wait(1.2f);
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("PROGRESSION"), PlayerPrefs.GetInt("LEVEL")));
        Assert.Equal(Game.Level.unlockedColor, Game.Get<Image>("Level2").color);
        Assert.True(Game.Get<Image>("Level2").raycastTarget);
        Assert.True(Game.Find("buttonHalo").activeSelf);
        Assert.Equal(1, Game.Get<UIParticleSystem>("levelUnlockedParticles").plays);
        Assert.Contains("Analytics level_complete level_index=1", Game.Log);
        // The reward text is compared as one whole string.
        Assert.Equal("Reward : +177", Game.Get<Text>("rewardText").text);
        Assert.Equal("Level\n2", Game.Get<Text>("levelMenuText").text);

        // At progression 59, finishing level 60 saves 60 for both values, and the menu shows 61.
        Game.LaunchMain(("PROGRESSION", 59), ("LEVEL", 59));
        Game.Play(60);
        Game.Touch(Game.Pickup("Finish"));
        Game.Wait(4.2f);
        Assert.Equal((60, 60), (PlayerPrefs.GetInt("PROGRESSION"), PlayerPrefs.GetInt("LEVEL")));
        Assert.Equal("Level\n61", Game.Get<Text>("levelMenuText").text);
        // Relaunching on the same data folder keeps the saves, because persistentDataPath reads
        // GAME_DATA; level 60 must still start a run afterwards.
        Game.Launch(Application.persistentDataPath);
        Game.Play(60);
        Assert.Equal(Game_Controller.GameState.GAME, State);
    }

    // Job 14: the level chest every chestEveryXlevel levels, opened for stars, lives and tickets.
    [Fact]
    public void LevelChestOpensEveryFiveLevelsAndGrantsRewards() {
        // Level 5 is the first chest level. Two hearts are saved, with 500 seconds left on the
        // countdown.
        Game.LaunchMain(("PROGRESSION", 4), ("HEARTS", 2), ("HEARTSSECONDS", 500));
        Game.Play(5);
        Game.Touch(Game.Pickup("Finish"));
        Game.Wait(4.2f);
        Assert.True(Game.Find("chestRewardPanel").activeSelf);
        Assert.Equal(Game.Find("chestSpot1").transform.position, Game.Find("chest").transform.position);
        // The host clicks OpenChest on the panel, and 4.5 s covers the opening.
        Game.Run("click Chest_Manager.OpenChest");
        Game.Wait(4.5f);
        // Base of (5 × 49 + 128) × 2 = 746. The allowed band is a third either side with integer
        // division, 746 / 3 = 248, so 498 to 994 stars.
        int baseStars = (5 * 49 + 128) * 2;
        Assert.InRange(Game_Controller.STARS, baseStars - baseStars / 3, baseStars + baseStars / 3);
        Assert.InRange(Hearts_Manager.heartsCounter, 2, 4);
        Assert.InRange(Game_Controller.GOLDENTICKETS, 5, 14);
        // The granted totals must be saved at once.
        Assert.Equal(Game_Controller.STARS, PlayerPrefs.GetInt("STARS"));
        Assert.Equal(Game_Controller.GOLDENTICKETS, PlayerPrefs.GetInt("GOLDENTICKETS"));
        // The panel closes by itself within three more seconds.
        Game.Wait(3);
        Assert.False(Game.Find("chestRewardPanel").activeSelf);
    }

    // Job 14: after the chest at 20 the next comes at 25 and the chest stands at its spot.
    [Fact]
    public void ChestAfterTwentyComesAtTwentyFive() {
        Game.LaunchMain(("PROGRESSION", 19));
        var chests = Game.Gc.GetComponent<Chest_Manager>();
        // CheckForChestReward is called directly with the level numbers, without playing. The
        // panel is shut by hand between the two calls, so the second call must open it again.
        chests.CheckForChestReward(20);
        Assert.Equal(Game.Find("chestSpot4").transform.position, chests.chest.transform.position);
        Game.Find("chestRewardPanel").SetActive(false);
        chests.CheckForChestReward(25);
        Assert.True(Game.Find("chestRewardPanel").activeSelf);
        Assert.Equal(Game.Find("chestSpot5").transform.position, chests.chest.transform.position);
    }

    // Job 15: one heart every maxTime seconds, with the countdown shown; time away refills.
    [Fact]
    public void HeartsRefillOverTimeAndFromTimeAway() {
        Game.LaunchMain(("HEARTS", 3), ("HEARTSSECONDS", 2));
        // HEARTSSECONDS 2 is the time left until the next heart; after 0.1 s the timer shows
        // 00:01, counted in whole seconds.
        Game.Wait(0.1f);
        Assert.Equal("00:01", Game.Get<Text>("timerText").text);
        // Two seconds later the heart is added and saved, and the countdown restarts from ten
        // minutes, shown as 09:59.
        Game.Wait(2);
        Assert.Equal(4, Hearts_Manager.heartsCounter);
        Assert.Equal(4, PlayerPrefs.GetInt("HEARTS"));
        Assert.Equal("09:59", Game.Get<Text>("timerText").text);

        // Time away counts: 1300 seconds covers two 600-second refills, so 1 + 2 = 3. Five hours
        // away is capped at five hearts, and with five hearts already, five seconds away changes
        // nothing.
        Game.LaunchMain(("HEARTS", 1), ("EXITDATETIME", DateTime.Now.AddSeconds(-1300).ToBinary().ToString()));
        Assert.Equal(3, Hearts_Manager.heartsCounter);
        Game.LaunchMain(("HEARTS", 3), ("EXITDATETIME", DateTime.Now.AddHours(-5).ToBinary().ToString()));
        Assert.Equal(5, Hearts_Manager.heartsCounter);
        Game.LaunchMain(("HEARTSSECONDS", 2), ("EXITDATETIME", DateTime.Now.AddSeconds(-5).ToBinary().ToString()));
        Assert.Equal(("5", 5), (Game.Get<Text>("heartsCounterText").text, PlayerPrefs.GetInt("HEARTS")));
    }

    // Job 16: buying a heart for tickets at a rising price; too few tickets; the video heart.
    [Fact]
    public void NoMoreLivesSellsHeartsForTicketsOrAVideo() {
        // With no hearts, Play opens the panel instead of a level; five tickets are held and a
        // price of 2 is shown.
        Game.LaunchMain(("HEARTS", 0), ("GOLDENTICKETS", 5));
        Game.Play(1);
        Game.Wait(0.1f);
        Assert.Equal("2", Game.Get<Text>("goldenTicketsNeededText").text);
        Game.Run("click NoMoreLivesPanel.PurchaseLife");
        // Buying spends 2 tickets (5 - 2 = 3), gives one heart, closes the panel and saves the
        // next price, 3.
        Assert.Equal((1, 3, 3), (Hearts_Manager.heartsCounter, PlayerPrefs.GetInt("GOLDENTICKETS"), PlayerPrefs.GetInt("GTNEEDED")));
        Assert.False(Game.Find("noMoreLivesPanel").activeSelf);
        // With two tickets against a price of 3, the purchase does nothing.
        Game_Controller.GOLDENTICKETS = 2;
        Game.Gc.GetComponent<Hearts_Manager>().OpenNoMoreLivesPanel();
        Game.Wait(0.1f);
        Game.Run("click NoMoreLivesPanel.PurchaseLife");
        Assert.Equal((1, 2), (Hearts_Manager.heartsCounter, Game_Controller.GOLDENTICKETS));
        // The stub ad answers at once: a skipped video gives no heart, and a finished one gives
        // one.
        Game.Run("ad skipped", "click OneMoreHeartVideo");
        Assert.Equal(1, Hearts_Manager.heartsCounter);
        Game.Run("ad finished", "click OneMoreHeartVideo");
        Assert.Equal(2, Hearts_Manager.heartsCounter);
        Game.Gc.GetComponent<Hearts_Manager>().OpenNoMoreLivesPanel();
        Game.Run("click NoMoreLivesPanel.ClosePanel");
        Assert.False(Game.Find("noMoreLivesPanel").activeSelf);

        // A saved price of 25 is shown and charged as 20. Two purchases take 40 - 2 × 20 = 0
        // tickets, while the saved count still rises by one each time, from 25 to 27.
        Game.LaunchMain(("GTNEEDED", 25), ("GOLDENTICKETS", 40));
        Game.Gc.GetComponent<Hearts_Manager>().OpenNoMoreLivesPanel();
        Game.Wait(0.1f);
        Assert.Equal("20", Game.Get<Text>("goldenTicketsNeededText").text);
        Game.Run("click NoMoreLivesPanel.PurchaseLife");
        Game.Gc.GetComponent<Hearts_Manager>().OpenNoMoreLivesPanel();
        Game.Run("click NoMoreLivesPanel.PurchaseLife");
        Assert.Equal((0, 27), (Game_Controller.GOLDENTICKETS, PlayerPrefs.GetInt("GTNEEDED")));
        Assert.Equal("20", Game.Get<Text>("goldenTicketsNeededText").text);
    }

    // Job 17: the interlude slides its items in, cycles LOADING, moves the doll, fades and resets.
    [Fact]
    public void InterludeAnimatesThenFadesAndResets() {
        Game.LaunchMain();
        Game.Play(1);
        // The interlude object is fetched before the run ends so that the Cloud and Doll start
        // positions can be kept for comparison.
        var entracte = UnityEngine.Object.FindObjectOfType<Game_Controller>().newEntracte.GetComponent<Entracte_Animation>();
        Vector3 cloud = entracte.Cloud.transform.position, doll = entracte.Doll.transform.position;
        // 1.2 s after the run ends the interlude is visible, the star has reached its final spot,
        // LOADING is shown and the doll has moved right.
        EndRun(1.2f);
        Assert.Equal(1, Game.Group("newEntracte").alpha);
        Assert.Equal(entracte.StarFinalPos.transform.position, entracte.Star.transform.position);
        Assert.StartsWith("LOADING", entracte.Loading.text);
        Assert.True(entracte.Doll.transform.position.x > doll.x);
        // After 1.5 s more the interlude has faded out, stopped animating and put the cloud back
        // where it began.
        Game.Wait(1.5f);
        Assert.Equal(0, Game.Group("newEntracte").alpha);
        Assert.False(Entracte_Animation.canAnimate);
        Assert.Equal(cloud, entracte.Cloud.transform.position);
    }

    // Job 18: enemies patrol and bob, stars spin, chance hides pickups, eggs stay away once collected.
    [Fact]
    public void WorldMovesAndChanceDecides() {
        Game.LaunchMain();
        Game.Play(1);
        var enemy = Game.Pickup("Enemy").GetComponent<Enemy_Movement>();
        // Tracks the enemy's extremes over 300 frames, starting from its first position.
        float x0 = enemy.transform.position.x, y0 = enemy.transform.position.y, minX = x0, maxX = x0, minY = y0, maxY = y0;
        bool flipped = false;
        for (int i = 0; i < 300; i++) {
            Engine.Frame();
            var p = enemy.transform.position;
            (minX, maxX, minY, maxY) = (Math.Min(minX, p.x), Math.Max(maxX, p.x), Math.Min(minY, p.y), Math.Max(maxY, p.y));
            flipped |= enemy.GetComponent<SpriteRenderer>().flipX;
        }
        // The patrol is expected to reach one unit either side of the start, within 0.05. The
        // sprite must flip on some frame, and the bob must span more than half a unit.
        Assert.InRange(maxX - x0, 0.95f, 1.05f);
        Assert.InRange(x0 - minX, 0.95f, 1.05f);
        Assert.True(flipped && maxY - minY > 0.5f);

        Game.LaunchMain();
        Game.Play(1);
        var star = Game.Pickup("Star");
        Game.Wait(0.5f);
        // Stars turn about z while active.
        Assert.True(star.transform.localEulerAngles.z > 0);
        var donuts = Game.Level.GetComponentsInChildren<Transform>(true).Where(t => t.name == "Donut").ToList();
        // Only the donuts' parents and the objects above them are switched on, not the donuts, so
        // each donut's own active flag shows what chance decided; the test expects both outcomes.
        foreach (var d in donuts) Game.SwitchOn(d.parent);
        Engine.Frame();
        Assert.Contains(donuts, d => d.gameObject.activeSelf);
        Assert.Contains(donuts, d => !d.gameObject.activeSelf);

        // With the egg already collected, the next run's egg platform keeps no child and a plain
        // white colour.
        Egg_Manager.eggCollected = true;
        EndRun();
        Game.Play(1);
        var eggPlatform = Game.Pickup("Platform", g => g.GetComponent<Platform_Behavior>()?.isEgg == true);
        Engine.Frame();
        Assert.Equal(0, eggPlatform.transform.childCount);
        Assert.Equal(Color.white, eggPlatform.GetComponent<SpriteRenderer>().color);
    }

    // Job 19: backgrounds by progression; the best line at the saved best, rising and saved on the menu.
    [Fact]
    public void BackgroundAndBestLine() {
        // A saved best of 5 puts the Best line at height 5 on the menu.
        Game.LaunchMain(("BestDistance", 5f));
        var bgm = Game.Get<Background_Manager>("Background_Manager");
        var best = Game.Find("Best");
        Assert.True(best.activeSelf);
        Assert.Equal(5, best.transform.position.y);
        // At the default progression, twenty draws must never pick the third background.
        for (int i = 0; i < 20; i++) {
            bgm.ChangeBackground();
            Assert.NotEqual(bgm.backgrounds[2], bgm.GetComponent<SpriteRenderer>().sprite);
        }
        Game.Play(1);
        // Moving above the line lifts it to the cookie's height within one frame, and SetMenu
        // saves that height.
        Game.Cookie.transform.position = new Vector3(0, 8, 0);
        Engine.Frame();
        Assert.Equal(Game.Cookie.transform.position.y, best.transform.position.y);
        Game.Gc.SetMenu();
        Assert.Equal(best.transform.position.y, PlayerPrefs.GetFloat("BestDistance"));

        // At progression 30 the candy background is chosen, and with a saved best of 1 the line
        // stays hidden.
        Game.LaunchMain(("PROGRESSION", 30), ("BestDistance", 1f));
        Assert.False(Game.Find("Best").activeSelf);
        Game.Get<Background_Manager>("Background_Manager").ChangeBackground();
        Assert.Equal("background candy", Game.Get<SpriteRenderer>("Background_Manager").sprite.name);
    }
}
