/*
 * Hides its object at start when a roll of 0 to 100 exceeds appearanceChance; with 70, rolls 71 to
 * 100 hide it.
 */
using UnityEngine;

public class Appearance_Chance : MonoBehaviour {

    [Header(" Appearance Chance ")]
    public int appearanceChance;

// Use this for initialization
void Start () {
        int dice = Random.Range(0,101);
        if(dice > appearanceChance){
            this.gameObject.SetActive(false);
        }
}
}
