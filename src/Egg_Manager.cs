/*
 * Sells an egg for 150 stars, then lets the player tap it until a slider fills, after which the
 * egg shakes, a random shop item is unlocked and its sprite is shown. ShowEggButton reveals the
 * entry button only while the static eggCollected flag is set. OpenEggPanel spends and saves the
 * stars, shows the panel and calls InitEggPanel to reset the slider and images. Each Tap raises
 * the slider by one, and the first tap after it is full starts EggHatchCoroutine and picks the
 * reward. The coroutine clears eggCollected and hides the panel after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Egg_Manager : MonoBehaviour {

    [Header(" Egg Sprites ")]
    public Sprite[] eggSprites;

    [Header(" UI Management ")]
    public CanvasGroup eggPanel;
    public Button eggButton;
    public Button eggButtonPanel;
    public Image unlockedEggImage;
    public Slider eggHatchSlider;

    [Header(" Effects ")]
    public Sounds_Manager soundsManager;
    public UIParticleSystem starsParticles;

    [Header(" Shop ")]
    public Specials_Shop_Manager shopManager;

    /// <summary>
    /// Static, so it is set from outside this class; it is cleared when an egg hatches, which keeps
    /// the button hidden on later ShowEggButton calls.
    /// </summary>
    public static bool eggCollected = false;
    /// <summary>
    /// Becomes the slider's maximum in InitEggPanel, so it sets the number of taps needed before
    /// the hatch.
    /// </summary>
    public int tapAmount = 50;

    void Start () {
        DisableCG(eggPanel);
    }

    void Update () {

    }

    public void ShowEggButton()
    {
        if(eggCollected)
        {
            eggButton.gameObject.SetActive(true);
        }
    }

    public void OpenEggPanel()
    {
        // With fewer than 150 stars the call does nothing at all and shows no message.
        if(Game_Controller.STARS >= 150)
        {
            Game_Controller.STARS -= 150;
            Game_Controller.SaveStats();
            EnableCG(eggPanel);
            eggButton.gameObject.SetActive(false);
            InitEggPanel();
        }
        

    }

    void InitEggPanel()
    {
        // StopCoroutine with a name only stops coroutines started by that name, which is how Tap
        // starts this one.
        StopCoroutine("EggHatchCoroutine");
        eggHatchSlider.maxValue = tapAmount;
        eggHatchSlider.value = 0f;
        eggButtonPanel.image.color = Color.white;
        eggButton.interactable = true;
        eggButtonPanel.interactable = true;
        unlockedEggImage.enabled = false;
    }

    public void Tap()
    {
        // With tapAmount 50, taps 1 to 50 raise the value to 50 and the 51st tap starts the hatch;
        // disabling the panel button stops later taps from starting it again.
        if (eggHatchSlider.value < eggHatchSlider.maxValue) {
            eggHatchSlider.value++;
        } else {
            StartCoroutine("EggHatchCoroutine");
            eggButtonPanel.interactable = false;
            // This is null when no shop child has anything left to unlock.
            unlockedEggImage.sprite = GetCharacterToUnlock();
        }

    }

    Sprite GetCharacterToUnlock()
    {
        List<int> indexes = new List<int>();

        List<GameObject> gosToUnlock = new List<GameObject>();

        // A shop child is a candidate only while it still has at least one child of its own;
        // indexes and gosToUnlock are filled in step so one random index selects both.
        for (int i = 0; i < shopManager.transform.childCount; i++)
        {
            if(shopManager.transform.GetChild(i).childCount > 0) {

                indexes.Add(i);
                gosToUnlock.Add(shopManager.transform.GetChild(i).gameObject);
            }
        }
        
        if(indexes.Count < 1) {
            return null;
        }

        // The integer overload of Random.Range excludes the maximum, so index falls in 0 to
        // Count-1.
        int index = Random.Range(0, indexes.Count);

        // UnlockCookie receives the child's position under the shop transform, not its position in
        // the list.
        shopManager.UnlockCookie(indexes[index]);

        return gosToUnlock[index].GetComponent<Image>().sprite;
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

    IEnumerator EggHatchCoroutine()
    {
        soundsManager.PlayDrumRollSound();
        
        float shakeDuration = 2f;
        float time = 0;
        // The loop restores this position after every jolt, so the random offsets never add up.
        Vector3 imageInitialPos = eggButtonPanel.transform.position;
        
        while(time < shakeDuration) {
            
            Debug.Log("SHAKING");
            ShakeImage(eggButtonPanel);
            // A wait this short resumes on the next frame, so each pass lasts about one frame and
            // adding deltaTime ends the shake after about 2 seconds.
            yield return new WaitForSeconds(0.005f);
            eggButtonPanel.transform.position = imageInitialPos;
            time += Time.deltaTime;
        }

        // A fully transparent colour hides the egg so the unlocked sprite shows in its place.
        eggButtonPanel.image.color = new Color(0, 0, 0, 0);
        unlockedEggImage.enabled = true;
        eggCollected = false;
        starsParticles.PlayParticleSystem();
        yield return new WaitForSeconds(4f);
        DisableCG(eggPanel);

        yield return null;
    }

    void ShakeImage(Button im)
    {
        float shakeMagnitude = 10;

        float x = Random.Range(-1f, 1f);
        float y = Random.Range(-1f, 1f);
        float z = Random.Range(-1f, 1f);
        Vector3 direction = new Vector3(x, y, z);
        
        Vector3 initialPos = im.transform.position;

        // Normalizing makes every jolt exactly 10 units long in a random direction, including
        // along z.
        Vector3 pos = initialPos + direction.normalized * shakeMagnitude;
        im.transform.position = pos;

    }
}
