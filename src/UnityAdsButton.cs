/*
 * Shows a rewarded ad when its button is clicked and hides the present canvas first. A finished ad
 * adds stars that grow with the saved level. HidePresentCanvas also offers the merch panel once,
 * when the level is above 1.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using UnityEngine.Advertisements;

[RequireComponent(typeof(Button))]
public class UnityAdsButton : MonoBehaviour{
    Button m_Button;

    public CanvasGroup presentCanvas;
    public GameObject merchPanel;

    //Check with your own
    string gameId = "YOUR_GAME_ID"; 

    public string placementId = "rewardedVideo";

    void Start () {
        m_Button = GetComponent<Button>();

        if (m_Button) m_Button.onClick.AddListener(ShowAd);

        if(Advertisement.isSupported)
        {
            Advertisement.Initialize(gameId, false);
        }
	}
	
	void Update () {
        if (m_Button) m_Button.interactable = Advertisement.IsReady(placementId);
	}

    void ShowAd()
    {
        DisableCG(presentCanvas);
        var options = new ShowOptions
        {
            resultCallback = HandleShowResult
        };

        Advertisement.Show(placementId, options);
    }

    public void HidePresentCanvas()
    {
        DisableCG(presentCanvas);

        // MERCH is set to 1 once the panel has been shown, so it opens at most once per saved
        // profile.
        if(PlayerPrefs.GetInt("LEVEL")>1 && PlayerPrefs.GetInt("MERCH")==0)
        {
             merchPanel.SetActive(true);
            PlayerPrefs.SetInt("MERCH",1);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Video completed - Offer a reward to the player");
                // Reward is LEVEL × 49 + 128: level 3 gives 275 stars, and an unsaved level reads
                // as 0 and gives 128.
                Game_Controller.STARS += PlayerPrefs.GetInt("LEVEL")*49+128;
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped - Do NOT reward the player");

                break;
            case ShowResult.Failed:
                Debug.LogError("Video failed to show");
                break;
        }
    }

    /// <summary>
    /// Hiding by alpha alone would still catch clicks, so interactivity and raycasts are turned off
    /// too.
    /// </summary>
    void DisableCG(CanvasGroup cg)
    {
        cg.alpha = 0;
        cg.interactable=false;
        cg.blocksRaycasts = false;    
    }
}
