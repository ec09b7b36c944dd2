using UnityEngine;
using UnityEngine.UI;

public class Character_Shop : MonoBehaviour {

    [Header(" Some Values ")]
    public int price;

    [Header(" Text for Price ")]
    public Text priceText;

	// Use this for initialization
	void Start () {
        if (priceText == null){
            priceText = transform.GetChild(0).GetChild(0).GetComponent<Text>();
        }
        // The price is written once at start. Later changes to price are not shown.
        priceText.text = "" + price;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
