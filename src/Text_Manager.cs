/*
 * Copies Game_Controller's static score, best and star values into UI texts on every physics step.
 * Only the texts that belong to the current state (game, shop or menu) are written, so the other
 * panels' labels keep their last values.
 */
using UnityEngine;

public class Text_Manager : MonoBehaviour
{
    public UnityEngine.UI.Text Score, Best, Stars, StarsMenu, BestMenu, starsShop;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {
        if (Game_Controller.state == Game_Controller.GameState.GAME)
        {
            UpdateGameTexts();
        }
        else if (Game_Controller.state == Game_Controller.GameState.SHOP)
        {
            UpdateShopTexts();
        }
        else if (Game_Controller.state == Game_Controller.GameState.MENU)
            UpdateMenuTexts();

    }

    void UpdateShopTexts()
    {
        // Concatenating with an empty string turns the number into its text.
        starsShop.text = "" + Game_Controller.STARS;
    }

    public void UpdateMenuTexts()
    {
        StarsMenu.text = "" + Game_Controller.STARS;
        BestMenu.text = "Best: " + Game_Controller.BEST;
    }

    public void UpdateGameTexts()
    {

        Score.text = "" + Game_Controller.SCORE;
        Best.text = "Best: " + Game_Controller.BEST;
        Stars.text = "" + Game_Controller.STARS;
    }


}
