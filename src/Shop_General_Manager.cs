/*
 * Switches the shop between three tabs: cookies, trails and specials. Each Show method makes its
 * own scroll view visible and clickable, hides the other two, and tints the inactive tab buttons
 * with inactiveButtonColor. Trail preview particles are active only on the trails tab. Opening
 * specials also stops the specials button animation that AnimateSpecialButton starts. Start wires
 * the tab buttons and opens cookies first.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop_General_Manager : MonoBehaviour {

    [Header(" Scroll Views Canvas Groups ")]
    public CanvasGroup cookiesScrollView;
    public CanvasGroup trailsScrollView;
    public CanvasGroup specialsScrollView;

    [Header(" Buttons ")]
    public Button cookiesButton;
    public Button trailsButton;
    public Button specialsButton;

    public Color inactiveButtonColor;

    [Header(" Trails ")]
    public UIParticleSystem[] uiTrailParticles;

    [Header(" Texts ")]
    public Text goldenTicketCountText;

    // Use this for initialization
    void Start()
    {
        cookiesButton.onClick.AddListener(() =>
        {
            ShowCookies();
        });

        trailsButton.onClick.AddListener(() =>
        {
            ShowTrails();
        });

        specialsButton.onClick.AddListener(() =>
        {
            ShowSpecials();
        });

        // Opening cookies at start hides the other views and turns the trail particles off,
        // whatever state they were left in.
        ShowCookies();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowCookies()
    {
        // buttons
        trailsButton.image.color = inactiveButtonColor;
        specialsButton.image.color = inactiveButtonColor;
        cookiesButton.image.color = Color.white;

        //show cookies and hide the rest
        EnableCG(cookiesScrollView);
        DisableCG(trailsScrollView);
        DisableCG(specialsScrollView);

        StopTrailParticles();
    }

    public void UpdateGoldenTicketCount()
    {
        // Reads the static ticket count, so the text changes only when a caller invokes this after
        // the count changes.
        goldenTicketCountText.text = Game_Controller.GOLDENTICKETS.ToString();
    }

    public void ShowTrails()
    {
        // buttons
        trailsButton.image.color = Color.white;
        cookiesButton.image.color = inactiveButtonColor;
        specialsButton.image.color = inactiveButtonColor;

        //show trails and hide the rest
        EnableCG(trailsScrollView);
        DisableCG(cookiesScrollView);
        DisableCG(specialsScrollView);

        StartTrailParticles();
    }

    public void StartTrailParticles()
    {
        for(int i = 0;i< uiTrailParticles.Length; i++)
        {
            // Particles are shown and hidden by activating their GameObjects rather than by
            // stopping the systems.
            uiTrailParticles[i].gameObject.SetActive(true);
        }
    }

    public void StopTrailParticles()
    {
        for (int i = 0; i < uiTrailParticles.Length; i++)
        {
            uiTrailParticles[i].gameObject.SetActive(false);
        }
    }

    public void ShowSpecials()
    {
        // buttons
        specialsButton.image.color = Color.white;
        cookiesButton.image.color = inactiveButtonColor;
        trailsButton.image.color = inactiveButtonColor;

        //show specials and hide the rest
        EnableCG(specialsScrollView);
        DisableCG(cookiesScrollView);
        DisableCG(trailsScrollView);

        StopAnimatingSpecialsButton();
        StopTrailParticles();
    }

    public void AnimateSpecialButton()
    {
        // Sets the Animator bool Animate; StopAnimatingSpecialsButton clears it when the specials
        // tab opens.
        specialsButton.GetComponent<Animator>().SetBool("Animate", true);
    }

    public void StopAnimatingSpecialsButton()
    {
        specialsButton.GetComponent<Animator>().SetBool("Animate", false);
    }
    void EnableCG(CanvasGroup cg)
    {
        cg.alpha = 1;
        cg.interactable = true;
        cg.blocksRaycasts = true;
    }

    /// <summary>
    /// Zero alpha alone would leave the view clickable, so interactable and blocksRaycasts are
    /// cleared too, letting the visible view underneath receive clicks.
    /// </summary>
    void DisableCG(CanvasGroup cg)
    {
        cg.alpha = 0;
        cg.interactable = false;
        cg.blocksRaycasts = false;
    }
}
