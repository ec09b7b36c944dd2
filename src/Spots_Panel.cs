using UnityEngine;

/// <summary>
/// Holds the floating drag image and the panel used for saving. Both are read by Dragable_Image.
/// </summary>
public class Spots_Panel : MonoBehaviour {


	public Transform imageToMove;
	public Room_Global_Panel RGP;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
