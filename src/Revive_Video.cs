using UnityEngine;
using UnityEngine.Advertisements;

public class Revive_Video : MonoBehaviour {

    public Game_Controller gameController;
    public Rigidbody2D playerRigidbody;

    private string gameId = "YOUR_GAME_ID";
    public string placementId = "reviveVideo";


	void Start ()
    {
        if(Advertisement.isSupported)
        {
            // Ads are initialised only on supported platforms, so ShowAd never finds a placement
            // ready on other platforms.
            Advertisement.Initialize(gameId);
        }
	}
	

    public void ShowAd()
    {
        // When no ad is ready, nothing is shown and no callback runs, so the player is not
        // revived.
        if(Advertisement.IsReady(placementId))
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(placementId, options);
        }
    }

    //This method will be called from unity ads with the result (the player completed watching the video or not)
    void HandleShowResult(ShowResult result)
    {
        // Only a fully watched video revives. Skipped or failed videos give nothing.
        if(result == ShowResult.Finished)
        {
            Debug.Log("Video completed - We can revive");

            //make the player a rigidbody
            playerRigidbody.bodyType = RigidbodyType2D.Dynamic;

            //apply a small force

            playerRigidbody.GetComponent<Character_Controller>().Rocket();
        }

        else if(result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
        }

        else if(result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
    }
}
