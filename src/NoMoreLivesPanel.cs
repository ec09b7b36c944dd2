using UnityEngine;

using UnityEngine.UI;

/// <summary>
/// Offers one heart either for golden tickets or after a rewarded video. The ticket price is stored
/// under GTNEEDED, raised to at least 2 on Start, and capped at 20 where it is shown and charged;
/// each purchase raises it by one. Both ways add to the shared Hearts_Manager count, save it
/// through UpdateUI and close the panel.
/// </summary>
public class NoMoreLivesPanel : MonoBehaviour

{

    [Header(" Hearts Manager ")]

    public Hearts_Manager heartsManager;



    public Text goldenTicketsNeededText;

    int goldenTicketsNeeded;



    [Header(" Effects ")]

    public UIParticleSystem heartParticle;

    // Start is called before the first frame update

    void Start()

    {

        // GetInt returns 0 when the key is absent, so the first run stores the minimum price of 2.
        goldenTicketsNeeded = PlayerPrefs.GetInt("GTNEEDED");

        if (goldenTicketsNeeded < 2)

        {

            goldenTicketsNeeded = 2;

            PlayerPrefs.SetInt("GTNEEDED", goldenTicketsNeeded);

        }



        if (goldenTicketsNeeded > 20)

        {

            // The cap is not written back, so the stored value can stay above 20.
            goldenTicketsNeeded = 20;

        }

        goldenTicketsNeededText.text = goldenTicketsNeeded.ToString();

    }



    // Update is called once per frame

    void Update()

    {



    }



    public void PurchaseLife()

    {

        // With too few tickets nothing happens and the panel stays open.
        if (Game_Controller.GOLDENTICKETS >= goldenTicketsNeeded)

        {

            Game_Controller.GOLDENTICKETS -= goldenTicketsNeeded;

            // Game_Controller is taken from the same GameObject as heartsManager.
            heartsManager.GetComponent<Game_Controller>().UpdateLevelTicketText();

            Game_Controller.SaveStats();



            Hearts_Manager.heartsCounter++;

            heartsManager.UpdateUI();

            heartParticle.PlayParticleSystem();



            // Each purchase raises the next price by one ticket, and the stored price with it; the
            // charged price stays capped at 20.
            goldenTicketsNeeded++;

            PlayerPrefs.SetInt("GTNEEDED", PlayerPrefs.GetInt("GTNEEDED") + 1);

            if (goldenTicketsNeeded > 20) goldenTicketsNeeded = 20;

            goldenTicketsNeededText.text = goldenTicketsNeeded.ToString();

            gameObject.SetActive(false);



        }

        else

        {



        }

    }



    public void GetLifeAfterVideo()

    {

        // The video reward adds a heart without changing the ticket price.
        Hearts_Manager.heartsCounter++;



        heartsManager.UpdateUI();

        heartParticle.PlayParticleSystem();



        gameObject.SetActive(false);





    }



    public void ClosePanel()

    {

        gameObject.SetActive(false);



    }

}
