/*
 * Runs a tutorial scene. On start it either jumps straight to the Main scene or marks the tutorial
 * as seen, then loads the saved star count. The public methods reveal the platforms and finger
 * hint, count stars, and fade out to Main. Stars live in a static field saved under STARS.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms.Impl;

public class Tutorial_Manager : MonoBehaviour {

    public bool forceTutorial;

    [Header(" Player ")]
    public T_Character_Controller tCharacterController;

    [Header(" Platforms ")]
    public GameObject tutorialPlatforms;

    [Header(" UI ")]
    public GameObject fingerUI;
    public GameObject starsUI;
    public Text starsText;
    public Image fadeOutPanel;
    public float fadeOutAfter;

    // Start is called before the first frame update

    void Start() {

        // Tutorial or main game?
        if (forceTutorial == false) {
            // The value 42 is written below on the first run, so later runs skip to Main unless
            // forceTutorial is set.
            if (PlayerPrefs.GetInt("TUTORIAL") == 42) {
                SceneManager.LoadSceneAsync("Main");
            }
            else {
                fadeOutPanel.GetComponent<CanvasGroup>().alpha = 0;
                PlayerPrefs.SetInt("TUTORIAL", 42);
            }
        }
        else {
            fadeOutPanel.GetComponent<CanvasGroup>().alpha = 0;
        }

        // Stars...
        STARS = PlayerPrefs.GetInt("STARS");

    }

    // Update is called once per frame
    void Update() {

    }

    public void ShowPlatforms() {
        tutorialPlatforms.SetActive(true);
        fingerUI.SetActive(true);
        tCharacterController.jumpForce = 10;
        tCharacterController.canMove = true;
    }

    public void HideFinger() {
        fingerUI.SetActive(false);
    }

    public void EnableStarsUI() {
        starsUI.SetActive(true);
    }

    [Header(" Stars stuff ")]
    public static int STARS;
    public void IncreaseStarsAmount() {
        STARS++;
        starsText.text = STARS.ToString();
        PlayerPrefs.SetInt("STARS", STARS);
    }

    public void FadeOutToMenu() {
        StartCoroutine(FadeOutToMenuCoroutine());
    }

    IEnumerator FadeOutToMenuCoroutine() {
        yield return new WaitForSeconds(fadeOutAfter);
        float step = .0075f;
        CanvasGroup cg = fadeOutPanel.GetComponent<CanvasGroup>();
        // Each pass adds 0.0075 to alpha, so a fade from 0 takes 134 passes, each waiting half a
        // frame's time, before Main loads.
        while (cg.alpha < 1) {
            cg.alpha += step;
            yield return new WaitForSeconds(Time.deltaTime / 2);
        }

        SceneManager.LoadSceneAsync("Main");

    }

}
