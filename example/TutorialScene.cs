using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Build;

/// <summary>The Tutorial scene: the cookie bounces on the tutorial platforms, picks up stars and
/// the jetpack, and flies off to Main; the baby cookie is caught by the enemy.</summary>
public static class TutorialScene {

    public static void Build() {
        // The camera sits at z -10 so the scene at z 0 is in front of it.
        Add<Camera>("Main Camera", null, 0, 0, "MainCamera").transform.localPosition = new Vector3(0, 0, -10);
        Add<EventSystem>("EventSystem");
        var manager = Add<Tutorial_Manager>("Tutorial_Manager");

        var player = Obj("Player", null, 0, -2, "Player");
        var cookie = player.AddComponent<T_Character_Controller>();
        Body<CircleCollider2D>(player);
        cookie.tutorialManager = manager;
        cookie._rigidbody = player.GetComponent<Rigidbody2D>();
        cookie.maxX = 2.5f;
        cookie.moveSpeedCoef = 10;
        cookie.jetpackForce = 12;
        cookie.jetpackDuration = 2;
        cookie.jetpack = Add<SpriteRenderer>("jetpack", player.transform);
        cookie.jetpack.enabled = false;
        cookie.jetpackParticles = Add<ParticleSystem>("jetpackParticles", player.transform);
        cookie.jumpSound = Sound("jumpSound", player.transform);
        cookie.starSound = Sound("starSound", player.transform);

        var platforms = Obj("tutorialPlatforms");
        for (int i = 0; i < 4; i++)
            Collider<BoxCollider2D>(Obj("Platform", platforms.transform, i % 2 == 0 ? -1.5f : 1.5f, i * 2.5f - 3, "Platform"));
        // The platforms are built inactive.
        platforms.SetActive(false);

        var enemy = Obj("Enemy", null, 3, 4);
        Collider<BoxCollider2D>(enemy, true);
        var baby = Obj("T_Baby_Cookie", null, 1.5f, 0);
        var babyCookie = baby.AddComponent<T_Baby_Cookie>();
        Body<CircleCollider2D>(baby);
        babyCookie._rigidbody = baby.GetComponent<Rigidbody2D>();
        babyCookie.jumpForce = 6;
        // The hand is a child of the enemy at (3, 4), so its world position is (2.5, 4.3).
        babyCookie.enemyHand = Obj("enemyHand", enemy.transform, -0.5f, 0.3f).transform;
        babyCookie.lerpTime = 0.1f;
        babyCookie.groundTouchSound = Sound("groundTouchSound", baby.transform);

        var sounds = Add<T_Sound_Manager>("T_Sound_Manager");
        sounds.discussionBubble = Sound("discussionBubble", sounds.transform);
        sounds.evilLaugh = Sound("evilLaugh", sounds.transform);
        sounds.bgMusic = Sound("bgMusic", sounds.transform);

        Collider<BoxCollider2D>(Obj("Hide Finger Trigger", null, 0, 1), true);
        // The three stars sit at (-1, 3), (0, 4) and (1, 5).
        for (int i = 0; i < 3; i++) Collider<CircleCollider2D>(Obj("Star", null, -1 + i, 3 + i, "Star"), true);
        Collider<BoxCollider2D>(Obj("Jetpack", null, 0, 8), true);

        var canvas = Obj("Canvas");
        manager.tCharacterController = cookie;
        manager.tutorialPlatforms = platforms;
        manager.fingerUI = Img("fingerUI", canvas.transform, 540, 600).gameObject;
        manager.fingerUI.SetActive(false);
        manager.starsUI = Img("starsUI", canvas.transform, 100, 1800).gameObject;
        manager.starsText = Txt("starsText", manager.starsUI.transform, "0");
        manager.starsUI.SetActive(false);
        manager.fadeOutPanel = Img("fadeOutPanel", canvas.transform);
        // The fade panel gets a CanvasGroup next to its Image.
        manager.fadeOutPanel.gameObject.AddComponent<CanvasGroup>();
        manager.fadeOutAfter = 1;
    }
}
