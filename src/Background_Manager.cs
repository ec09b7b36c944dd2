/*
 * Swaps this object's sprite when ChangeBackground is called: a random background while the saved
 * PROGRESSION is below 30, otherwise the last one in the array.
 */
using UnityEngine;

public class Background_Manager : MonoBehaviour {

    [Header(" Backgrounds ")]
    public Sprite[] backgrounds;
    SpriteRenderer thisSpriteRenderer;

	// Use this for initialization
	void Start () {
        thisSpriteRenderer = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void ChangeBackground(){
        if (PlayerPrefs.GetInt("PROGRESSION") < 30){
            // Integer Random.Range excludes its upper bound, so the last background is never drawn
            // here and only appears from progression 30 on.
            thisSpriteRenderer.sprite = backgrounds[Random.Range(0, backgrounds.Length - 1)];

        }
        else{
            thisSpriteRenderer.sprite = backgrounds[backgrounds.Length - 1];
        }
    }
}
