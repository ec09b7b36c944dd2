/*
 * Initializes Unity Ads at startup when the platform supports it, and on request shows a video
 * from one placement, logging whether the viewer finished, skipped or failed to watch it.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager_UAds : MonoBehaviour {
    private string gameId = "YOUR_GAME_ID";
    public string placementId = "video";

    // Start is called before the first frame update
    void Start() {
        if (Advertisement.isSupported) {
            Advertisement.Initialize(gameId);
        }
    }

    public void ShowAd() {
        // Nothing happens when the placement has no ad ready, so no result callback arrives in
        // that case.
        if (Advertisement.IsReady(placementId)) {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show(placementId, options);
        }
    }

    private void HandleShowResult(ShowResult result) {
        if (result == ShowResult.Finished) {
            Debug.Log("Video completed - Offer a reward to the player");
        } else if (result == ShowResult.Skipped) {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
        } else if (result == ShowResult.Failed) {
            Debug.LogError("Video failed to show");
        }
    }


}
