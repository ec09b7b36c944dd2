/*
 * Builds the specials shop from this object's children: child i is a selectable button and its
 * second child is a lock button. Index i links the sprite in specialsSprites, the PlayerPrefs key
 * SPECIALS plus i, and the price on that child's Character_Shop. Start fills the arrays before
 * adding listeners and loading values, since both steps read them. Clicking an unlocked button
 * sets the player's sprite, and clicking a lock buys that special with golden tickets when the
 * player can afford it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Specials_Shop_Manager : MonoBehaviour {

    [Header(" Managers ")]
    public Shop_General_Manager shopGeneralManager;

    [Header(" Player ")]
    public SpriteRenderer player;

    [Header(" Buttons ")]
    Button[] specialsButtons;
    Button[] lockButtons;

    [Header(" Sprites ")]
    public Sprite[] specialsSprites;

    [Header(" Effects ")]
    public UIParticleSystem purchaseParticles;
    public AudioSource purchaseSound;

	// Use this for initialization
	void Start () {

        specialsButtons = new Button[transform.childCount];
        lockButtons = new Button[transform.childCount];

        StoreButtons();
        AddListeners();
        LoadValues();
	}

    void StoreButtons()
    {
        //store special buttons 
        for (int i = 0; i < transform.childCount; i++)
        {
            // A child without a Button leaves a null entry, which keeps array positions matched to
            // child order.
            specialsButtons[i] = transform.GetChild(i).GetComponent<Button>() != null ? transform.GetChild(i).GetComponent<Button>() : null;
        }

        // store lock buttons
        for (int j = 0; j < transform.childCount; j++)
        {
            // Only children with at least two children get a lock button; the other entries stay
            // null.
            if (transform.GetChild(j).childCount > 1)
            {
                lockButtons[j] = transform.GetChild(j).GetChild(1).GetComponent<Button>() != null ? transform.GetChild(j).GetChild(1).GetComponent<Button>() : null;
            }
        }
    }

    void AddListeners()
    {
        int i = 0;
        foreach (Button specialButton in specialsButtons)
        {
            // Copying the value gives each lambda its own index. Capturing i would give every
            // button the final count.
            int index = i;
            specialButton.onClick.AddListener(() =>
            {
                SetPlayerSprite(index);
            });

            i++;
        }

        // add listeners to lock buttons
        int j = 0;
        foreach (Button lockButton in lockButtons)
        {
            int index = j;
            lockButton.onClick.AddListener(() =>
            {
                TryPurchaseCharacter(index);
            });

            j++;
        }

    }

    void SetPlayerSprite(int index)
    {
        player.sprite = specialsSprites[index];
    }

    void TryPurchaseCharacter(int index)
    {
        // For example, with 5 tickets and a price of 3 the lock is destroyed, the state is saved,
        // and 2 tickets remain; with 2 tickets nothing happens.
        if (Game_Controller.GOLDENTICKETS >= specialsButtons[index].GetComponent<Character_Shop>().price)
        {
            Destroy(lockButtons[index].gameObject);
            specialsButtons[index].image.color = Color.white;

            //save its state 
            SaveButtonState(index);

            Game_Controller.GOLDENTICKETS -= specialsButtons[index].GetComponent<Character_Shop>().price;
            shopGeneralManager.UpdateGoldenTicketCount();
            Game_Controller.SaveStats();

            purchaseParticles.PlayParticleSystem();
            purchaseSound.Play();
        }
    }

    /// <summary>
    /// Unlocks and saves without charging any tickets.
    /// </summary>
    public void UnlockCookie(int index)
    {
        Destroy(lockButtons[index].gameObject);
        //save its state
        SaveButtonState(index);
    }

    void LoadValues()
    {
        for (int i = 0;i< specialsButtons.Length; i++)
        {
            // Each button's first child image shows sprite i, so the sprites must be listed in
            // child order.
            specialsButtons[i].transform.GetChild(0).GetComponent<Image>().sprite = specialsSprites[i];
        }

        //save state of the unlocked cookie 
        SaveButtonState(0);

        //load states then
        for (int i = 0; i < specialsButtons.Length; i++)
        {
            // A saved value of 1 means bought, while a key never saved reads 0 and the lock stays.
            // Entry 0 was saved just above, so the first special is unlocked on every start.
            if (LoadButtonState(i) == 1)
            {
                Destroy(lockButtons[i].gameObject);
            }
        }
    }

    public void SaveButtonState(int index)
    {
        PlayerPrefs.SetInt("SPECIALS" + index, 1);
    }

    int LoadButtonState(int index)
    {
        return PlayerPrefs.GetInt("SPECIALS" + index);
    }
}
