/*
 * Plays a loading interlude on this object's CanvasGroup whenever the static canAnimate flag is
 * set. Items slide one after another into marker positions, the doll drifts right each frame, and
 * the loading text cycles its dots. Update starts both coroutines on the first frame of a showing,
 * counts up to duration and then starts CGAlphaFade. The fade clears the flags and restores the
 * positions captured in Start, so the next showing starts fresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Entracte_Animation : MonoBehaviour {

    [Header(" Managers ")]
    public Game_Controller gameController;

    [Header(" Entracte Values ")]
    public float duration;
    public float itemsSpeed;
    public float dollSpeed;

    /// <summary>
    /// Seconds elapsed in the current showing, compared against duration in Update.
    /// </summary>
    float thisTime;

    [Header(" Items ")]
    public Image Doll;
    public Text Loading;
    public Image Cloud;
    public Image Donut;
    public Image Hamburger;
    public Image Star;

    [Header(" Initial Positions ")]
    Vector3 dollInitialPos;
    Vector3 cloudInitialPos;
    Vector3 donutInitialPos;
    Vector3 hamburgerInitialPos;
    Vector3 starInitialPos;

    [Header(" Final Positions ")]
    public Image CloudFinalPos;
    public Image DonutFinalPos;
    public Image HamburgerFinalPos;
    public Image StarFinalPos;

    [Header(" Animation values ")]
    public static bool canAnimate = false;
    bool playing;

    void Start () {
        StoreInitialPositions();
    }
	
    void StoreInitialPositions()
    {
        dollInitialPos = Doll.transform.position;
        cloudInitialPos = Cloud.transform.position;
        donutInitialPos = Donut.transform.position;
        hamburgerInitialPos = Hamburger.transform.position;
        starInitialPos = Star.transform.position;
    }

	void Update () {
        
        if(canAnimate) {
            // AnimateEntracte sets playing on its first step, which runs inside StartCoroutine, so
            // the next frame does not start the coroutines again.
            if(!playing) {
                EnableCG(GetComponent<CanvasGroup>());
                StartCoroutine("AnimateEntracte");
                StartCoroutine("AnimateLoadingText");
            }
            
            // After duration, the timer restarts at zero and the fade begins; canAnimate stays
            // true until the fade ends, so the doll keeps moving while it fades.
            if(thisTime < duration) {
                thisTime += Time.deltaTime;
            } else {
                thisTime = 0;
                StartCoroutine("CGAlphaFade");
                StopCoroutine("AnimateLoadingText");
            }
            
            Vector3 pos = Doll.transform.position;
            // dollSpeed is added once per frame and is not scaled by deltaTime, so the doll's
            // speed follows the frame rate.
            pos.x += dollSpeed;
            Doll.transform.position = pos;
        }
	}

    IEnumerator AnimateEntracte() {

        playing = true;

        float speed = 0.4f;
        float distanceToCheck = 3;
        float toWait = 0.01f;

        // Each step covers 40% of the remaining gap, for example 100 units, then 60, then 36,
        // until it is within 3 units, when the item snaps onto its marker.
        while(Vector3.Distance(Cloud.transform.position, CloudFinalPos.transform.position) > distanceToCheck) {
            Cloud.transform.position = Vector3.Lerp(Cloud.transform.position, CloudFinalPos.transform.position, speed);
            yield return new WaitForSeconds(toWait);
        }
        Cloud.transform.position = CloudFinalPos.transform.position;

        while(Vector3.Distance(Donut.transform.position, DonutFinalPos.transform.position) > distanceToCheck) {
            Donut.transform.position = Vector3.Lerp(Donut.transform.position, DonutFinalPos.transform.position, speed);
            yield return new WaitForSeconds(toWait);
        }
        Donut.transform.position = DonutFinalPos.transform.position;

        while(Vector3.Distance(Hamburger.transform.position, HamburgerFinalPos.transform.position) > distanceToCheck) {
            Hamburger.transform.position = Vector3.Lerp(Hamburger.transform.position, HamburgerFinalPos.transform.position, speed);
            yield return new WaitForSeconds(toWait);
        }
        Hamburger.transform.position = HamburgerFinalPos.transform.position;

        while(Vector3.Distance(Star.transform.position, StarFinalPos.transform.position) > distanceToCheck) {
            Star.transform.position = Vector3.Lerp(Star.transform.position, StarFinalPos.transform.position, speed);
            yield return new WaitForSeconds(toWait);
        }
        Star.transform.position = StarFinalPos.transform.position;

        yield return null;
    }

    IEnumerator AnimateLoadingText()
    {
        float delay = 0.5f;

        // This loop never ends on its own; Update stops it when the fade begins.
        while(true) {
            Loading.text = "LOADING";
            yield return new WaitForSeconds(delay);
            Loading.text = "LOADING.";
            yield return new WaitForSeconds(delay);
            Loading.text = "LOADING..";
            yield return new WaitForSeconds(delay);
            Loading.text = "LOADING...";
            yield return new WaitForSeconds(delay);
        }
    }

    IEnumerator CGAlphaFade()
    {
        float ratio = 0.05f;
        
        // Alpha falls by 0.05 every 0.05 seconds, so a full fade takes about 20 steps, roughly one
        // second.
        while(GetComponent<CanvasGroup>().alpha > 0) {

            GetComponent<CanvasGroup>().alpha -= ratio;
            yield return new WaitForSeconds(0.05f);
        }
        // Clearing both flags, the timer and the positions here lets the next showing start from
        // the stored positions with its full duration.
        canAnimate = false;
        playing = false;
        thisTime = 0;

        ResetAllPositions();
        DisableCG(GetComponent<CanvasGroup>());
        
        yield return null;
    }

    void ResetAllPositions()
    {
        Doll.transform.position = dollInitialPos;
        Cloud.transform.position = cloudInitialPos;
        Donut.transform.position = donutInitialPos;
        Hamburger.transform.position = hamburgerInitialPos;
        Star.transform.position = starInitialPos;
    }

    void EnableCG(CanvasGroup cg)
    {
        cg.alpha = 1;
        cg.interactable = true;
        cg.blocksRaycasts = true;
    }

    void DisableCG(CanvasGroup cg)
    {
        cg.alpha = 0;
        cg.interactable = false;
        cg.blocksRaycasts = false;
    }
}
