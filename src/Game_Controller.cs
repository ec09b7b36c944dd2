/*
 * Runs the game's screens as a state machine: each Set method records a GameState, hides the main
 * canvas groups through DisableAllCgs and shows one of them, and also tells helper managers to
 * save timers, toggle chests or refresh text. Stats are kept in static fields that Start loads
 * from PlayerPrefs and SaveStats writes back. Update copies SCORE into BEST and reacts to
 * GAMEOVER. Gameover and level completion both start the interlude, schedule SetLevelsMap after 2
 * seconds, count toward the review prompt and reset the level. The revive and reward panels count
 * down on fill images in coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Game_Controller : MonoBehaviour {

    [Header(" Managers ")]
    public Level_Controller levelController;
    public Shop_General_Manager shopGeneralManager;
    [HideInInspector]
    public Chest_Manager chestManager;
    public Room_Chest_Manager roomChestManager;

    [Header(" Level Control ")]
    public Text levelMenuText;

    [Header(" Score Management ")]
    public static int SCORE;
    public static int STARS;
    public static int BEST;
    public static int GOLDENTICKETS;

    public enum GameState { MENU, GAME, ENTRACTE, GAMEOVER, SHOP, LEVELSMAP, ROOM };
    public static GameState state = GameState.MENU;

    [Header("Canvas Groups")]
    public CanvasGroup MENU;
    public CanvasGroup GAME;
    public CanvasGroup ENTRACTE;
    public GameObject newEntracte;
    public CanvasGroup SHOP;
    public CanvasGroup REVIVE;
    public CanvasGroup PRESENTAFTERLEVEL;
    public CanvasGroup LEVELSMAP;
    public CanvasGroup SETTINGS;

    public GameObject roomCanvas;

    public GameObject ratingPanel;

    public GameObject merchCanvas;


    [Header(" Player ")]
    public GameObject Player;
    Vector3 initialPlayerPos;
    Vector3 initialCameraPos;

    [Header(" Review Management ")]
    public int askForReviewAfter;
    /// <summary>
    /// Counts both gameovers and completed levels in this session and is not saved, so the review
    /// prompt threshold restarts on each launch.
    /// </summary>
    int gameoverCounter = 0;

    [Header(" Backgrounds ")]
    public Background_Manager bgm;
    
    [Header(" Revive Management ")]
    public Image reviveImage;

    [Header(" Best Manager ")]
    public Best_Manager bestManager;

    [Header(" Ads ")]
    public AdManager_UAds adManager;

    /// <summary>
    /// Counts gameovers; every fourth one shows an interstitial ad instead of the reward offer.
    /// </summary>
    int adCounter = 0;

    public Revive_Video revive_Video;

    public Image rewardVideoCounterImage;
    public Text rewardText;

    /// <summary>
    /// Set elsewhere; SetGameover uses it and clears it, and only on gameovers that do not show an
    /// ad.
    /// </summary>
    public static bool canProposeRewardedVideo = false;

    [Header(" Daily Reward ")]
    public GameObject dailyRewardGO;

    [Header(" Golden Ticket UI ")]
    public Text goldenTicketLevelCount;

    [Header(" Room Chest Stuff ")]
    public GameObject roomChestLevelsPanel;
    public static bool hasCollectedRoomChest;

    public void OpenMerchCanvas()
    {
        merchCanvas.SetActive(true);
    }

    void Start () {
        // Start and the state methods also need Chest_Manager, Egg_Manager and Hearts_Manager on
        // this same GameObject.
        dailyRewardGO.SetActive(true);
        chestManager = GetComponent<Chest_Manager>();
        initialPlayerPos = Player.transform.position;
        initialCameraPos = Camera.main.transform.position;
        InitValuesFromPrefs();
        SetMenu();
        UpdateLevelMenuText();
    }

    void UpdateLevelMenuText()
    {
        // The saved level is zero-based, so a stored 0, or no key at all, shows "Level 1".
        levelMenuText.text = "Level\n" + (PlayerPrefs.GetInt("LEVEL") + 1);
    }

    public void SetMenu()
    {
        state = GameState.MENU;
        DisableAllCgs();
        EnableCG(MENU);
        bestManager.SaveBestLine();
        GetComponent<Egg_Manager>().ShowEggButton();
        chestManager.DisableChest();
    }

    public void SetSettings()
    {
        EnableCG(SETTINGS);
    }

    public void CloseSettings()
    {
        DisableCG(SETTINGS);
    }

    public void SetShop()
    {
        state = GameState.SHOP;
        DisableAllCgs();
        EnableCG(SHOP);
        shopGeneralManager.UpdateGoldenTicketCount();
        GetComponent<Hearts_Manager>().SaveTimers();
    }

    public void SetEntracte()
    {
        state = GameState.ENTRACTE;
        DisableAllCgs();
        newEntracte.SetActive(true);
        Entracte_Animation.canAnimate = true;
    }

    public void SetGame()
    {
        state = GameState.GAME;
        DisableAllCgs();
        EnableCG(GAME);
        
        // Reset the player and the camera
        Player.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        // The player respawns one unit above its starting point, with its velocity cleared first.
        Player.transform.position = initialPlayerPos + new Vector3(0, 1, 0);
        Player.GetComponent<Character_Controller>().canDie = true;
        Player.GetComponent<Character_Controller>().isDead = false;
		
        Character_Controller.canWatchVideo = true;
        Camera.main.transform.position = initialCameraPos;
        Player.GetComponent<CircleCollider2D>().enabled = true;

        // Each start of a game spends one heart; this method does not check whether any remain.
        Hearts_Manager.heartsCounter--;
        GetComponent<Hearts_Manager>().UpdateUI();
        chestManager.DisableChest();
    }

    public void SetLevelsMap()
    {
        state = GameState.LEVELSMAP;
        DisableAllCgs();
        EnableCG(LEVELSMAP);
        GetComponent<Hearts_Manager>().SaveTimers();
        UpdateLevelTicketText();
        chestManager.EnableChest();

        if(hasCollectedRoomChest) {
            roomChestLevelsPanel.SetActive(true);
          
        }

    }

    public void SetRoom()
    {
        // SetEntracte starts the interlude, then the state is overwritten with ROOM; the interlude
        // keeps running because its flag is static and newEntracte stays active.
        SetEntracte();
        state = GameState.ROOM;
        DisableAllCgs();
        roomCanvas.SetActive(true);
    }
    
    void InitValuesFromPrefs()
    {
        // Missing keys read as 0, so a first launch starts with zero stats.
        BEST = PlayerPrefs.GetInt("BEST");
        STARS = PlayerPrefs.GetInt("STARS");
        GOLDENTICKETS = PlayerPrefs.GetInt("GOLDENTICKETS");
    }

    public static void SaveStats()
    {
        PlayerPrefs.SetInt("BEST", BEST);
        PlayerPrefs.SetInt("STARS", STARS);
        PlayerPrefs.SetInt("GOLDENTICKETS", GOLDENTICKETS);
    }

    public void UpdateLevelTicketText()
    {
        goldenTicketLevelCount.text = GOLDENTICKETS.ToString();
    }

    void Update () {
        // BEST follows SCORE every frame but is only written to PlayerPrefs by the next SaveStats.
        if (BEST < SCORE)
        {
            BEST = SCORE;
        }

        // SetGameover switches the state to ENTRACTE straight away, so it runs once for each time
        // another class sets GAMEOVER.
        if (state == GameState.GAMEOVER) {
            SetGameover();
        }

    }

    public void SetGameover()
    {
        state = GameState.ENTRACTE;
        StopCoroutine("ReviveCoroutine");
        DisableCG(REVIVE);
        
        SCORE = 0;
        SaveStats();
        Present_Manager.counter++;

        adCounter++;
        // On gameovers 1 to 3 the rewarded offer may appear; on the fourth an ad shows and the
        // count restarts.
        if(adCounter >= 4) {
            adManager.ShowAd();
            adCounter = 0;
        } else {
            if(canProposeRewardedVideo) {
                StartCoroutine(RewardVideoCoroutine());
                canProposeRewardedVideo = false;
            }
        }


        // The delay leaves the interlude on screen before the levels map opens.
        Invoke("SetLevelsMap", 2f);

        newEntracte.SetActive(true);
        Entracte_Animation.canAnimate = true;


        gameoverCounter++;

        if (gameoverCounter >= askForReviewAfter)
        {
            // Writing 5 under "Review" marks the prompt as shown, so it appears at most once per
            // install.
            if (PlayerPrefs.GetInt("Review") != 5)
            {
                ratingPanel.SetActive(true);
                PlayerPrefs.SetInt("Review", 5);
            }
        }

        Player.GetComponent<Character_Controller>()._rigidbody.bodyType = RigidbodyType2D.Dynamic;

        bgm.ChangeBackground();
        bestManager.ShowLine();

        levelController.ResetAfterGameover();

        GetComponent<Hearts_Manager>().SaveTimers();
        
    }

    public void SetNextLevel()
    {
        Player.transform.position = initialPlayerPos + new Vector3(0, 1, 0);
        state = GameState.ENTRACTE;
        
        SCORE = 0;
        SaveStats();
        Present_Manager.counter++;
        Invoke("SetLevelsMap", 2f);
        newEntracte.SetActive(true);
        Entracte_Animation.canAnimate = true;

        gameoverCounter++;

        // This check is strictly greater, while SetGameover uses greater-or-equal, so a completed
        // level reaches the prompt one step later.
        if (gameoverCounter > askForReviewAfter)
        {
            if (PlayerPrefs.GetInt("Review") != 5)
            {
                ratingPanel.SetActive(true);
                PlayerPrefs.SetInt("Review", 5);
            }
        }

        bgm.ChangeBackground();
        bestManager.ShowLine();

        levelController.ResetAfterGameover();
        // The level is unlocked before it is saved, so the stored value is already the new level.
        levelController.UnlockNextLevel();
        PlayerPrefs.SetInt("LEVEL", levelController.level);

        UpdateLevelMenuText();

        // Unlike a gameover, every completed level shows the reward panel, whatever the flag or ad
        // count.
        StartCoroutine(RewardVideoCoroutine());
    }

    void SpawnNewPlatforms()
    {
        levelController.SpawnLevel();
    }

    public void SetRevivePanel()
    {
        EnableCG(REVIVE);
        REVIVE.interactable = false;
        StartCoroutine("ReviveCoroutine");
    }
    IEnumerator ReviveCoroutine()
    {
        // The fill drops 0.003 per step, so about 334 steps; each wait lasts about one frame,
        // roughly 5.6 seconds at 60 fps.
        float unfillRate = 0.003f;
        reviveImage.fillAmount = 1;
        int counter = 0;
        while (reviveImage.fillAmount > 0)
        {
            counter++;
            // The panel stays unclickable for the first 50 steps, under a second at 60 fps.
            if (counter >= 50)
            {
                REVIVE.interactable = true;
            }
            reviveImage.fillAmount -= unfillRate;
            yield return new WaitForSeconds(Time.deltaTime / 2);
        }
        DisableCG(REVIVE);
        // When the countdown ends without a revive, the run ends through Character_Controller.
        Player.GetComponent<Character_Controller>().GameoverMethod();
        yield return null;
    }

    public void ShowRewardedVideoPanel()
    {
        StartCoroutine(RewardVideoCoroutine());
    }

    IEnumerator RewardVideoCoroutine()
    {
        EnableCG(PRESENTAFTERLEVEL);
        // The shown reward is level × 49 + 128, so level 2 shows 226; this coroutine only sets the
        // text and grants nothing.
        rewardText.text = "Reward : +" + (levelController.level * 49 + 128);
        
        float unfillRate = 0.003f;

        rewardVideoCounterImage.fillAmount = 1;
        while (rewardVideoCounterImage.fillAmount > 0)
        {
            rewardVideoCounterImage.fillAmount -= unfillRate;
           
            yield return new WaitForSeconds(Time.deltaTime / 2);
        }

        DisableCG(PRESENTAFTERLEVEL);

        yield return null;
    }

    public void Revive()
    {
        // Stopping the countdown first keeps it from calling GameoverMethod after the player is
        // revived.
        StopCoroutine("ReviveCoroutine");
        DisableCG(REVIVE);
        Player.GetComponent<Character_Controller>().Revive();
        revive_Video.ShowAd();
    }

    void EnableCG(CanvasGroup cg)
    {
        cg.alpha = 1;
        cg.interactable = true;
        cg.blocksRaycasts = true;
    }

    void DisableCG(CanvasGroup cg)
    {
        cg.alpha = 0;
        cg.interactable = false;
        cg.blocksRaycasts = false;
    }

    /// <summary>
    /// SETTINGS, REVIVE, ENTRACTE and PRESENTAFTERLEVEL are left as they are, so they must be
    /// closed separately.
    /// </summary>
    void DisableAllCgs()
    {
        DisableCG(GAME);
        DisableCG(MENU);
        DisableCG(SHOP);
        DisableCG(LEVELSMAP);
        roomCanvas.SetActive(false);
    }

    public void OpenDragonGameLink()
    {
        Application.OpenURL("itms-apps://itunes.apple.com/app/id0000000000");
    }
}
