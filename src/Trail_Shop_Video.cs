/*
 * Counts finished rewarded ads for one placement and keeps the count in PlayerPrefs, so progress
 * survives restarts. The text shows how many ads remain. When the count reaches videosToWatch, the
 * shop manager's purchase effects play and this button destroys itself. For example, with
 * videosToWatch 5 and 2 stored, the text shows 3, and the fifth finished ad triggers the effects.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using UnityEngine.Advertisements;

[RequireComponent(typeof(Button))]
public class Trail_Shop_Video : MonoBehaviour
{    
    Button m_Button;
    private int videosWatched;

    [Header(" UI ")]
    public Text adsToWatchText;

    [Header(" Trail Shop Manager ")]
    Trails_Shop_Manager trailShopManager;   

    //Check with your own
    string gameId = "YOUR_GAME_ID";

    [Header(" Ad Settings ")]
    public string placementId = "trail_01";
    public int videosToWatch=5;

    void Start()
    {
        trailShopManager = FindObjectOfType<Trails_Shop_Manager>();
        m_Button = GetComponent<Button>();

        if (m_Button) m_Button.onClick.AddListener(ShowAd);

        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(gameId, false);
        }

        // The key includes placementId, so each placement keeps its own count; a missing key reads
        // as 0.
        videosWatched = PlayerPrefs.GetInt("VIDEOSWATCHED" + placementId);
        adsToWatchText.text = (videosToWatch - videosWatched).ToString();

        if(videosWatched == videosToWatch)
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {
        // The button stays clickable only while an ad for this placement is ready.
        if (m_Button) m_Button.interactable = Advertisement.IsReady(placementId);

    }

    void ShowAd()
    {
        var options = new ShowOptions
        {
            resultCallback = HandleShowResult
        };

        Advertisement.Show(placementId, options);
    }

    void DiminishCounter()
    {        
        videosWatched++;
        PlayerPrefs.SetInt("VIDEOSWATCHED" + placementId, videosWatched);

        // Saving before the comparison means the final count is stored even though the object is
        // destroyed right after.
        if (videosWatched == videosToWatch)
        {
            trailShopManager.purchaseParticles.PlayParticleSystem();
            trailShopManager.purchaseSound.Play();

            Destroy(gameObject);            
        }
        else
        {
            adsToWatchText.text = (videosToWatch - videosWatched).ToString();
        }
    }

    void HandleShowResult(ShowResult result)
    {
        // Only a finished ad advances the counter; skipped and failed ads are just logged.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("Video completed - Offer a reward to the player");
                DiminishCounter();
                break;
            case ShowResult.Skipped:
                Debug.LogWarning("Video was skipped - Do NOT reward the player");

                break;
            case ShowResult.Failed:
                Debug.LogError("Video failed to show");
                break;
        }
    }
}
