/*
 * Shows a present button each time a shared static counter equals showPresentEvery, and plays a
 * reveal when the button is clicked. The present image shakes for about two seconds, then hides
 * while star particles and text appear. At that point 100 stars are added and saved, and four
 * seconds later the reveal panel is hidden and deactivated. Canvas groups are switched through
 * alpha, interactable and blocksRaycasts together.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Present_Manager : MonoBehaviour {

    [Header(" Some Values ")]
    public int showPresentEvery;
    public static int counter = 0;
    public CanvasGroup PRESENTBUTTON;

    [Header(" Reaveal CG ")]
    public CanvasGroup REVEAL;

    public Image PresentToShake;
    public UIParticleSystem StarsParticles;
    public GameObject Halo;
    public GameObject StarsText;

    [Header(" Sounds ")]
    public Sounds_Manager SM;

    private void Start()
    {
        DisableCG(REVEAL);
    }

    // Update is called once per frame
    void Update()
    {
        if (counter == showPresentEvery)
        {
            ShowPresentButton();
            // Resetting to 0 means the button reappears only after the counter climbs back to
            // showPresentEvery.
            counter = 0;
        }
    }

    void ShowPresentButton()
    {
        EnableCG(PRESENTBUTTON);
    }

    //called when the present button is clicked
    public void PresentButtonAction()
    {
        REVEAL.gameObject.SetActive(true);

        DisableCG(PRESENTBUTTON);
        EnableCG(REVEAL);

        PresentToShake.color = Color.white;

        Halo.SetActive(true);
        StarsText.SetActive(false);
        StartCoroutine("PresentRevealCoroutine");
    }

    IEnumerator PresentRevealCoroutine()
    {
        // play sound
        SM.PlayDrumRollSound();

        //start shaking effect
        float shakeDuration = 2f;
        float time = 0;
        Vector3 imageInitialPos = PresentToShake.transform.position;

        while(time < shakeDuration)
        {
            // shake for 2 seconds
            ShakeImage(PresentToShake);

            yield return new WaitForSeconds(0.005f);
            // Each shake offsets from the current position, so restoring the start position on
            // every pass keeps each jolt 10 units from the start instead of letting offsets add
            // up.
            PresentToShake.transform.position = imageInitialPos;

            // Time.deltaTime is added once per pass, so the loop ends when the frame times since
            // it began sum to shakeDuration.
            time += Time.deltaTime;
        }

        // after 2 seconds , hide the image and show the stars and the text
        PresentToShake.color = new Color(0, 0, 0, 0);
        StarsParticles.PlayParticleSystem();
        StarsText.SetActive(true);
        Game_Controller.STARS += 100;
        Game_Controller.SaveStats();

        yield return new WaitForSeconds(4f);
        StarsText.SetActive(false);
        Halo.SetActive(false);

        DisableCG(REVEAL);
        REVEAL.gameObject.SetActive(false);

        yield return null;
    }

    void ShakeImage(Image im)
    {
        float magnitude = 10;
        
        //pick a random direction
        float x = Random.Range(-1f,1f);
        float y = Random.Range(-1f, 1f);
        float z = Random.Range(-1f, 1f);

        Vector3 direction = new Vector3(x,y,z);

        // Normalizing gives the offset a length of magnitude whatever the random values; for
        // example (0.3, -0.4, 0) becomes (0.6, -0.8, 0) and moves the image by (6, -8, 0).
        Vector3 finalPos = im.transform.position + direction.normalized * magnitude;
        im.transform.position = finalPos;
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
