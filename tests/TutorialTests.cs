/*
 * Tests drive the tutorial through the Game and Engine helpers: each test launches the game, sends
 * text commands with Game.Run, moves time on with Game.Wait, then checks components, PlayerPrefs
 * and which objects are active. InMain is the shared check for having left the tutorial. The first
 * test swaps the Tutorial scene builder and puts it back in a finally block, so later tests build
 * the normal scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests {
    /// <summary>
    /// Counts as Main whenever no Tutorial_Manager exists, so it is also true if no tutorial scene
    /// was built at all.
    /// </summary>
    static bool InMain() => Object.FindObjectOfType<Tutorial_Manager>() == null;

    // Job 1: tutorial on a first launch, Main at once on the next; forceTutorial saves nothing.
    [Fact]
    public void FirstLaunchPlaysTutorialThenNextGoesToMain() {
        Game.Launch();
        Assert.False(InMain());
        Assert.Equal(42, PlayerPrefs.GetInt("TUTORIAL"));
        Game.Launch(Application.persistentDataPath);
        Assert.True(InMain());

        string fresh = Game.NewData();
        // The replacement builder sets forceTutorial right after building the scene. The finally
        // block restores the plain builder even when an assertion fails.
        Engine.scenes["Tutorial"] = () => { TutorialScene.Build(); Object.FindObjectOfType<Tutorial_Manager>().forceTutorial = true; };
        try {
            SceneManagerLoad();
            Assert.False(InMain());
            // With forceTutorial set, TUTORIAL must read 0 after the tutorial plays, as the job
            // note requires.
            Assert.Equal(0, PlayerPrefs.GetInt("TUTORIAL"));
        } finally { Engine.scenes["Tutorial"] = TutorialScene.Build; }
    }

    static void SceneManagerLoad() {
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Tutorial");
        // Two frames are stepped so the async load can progress before the caller inspects the
        // scene.
        Engine.Frame(); Engine.Frame();
    }

    // Job 2: platforms and finger, first press, finger trigger, stars, jetpack to Main.
    [Fact]
    public void TutorialPlayEndsWithTheJetpackInMain() {
        Game.Launch();
        var cookie = Object.FindObjectOfType<T_Character_Controller>();
        Game.Run("call Tutorial_Manager ShowPlatforms");
        Assert.True(Game.Find("tutorialPlatforms").activeSelf && Game.Find("fingerUI").activeSelf);
        Game.Wait(0.5f);
        Game.Run("hit Platform");
        // The first platform hit leaves the cookie falling. The second, after a slide, sets its
        // vertical speed to 10, and the next slide must move it right of the x saved between the
        // hits.
        Assert.True(cookie._rigidbody.velocity.y < 0);
        Game.Run("slide 300");
        float x = cookie.transform.position.x;
        Game.Run("hit Platform");
        Assert.Equal(10, cookie._rigidbody.velocity.y);
        Game.Run("slide 300");
        Assert.True(cookie.transform.position.x > x);
        Game.Run("hit \"Hide Finger Trigger\"", "hit Star", "hit Star");
        Assert.False(Game.Find("fingerUI").activeSelf);
        Assert.True(Game.Find("starsUI").activeSelf);
        Assert.Equal("2", Game.Get<Text>("starsText").text);
        Assert.Equal(2, PlayerPrefs.GetInt("STARS"));
        Game.Run("hit Jetpack");
        Assert.True(cookie.jetpack.enabled);
        // Picking up the jetpack sets gravity to zero. At 0.9 s the tutorial is still loaded, and
        // by 3.9 s Main has replaced it.
        Assert.Equal(0, cookie._rigidbody.gravityScale);
        Game.Wait(0.9f);
        Assert.False(InMain());
        Game.Wait(3f);
        Assert.True(InMain());
    }

    // Job 3: the baby cookie bounces while falling, and the enemy catches it.
    [Fact]
    public void BabyCookieBouncesThenIsCaughtByTheEnemy() {
        Game.Launch();
        var baby = Object.FindObjectOfType<T_Baby_Cookie>();
        Game.Run("call Tutorial_Manager ShowPlatforms");
        Game.Wait(0.3f);
        Game.Run("hit Platform T_Baby_Cookie");
        // A platform hit bounces the baby upward at 6 and plays its ground sound.
        Assert.Equal(6, baby._rigidbody.velocity.y);
        Assert.True(baby.groundTouchSound.isPlaying);
        Game.Run("hit Enemy T_Baby_Cookie");
        Assert.Equal("Enemy", baby.transform.parent.name);
        Assert.Equal(RigidbodyType2D.Static, baby._rigidbody.bodyType);
        Vector3 hand = Game.Find("enemyHand").transform.position;
        float before = Vector3.Distance(baby.transform.position, hand);
        Game.Wait(1);
        // The distance is measured after the catch, so the baby must move toward the hand over one
        // second, ending within a tenth of that distance.
        Assert.True(Vector3.Distance(baby.transform.position, hand) < before / 10);
    }

    // Job 4: the tutorial's sound events.
    [Fact]
    public void SoundEventsPlayAndFadeTheMusic() {
        Game.Launch();
        var sounds = Object.FindObjectOfType<T_Sound_Manager>();
        Game.Run("call T_Sound_Manager PlayDiscussionBubbleSound", "call T_Sound_Manager PlayEvilLaugh", "call T_Sound_Manager PlayBackgroundMusic");
        Assert.True(sounds.discussionBubble.isPlaying && sounds.evilLaugh.isPlaying && sounds.bgMusic.isPlaying);
        // The music starts at 0.3 volume. Within two seconds of StopBackgroundMusic it must reach
        // 0 and stop.
        Assert.Equal(0.3f, sounds.bgMusic.volume);
        Game.Run("call T_Sound_Manager StopBackgroundMusic");
        Game.Wait(2);
        Assert.Equal(0, sounds.bgMusic.volume);
        Assert.False(sounds.bgMusic.isPlaying);
    }
}
