/*
 * Places a reward chest on one of several map spots based on saved progression, and plays a
 * chest-opening sequence that grants stars, lives and golden tickets. Start and
 * CheckForChestReward both turn progression into a spot index, so the chest moves to the next spot
 * or is hidden once the spots run out. OpenChest rolls the rewards before starting the coroutine,
 * which shakes the chest, reveals the amounts, adds them to the static totals and saves.
 * Game_Controller and Hearts_Manager must sit on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class Chest_Manager : MonoBehaviour
{
    [Header(" Chest ")]
    public GameObject chest;
    public Transform[] chestSpots;
    public Sprite chestsSprite;
    /// <summary>
    /// One chest per block of chestEveryXlevel levels; this index also selects the spot in
    /// chestSpots.
    /// </summary>
    private int chestIndex;

    [Header(" UI ")]
    public CanvasGroup chestRewardPanel;
    public Image chestToShake;
    public GameObject rewardText;
    public GameObject halo;

    public Sounds_Manager SM;

    public UIParticleSystem chestPresentParticles;

    [Header(" Rewards ")]
    public GameObject starImage;
    public Text starsAmountText;

    public GameObject lifeImage;
    public Text livesAmountText;

    public GameObject goldenTicketImage;
    public Text goldenTicketsAmountText;

    [Header(" Actual Rewards ")]
    private int starsRewarded;
    private int livesRewarded;
    private int goldenTicketsRewarded;

    public int chestEveryXlevel = 5;

    private void Start()
    {
        int progression = PlayerPrefs.GetInt("PROGRESSION");
        // Integer division, e.g. progression 12 with the default 5 gives index 2.
        chestIndex = progression / chestEveryXlevel;
        Debug.Log(chestIndex + " <- Chest Index");
        if (chestIndex < chestSpots.Length)
        {
            SetupChest();
        }
        else
        {
            DisableChest();
        }
    }

    private void Update()
    {

    }

    private void InitPanel()
    {
        halo.SetActive(false);
        rewardText.SetActive(false);

        chestToShake.color = new Color(1, 1, 1, 1);
        chestToShake.raycastTarget = true;
    }

    private void SetupChest()
    {
        chest.transform.position = chestSpots[chestIndex].position;
        chest.transform.GetChild(1).GetComponent<Image>().sprite = chestsSprite;
    }

    public void EnableChest()
    {
        chest.SetActive(true);
    }

    public void DisableChest()
    {
        chest.SetActive(false);
    }

    public void CheckForChestReward(int progression)
    {
        // The chest pays out when progression reaches the end of the current block: with index 2
        // and step 5 that is 15, after which UpdateChestPos moves the chest to index 3.
        if(progression >= (chestIndex +1)*chestEveryXlevel)
        {
            ChestRewardAnimation();
            UpdateChestPos(progression);
        }
    }

    private void UpdateChestPos(int p)
    {
        chestIndex = p / chestEveryXlevel;
        if (chestIndex < chestSpots.Length)
        {
            SetupChest();
        }
        else
        {
            DisableChest();
        }
    }

    private void ChestRewardAnimation()
    {
        InitPanel();
        chestRewardPanel.gameObject.SetActive(true);
    }

    public void OpenChest()
    {
        // Blocks further taps so the sequence cannot start twice while it runs.
        chestToShake.raycastTarget = false;
        SetReward();
        StartCoroutine("ChestRewardCoroutine");
    }

    private void SetReward()
    {
        // Base stars grow with the level: level 3 gives (3*49+128)*2 = 550.
        starsRewarded = ((GetComponent<Game_Controller>().levelController.level * 49) + 128)*2;
        // Integer Random.Range excludes its maximum, so 550 becomes 367 to 732.
        starsRewarded += Random.Range(-starsRewarded / 3, starsRewarded / 3);

        // Upper bounds are exclusive: 1 to 3 lives and 5 to 14 tickets.
        livesRewarded = Random.Range(1, 4);
        goldenTicketsRewarded = Random.Range(5, 15);
    }

    private System.Collections.IEnumerator ChestRewardCoroutine()
    {
        SM.PlayDrumRollSound();

        float shakeDuration = 2f;
        float time = 0f;

        Vector3 imageInitialPos = chestToShake.transform.position;

        // Each step waits at least one frame, so deltaTime is used to count the two seconds.
        while (time<shakeDuration)
        {
            ShakeImage(chestToShake);
            yield return new WaitForSeconds(0.005f);
            // Resetting after each offset keeps the random jolts from adding up and drifting the
            // chest away.
            chestToShake.transform.position = imageInitialPos;
            time += Time.deltaTime;
        }

        halo.SetActive(true);

        starsAmountText.text = "+" + starsRewarded;

        if(livesRewarded > 0)
        {
            livesAmountText.text = "+" + livesRewarded;
        }
        if(goldenTicketsRewarded>0)
        {
            goldenTicketsAmountText.text = "+"+goldenTicketsRewarded;
        }

        // Fully transparent colour hides the chest image so the particles and rewards replace it.
        chestToShake.color = new Color(0, 0, 0, 0);
        chestPresentParticles.PlayParticleSystem();

        rewardText.SetActive(true);
        starImage.SetActive(true);

        // Totals are added to the static counters as each icon appears, then saved once after all
        // of them.
        Game_Controller.STARS += starsRewarded;

        if(livesRewarded>0)
        {
            yield return new WaitForSeconds(1f);
            lifeImage.SetActive(true);
            Hearts_Manager.heartsCounter += livesRewarded;
            GetComponent<Hearts_Manager>().UpdateUI();
        }
        if(goldenTicketsRewarded>0)
        {
            yield return new WaitForSeconds(1f);
            Game_Controller.GOLDENTICKETS += goldenTicketsRewarded;
            goldenTicketImage.SetActive(true);
            GetComponent<Game_Controller>().UpdateLevelTicketText();
        }

        Game_Controller.SaveStats();

        // Rewards stay on screen for three seconds before the panel and icons are hidden for the
        // next chest.
        yield return new WaitForSeconds(3f);
        rewardText.SetActive(false);

        chestRewardPanel.gameObject.SetActive(false);
        starImage.SetActive(false);
        lifeImage.SetActive(false);
        goldenTicketImage.SetActive(false);

        yield return null;
    }

    private void ShakeImage(Image im)
    {
        float shakeMagnitude = 10f;

        float randX = Random.Range(-1f, 1);
        float randY = Random.Range(-1f, 1);
        float randZ = Random.Range(-1f, 1);

        Vector3 direction = new Vector3(randX, randY, randZ);
        // Normalising gives each jolt the same length of 10 units in a random direction.
        Vector3 force = direction.normalized * shakeMagnitude;
        Vector3 shakePos = im.transform.position + force;

        im.transform.position = shakePos;
    }

    /// <summary>
    /// Alpha, interactable and blocksRaycasts are set together so a group is either shown and
    /// clickable or hidden and click-through.
    /// </summary>
    private void EnableCG(CanvasGroup cg)
    {
        cg.alpha = 1;
        cg.interactable = true;
        cg.blocksRaycasts = true;
    }

    private void DisableCG(CanvasGroup cg)
    {
        cg.alpha = 0;
        cg.interactable = false;
        cg.blocksRaycasts = false;
    }
}
