/*
 * Lets a UI item be dragged onto a room. On press it collects every spot under the container's
 * spotContainer whose spotType matches its own Spot, shows them, and moves the shared drag image
 * with the pointer. On release it snaps to the closest matching spot within maxDistanceFromSpot,
 * replacing any item already there. Placing instantiates the container's prefab under the spot,
 * writes which panel item occupies it into the spot's data, marks this item used and asks
 * Room_Global_Panel to save. The parent Dragable_Image_Container supplies the shared image, spots,
 * prefab and distance limit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Dragable : MonoBehaviour {

    [Header(" This Object ")]
    [HideInInspector]public Sprite thisSprite;

    [Header(" Image To Drag ")]
    Dragable_Image_Container DIC;
    Image dragableImage;

    [Header(" Drag Management ")]
    bool dragging;

    [Header(" Spots Management ")]
    Spot[] availableSpots;
    /// <summary>
    /// A used item ignores presses until SetPreviousObjectAsNotUsed frees it when another item
    /// replaces it.
    /// </summary>
    [HideInInspector]public bool isUsed;

    public bool isRealWindow;
    public bool isMirror;

    [Header(" UI Position Correction ")]
    public int xCorrection;
    public int yCorrection;
    /// <summary>
    /// Passed as a Vector2 to the placed Room_Image_Prefab for its spots and idealPos.
    /// </summary>
    public int secXpos;
    public int secYpos;


    // Use this for initialization
    void Start () {
        thisSprite = transform.GetChild(0).GetComponent<Image>().sprite;
        DIC = GetComponentInParent<Dragable_Image_Container>();
        dragableImage = DIC.dragableImage.GetComponent<Image>();
    }

    /// <summary>
    /// Two passes: the first counts matching spots to size the array, the second fills it in child
    /// order. It is rebuilt on every press.
    /// </summary>
    void StoreSpots(){
        int i = 0;
        for (int j = 0; j < DIC.spotContainer.childCount;j++){
            if (DIC.spotContainer.GetChild(j).GetComponent<Spot>().spotType
            == GetComponent<Spot>().spotType){
                i++;
            }
        }
        availableSpots = new Spot[i];
        int k = 0;
        for (int j = 0; j < DIC.spotContainer.childCount; j++){
            if (DIC.spotContainer.GetChild(j).GetComponent<Spot>().spotType
            == GetComponent<Spot>().spotType){
                availableSpots[k] = DIC.spotContainer.GetChild(j).GetComponent<Spot>();
                k++;
            }
        }

    }

    void ShowAvailableSpots(){
        for (int j = 0; j < availableSpots.Length;j++){
            availableSpots[j].GetComponent<Image>().enabled = true;
        }
    }
    void HideAvailableSpots(){
        for (int j = 0; j < availableSpots.Length; j++){
            availableSpots[j].GetComponent<Image>().enabled = false;
        }

    }

  
    // Update is called once per frame
void Update () {
        // A drag starts only if the EventSystem's selected object is this item and it is not
        // already placed.
        if (Input.GetMouseButtonDown(0) && isUsed == false){
            if (EventSystem.current.currentSelectedGameObject == this.gameObject){
                StoreSpots();
                ShowAvailableSpots();
                dragableImage.sprite = thisSprite;
                dragableImage.SetNativeSize();
                dragableImage.enabled = true;
                dragging = true;
            }
        }
        else if (Input.GetMouseButton(0)){
            if (dragging){
                // The shared image follows the raw mouse position in screen pixels.
                DIC.dragableImage.position = Input.mousePosition;
            }
        }
        else if (Input.GetMouseButtonUp(0)){
            if (dragging){
                CheckIfOnSpot();
                dragableImage.enabled = false;
                HideAvailableSpots();
                dragging = false;
            }
        }
    }

    void ApplyCorrection(Transform imageTransform){
        Vector3 pos = imageTransform.localPosition;
        float screenW = Screen.width;
        // The sign of the image's x against half the screen width picks the direction: right of
        // centre adds xCorrection, left subtracts it.
        pos.x += Mathf.Sign(imageTransform.position.x - screenW/2) * xCorrection;
        pos.y = yCorrection;
        imageTransform.localPosition = pos;
    }

    void CheckIfOnSpot(){
        bool isNear = false;
        int closestIndex = 0;
        // Only spots within maxDistanceFromSpot can win, and the closest one does; without such a
        // spot nothing is placed.
        float minDistance = 50000;
        for (int j = 0; j < availableSpots.Length;j++){
            float distance = Vector3.Distance(dragableImage.transform.position, 
                                              availableSpots[j].transform.position);
            if (distance < minDistance && distance <= DIC.maxDistanceFromSpot){
                minDistance = distance;
                isNear = true;
                closestIndex = j;
            }
            
        }
        if (isNear){
            if (!availableSpots[closestIndex].isOccupied){
                PlaceObject(closestIndex);
            }else{
                // The occupied spot's data names its current item, which is freed before its
                // placed image and spots are destroyed.
                string data = availableSpots[closestIndex].data;
               
                SetPreviousObjectAsNotUsed(data);
                availableSpots[closestIndex].transform.GetChild(0).GetComponent<Room_Image_Prefab>().DestroySpots();
                Destroy(availableSpots[closestIndex].transform.GetChild(0).gameObject);
                PlaceObject(closestIndex);
            }
        }
    }

    void PlaceObject(int spotIndex){
        GameObject newObject = Instantiate(DIC.imagePrefab,
                    availableSpots[spotIndex].transform.position,
                    Quaternion.identity,
                    availableSpots[spotIndex].transform);

        // Secondary spots and mirror items drop the first two children of the new instance.
        if (availableSpots[spotIndex].isSecondary || isMirror){
            Destroy(newObject.transform.GetChild(0).gameObject);
            Destroy(newObject.transform.GetChild(1).gameObject);
        }
        if(isRealWindow){
            newObject.GetComponent<Room_Image_Prefab>().InitCurtainsSpot(new Vector2(secXpos,secYpos));
        }


        newObject.GetComponent<Room_Image_Prefab>().PlaceSpots(new Vector2(secXpos, secYpos));
        newObject.GetComponent<Room_Image_Prefab>().idealPos = new Vector2(secXpos, secYpos);
        newObject.GetComponent<Dragable_Image>().spotType = 
            GetComponent<Spot>().spotType;
        Image objectImage = newObject.GetComponent<Image>();
        objectImage.sprite = thisSprite;
        objectImage.SetNativeSize();

        ApplyCorrection(newObject.transform);
        isUsed = true;
        transform.GetChild(1).gameObject.SetActive(true);

        // Ground items stretch to fill the whole spot rect.
        if (objectImage.GetComponent<Dragable_Image>().spotType == Spot.SpotType.Ground){
            RectTransform RT = objectImage.GetComponent<RectTransform>();
                             RT.anchorMin = new Vector2(0,0);
                             RT.anchorMax = new Vector2(1,1);
                             RT.offsetMin = Vector2.zero;
                             RT.offsetMax = Vector2.zero;
                             RT.pivot = new Vector2(.5f, .5f);
        }
        availableSpots[spotIndex].isOccupied = true;
        // The data is "1", then the panel index, a dot and the item index, e.g. panel 2, item 5
        // gives "12.5"; SetPreviousObjectAsNotUsed parses it back.
        availableSpots[spotIndex].data = "1" + transform.parent.GetSiblingIndex().ToString()
            + "." + transform.GetSiblingIndex().ToString();
        // Saved after every placement, so a replaced item's freeing and the new data are stored
        // together.
        DIC.RGP.SaveRoomData();
    }
    void SetPreviousObjectAsNotUsed(string previousData){
        int indexOfSeparator = previousData.IndexOf('.');
        // Skips the leading character and reads the panel index up to the dot and the item index
        // after it: "12.5" gives panel 2, item 5.
        int parentIndex = Extns.ParseFast(previousData.Substring(1, indexOfSeparator - 1));
        int childIndex = Extns.ParseFast(previousData.Substring(indexOfSeparator + 1,previousData.Length - indexOfSeparator - 1));
        // Panels are found among the siblings of this item's own panel, so both must share that
        // parent.
        Transform objectpanel = transform.parent.parent.GetChild(parentIndex);
        objectpanel.GetChild(childIndex).GetComponent<Dragable>().isUsed = false;
        // Hides the used marker that PlaceObject showed on that item.
        objectpanel.GetChild(childIndex).GetChild(1).gameObject.SetActive(false);
    }
  

}
