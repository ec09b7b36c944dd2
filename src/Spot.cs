/*
 * Restores a room spot from its saved data string and rebuilds the image placed on it.
 * LoadSpotData decodes the string into an occupied flag, a section index and an item index. It
 * then finds that item in the catalog under secondScrollView, marks it used, and copies its sprite
 * into a new imagePrefab instance parented to the spot. The item's Dragable values then position
 * that image: ApplyCorrection shifts it at once, and a coroutine places its side spots 0.1 seconds
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Spot : MonoBehaviour
{
    //Enums
    [Header(" Position ")]
    public SpotType spotType;
    public Type thisType;


    //States
    [Header(" State ")]
    public bool isOccupied;
    /// <summary>
    /// Secondary spots strip the new image's first two children, and turn real windows into
    /// Curtains images instead of creating a curtains spot.
    /// </summary>
    public bool isSecondary;
    /// <summary>
    /// Catalog root: sections are the children of its first child, and items are the children of a
    /// section.
    /// </summary>
    public Transform secondScrollView;
    public GameObject imagePrefab = null;



    //Saving/Loading
    [Header(" Saving / Loading ")]
    [HideInInspector]
    public string data = "000";

    /// <summary>
    /// Format is one flag digit, the section index, a dot, then the item index: "13.4" means
    /// occupied, section 3, item 4. The default "000" has flag 0, so nothing is rebuilt.
    /// </summary>
    public void LoadSpotData(string loadedData)
    {
        data = loadedData;
        if(data.Length < 3)
        {
            return;
        }

        int occupiedFlag = data.Substring(0,1).ParseFast();
        if(occupiedFlag == 1)
        {
            isOccupied = true;
            int dotIndex = data.IndexOf('.');
            int indexSection = data.Substring(1,dotIndex-1).ParseFast();
            int indexItem = data.Substring(dotIndex+1,data.Length-dotIndex-1).ParseFast();

            Transform sect = secondScrollView.GetChild(0).GetChild(indexSection);
            Dragable dragable = sect.GetChild(indexItem).GetComponent<Dragable>();
            // Marks the catalog item as used and activates its second child; the sprite is read
            // from its first child's Image.
            dragable.isUsed = true;
            sect.GetChild(indexItem).GetChild(1).gameObject.SetActive(true);
            Sprite spr = sect.GetChild(indexItem).GetChild(0)
            .GetComponent<UnityEngine.UI.Image>().sprite;

            InstantiateImage(spr,dragable.isRealWindow,dragable.isMirror,new Vector2(dragable.secXpos,dragable.secYpos));
            // GetChild(0) is the image just instantiated only when the spot had no children
            // before, since Instantiate appends the new object as the last child.
            ApplyCorrection(transform.GetChild(0),dragable.yCorrection,dragable.xCorrection);
            PlaceSecondarySpots(transform.GetChild(0), dragable);

        }
    }

    private void InstantiateImage(Sprite spriteToSet)
    {
        GameObject go = Instantiate(imagePrefab,transform.position,Quaternion.identity,transform);
        go.GetComponent<Dragable_Image>().spotType = spotType;
        UnityEngine.UI.Image im = go.GetComponent<UnityEngine.UI.Image>();
        im.sprite = spriteToSet;
        im.SetNativeSize();
        if(go.GetComponent<Dragable_Image>().spotType == SpotType.Ground)
        {
            RectTransform rt = im.GetComponent<RectTransform>();
            rt.anchorMin = new Vector2(0,0);
            rt.anchorMax = new Vector2(1,1);
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f,0.5f);
        }
    }

    //Para las secundarias y la mirror
    private void InstantiateImage(Sprite spriteToSet, bool isRealWindow, bool isMirror, Vector2 idealPos)
    {
        GameObject go = Instantiate(imagePrefab,transform.position,Quaternion.identity,transform);
        go.GetComponent<Dragable_Image>().spotType = spotType;

        if(isSecondary || isMirror)
        {
            if(go.transform.childCount > 1)
            {
                // Destroy takes effect at the end of the frame, so GetChild(1) still finds the
                // original second child after the first has been destroyed.
                Destroy(go.transform.GetChild(0).gameObject);
                Destroy(go.transform.GetChild(1).gameObject);
            }
            go.GetComponent<Room_Image_Prefab>().UnlinkSecondarySpots();
        }

        if(isRealWindow)
        {
            if(!isSecondary)
            {
                go.GetComponent<Room_Image_Prefab>().InitCurtainsSpot(idealPos);
            }
            else
            {
                go.GetComponent<Dragable_Image>().spotType = SpotType.Curtains;
            }
        }

        UnityEngine.UI.Image im = go.GetComponent<UnityEngine.UI.Image>();
        im.sprite = spriteToSet;
        im.SetNativeSize();
        // Ground images stretch to fill the spot with zero offsets instead of keeping the sprite's
        // native size.
        if(go.GetComponent<Dragable_Image>().spotType == SpotType.Ground)
        {
            RectTransform rt = im.GetComponent<RectTransform>();
            rt.anchorMin = new Vector2(0,0);
            rt.anchorMax = new Vector2(1,1);
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f,0.5f);
        }
    }

    private void ApplyCorrection(Transform imageTransform, int yCorrection, int xCorrection)
    {
        Vector3 pos = imageTransform.localPosition;
        float widthScreen = Screen.width;
        // Pushes x away from the screen centre by xCorrection: with width 1080 and world x 300,
        // Sign(-240) is -1, so x drops by xCorrection. y is replaced, not shifted.
        pos.x += Mathf.Sign(imageTransform.position.x-widthScreen/2) * xCorrection;
        pos.y = yCorrection;
        imageTransform.localPosition = pos;
    }

    private void PlaceSecondarySpots(Transform imageTransform, Dragable imageDragable)
    {
        StartCoroutine(PlaceSecondarySpotsCoroutine(imageTransform,imageDragable));
    }

    IEnumerator PlaceSecondarySpotsCoroutine(Transform imageTransform, Dragable imageDragable)
    {
        yield return new WaitForSeconds(0.1f);
        Room_Image_Prefab roomImagePrefab = imageTransform.GetComponent<Room_Image_Prefab>();
        // Spots are placed only when the image carries Room_Image_Prefab with both side spots
        // assigned; otherwise the coroutine just ends.
        if(roomImagePrefab != null && roomImagePrefab.rightSpot != null && roomImagePrefab.leftSpot != null)
        {
            Vector2 idealPos = new Vector2(imageDragable.secXpos,imageDragable.secYpos);
            roomImagePrefab.idealPos = idealPos;
            roomImagePrefab.PlaceSpots(idealPos);
        }
        yield return null;
    }



    //Enums
    public enum SpotType{
        Wall,
        Window,
        Small,
        Big,
        Carpet,
        Ground,
        Curtains,
        Asset,
        INDEFINED
    }
    public enum Type{
        Spot,
        Object
    }



}
