using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Holds the shared drag image, spot parent, snap distance and prefab that every Dragable in its
/// hierarchy looks up in Start.
/// </summary>
public class Dragable_Image_Container : MonoBehaviour {

    public Room_Global_Panel RGP;
    public Transform dragableImage;
    public Transform spotContainer;
    public float maxDistanceFromSpot;
    public GameObject imagePrefab;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


    

}
