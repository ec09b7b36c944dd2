using UnityEngine;

using UnityEngine.Advertisements;

using UnityEngine.SocialPlatforms.Impl;

using UnityEngine.UI;

/// <summary>
/// Shows a rewarded Unity Ads video and grants one heart when it plays to the end.
/// </summary>
[RequireComponent(typeof(Button))]

public class OneMoreHeartVideo : MonoBehaviour

{

    Button m_Button;

    public NoMoreLivesPanel noMoreLivesPanel;

    private string gameId = "YOUR_UNITY_ADS_GAME_ID";

    public string placementId = "oneMoreHeart";



    void Start()
    {
        // Get the Button reference
        m_Button = GetComponent<Button>();
        if (m_Button)
        {
            m_Button.onClick.AddListener(ShowAd);
        }

        // Initialize the Ads service
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(gameId, false);
        }

    }



    void Update()

    {

        // Update button interactability
        if (m_Button)

        {

            // The button is polled every frame and is enabled only while the placement has an ad
            // ready.
            m_Button.interactable = Advertisement.IsReady(placementId);

        }

    }



    // Shows an Ad if available for the placementId
    void ShowAd()

    {

        ShowOptions options = new ShowOptions();

        // Fill in the Result Handler
        options.resultCallback = HandleShowResult;
        // Call Show and pass in the options
        Advertisement.Show(placementId, options);

    }

    // Handles the result of the shown ad.
    void HandleShowResult(ShowResult result)

    {

        // Only a Finished result gives the reward; Skipped and Failed give nothing.
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
            noMoreLivesPanel.GetLifeAfterVideo();



        }

        else if (result == ShowResult.Skipped)

        {

            Debug.LogWarning("Video was skipped - Do NOT reward the player");

        }

        else if (result == ShowResult.Failed)

        {
            Debug.LogError("Video failed to show");
        }



    }



    void DisableCG(CanvasGroup cg)
    {

        cg.alpha = 0;
        cg.interactable = false;
        cg.blocksRaycasts = false;

    }

}
