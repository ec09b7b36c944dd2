/*
 * Drives a draining meter on the Slider of this GameObject. Other classes raise the static
 * actualSliderValue as a target. During GAME the slider eases toward that target while the target
 * falls by unfillRate every unfillDelay seconds. When the slider reaches zero it sets
 * Character_Controller.gameOverTrigger and refills. In MENU the meter is held full.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hamburger_Manager : MonoBehaviour {

    [Header(" Debug Options ")]
    public bool debug;

    [Header("Slider")]
    private Slider thisSlider;
    public static float actualSliderValue;

    [Header("Unfill Values")]
    public float unfillRate;
    public float unfillDelay;
    float thisTime;

    /// <summary>
    /// When false, draining stops and the loss check is skipped too.
    /// </summary>
    public static bool canUnfill = true;

    public static bool resetSlider = false;
    
    void Start () {
        thisSlider = transform.GetComponent<Slider>();
        actualSliderValue = thisSlider.maxValue;
    }
	
    void Update ()
    {
        if (Game_Controller.state == Game_Controller.GameState.MENU)
        {
            if (thisSlider.value != thisSlider.maxValue)
            {
                thisSlider.value = thisSlider.maxValue;
                actualSliderValue = thisSlider.value;
            }
        }
        else if (Game_Controller.state == Game_Controller.GameState.GAME)
        {
            // If we manage to go above the maximum, we set it down to be equal to the maximum
            if (actualSliderValue > thisSlider.maxValue)
            {
                actualSliderValue = thisSlider.maxValue;
            }

            // Setting the actual slider value...
            thisSlider.value = Mathf.Lerp(thisSlider.value, actualSliderValue, 0.05f);

            // The running condition
            if (canUnfill == true)
            {

                // Making it unfill...
                if (thisTime < unfillDelay)
                {
                    thisTime += Time.deltaTime;
                }
                else
                {
                    thisTime = 0f;
                    if (!debug)
                    {
                        // debug stops only the draining; for example, unfillRate 1 with
                        // unfillDelay 0.5 loses about 2 per second.
                        actualSliderValue -= unfillRate;
                    }
                }

                // LOOSE
                if (thisSlider.value <= 0)
                {
                    Character_Controller.gameOverTrigger = true;
                    thisSlider.value = thisSlider.maxValue;
                    actualSliderValue = thisSlider.maxValue;
                }
            }
        }
    }
}
