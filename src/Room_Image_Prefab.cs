/*
 * Manages the two secondary spots of a placed room image whose parent carries a Spot. On Start, a
 * non-secondary parent of type Carpet, Ground, Asset or Small has both spots destroyed. For other
 * types the spots move out as siblings right after the parent, and Curtains first loses its left
 * spot. Destroying a spot that holds an object marks that object as unused again in the parent's
 * second scroll view. PlaceSpotsCoroutine repositions the spots around the image once the static
 * canPlaceSecondarySpots is true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Room_Image_Prefab : MonoBehaviour {
	[Header(" 2 Spots ")]
	public Transform rightSpot;
	public Transform leftSpot;

	[HideInInspector]
	public Vector2 idealPos;

	/// <summary>
	/// Shared by every instance; PlaceSpotsCoroutine polls it every 0.05 s and waits until it is
	/// true.
	/// </summary>
	public static bool canPlaceSecondarySpots;

	// -----

	void Start() {	
		var spotParentSpotType = transform.parent.GetComponent<Spot>().spotType;
		var spotParentSiblingIndex = transform.parent.GetSiblingIndex();	

		if(!transform.parent.GetComponent<Spot>().isSecondary) {
			if(spotParentSpotType == Spot.SpotType.Carpet || spotParentSpotType == Spot.SpotType.Ground || spotParentSpotType == Spot.SpotType.Asset || spotParentSpotType == Spot.SpotType.Small) {
				DestroySpots();
			}
			else {
				if(spotParentSpotType == Spot.SpotType.Curtains && leftSpot != null) {
					string leftSpotData = leftSpot.GetComponent<Spot>().data;
					// Only data containing a dot names an object. "000" has none, so a spot that
					// was already emptied releases nothing.
					if(leftSpotData.Contains(".")) {
						SetObjectAsNotUsed(leftSpot.GetComponent<Spot>().data);
					}
					leftSpot.GetComponent<Spot>().data = "000";
					Destroy(leftSpot.gameObject);
				}
				
				if(rightSpot != null) {
					rightSpot.GetComponent<Spot>().secondScrollView = transform.parent.GetComponent<Spot>().secondScrollView;
					// The spots are inserted after the parent spot in the grandparent, right at +1
					// and left at +2, keeping them next to it in sibling order.
					rightSpot.SetParent(transform.parent.parent);
					rightSpot.SetSiblingIndex(spotParentSiblingIndex + 1);
					rightSpot.localScale = new Vector3(2.5f, 2.5f, 2.5f);
				}
				if(leftSpot != null) {
					leftSpot.GetComponent<Spot>().secondScrollView = transform.parent.GetComponent<Spot>().secondScrollView;
					leftSpot.SetParent(transform.parent.parent);
					leftSpot.SetSiblingIndex(spotParentSiblingIndex + 2);
					leftSpot.localScale = new Vector3(2.5f, 2.5f, 2.5f);
				}
			}
		}
	}
	
	public void DestroySpots() {
		if(rightSpot != null) {
			string rightSpotData = rightSpot.GetComponent<Spot>().data;
			if(rightSpotData.Contains(".")) {
				SetObjectAsNotUsed(rightSpot.GetComponent<Spot>().data);
			}
			rightSpot.GetComponent<Spot>().data = "000";
			Destroy(rightSpot.gameObject);
		}
		if(leftSpot != null) {
			string leftSpotData = leftSpot.GetComponent<Spot>().data;
			if(leftSpotData.Contains(".")) {
				SetObjectAsNotUsed(leftSpot.GetComponent<Spot>().data);
			}
			leftSpot.GetComponent<Spot>().data = "000";
			Destroy(leftSpot.gameObject);
		}
	}

	public void InitCurtainsSpot(Vector2 pos) {
		StartCoroutine(InitCurtainsCoroutine(pos));
	}

	IEnumerator InitCurtainsCoroutine(Vector2 pos) {
		yield return new WaitForSeconds(0.3f);
	
		// After 0.3 s a curtain keeps only its right spot, which is retyped as Curtains and scaled
		// to 3.
		if(leftSpot != null) {			
			Destroy(leftSpot.gameObject);
			leftSpot = null;
		}

		if(rightSpot != null) {
			rightSpot.GetComponent<Spot>().spotType = Spot.SpotType.Curtains;
			rightSpot.localScale = new Vector3(3f, 3f, 3f);
		}

		yield return new WaitForSeconds(0.1f);		
		yield return null;
	}

	void SetObjectAsNotUsed(string data) {
		var indexOfDot = data.IndexOf('.');		
		// For data "x3.7", the characters after the first one up to the dot give imgIndex 3, and
		// the part after the dot gives imgToSpawnIndex 7.
		var imgIndex = Extns.ParseFast(data.Substring(1, indexOfDot - 1));
		var imgToSpawnIndex = Extns.ParseFast(data.Substring(indexOfDot + 1, data.Length - indexOfDot - 1));
		
		var spotParentSpot = transform.parent.GetComponent<Spot>();
		var secondScrollView = spotParentSpot.secondScrollView;

		var allImgParent = secondScrollView.GetChild(0).GetChild(imgIndex);
		// This makes the object draggable again and deactivates its second child.
		allImgParent.GetChild(imgToSpawnIndex).GetComponent<Dragable>().isUsed = false;

		allImgParent.GetChild(imgToSpawnIndex).GetChild(1).gameObject.SetActive(false);
	}

	// -----

	public void MoveSpots() {
		PlaceSpots(idealPos);
	}

	public void PlaceSpots(Vector2 idealPos) {		
		StartCoroutine(PlaceSpotsCoroutine(idealPos));
	}

	IEnumerator PlaceSpotsCoroutine(Vector2 idealPos) {
		while(!canPlaceSecondarySpots) {
			yield return new WaitForSeconds(0.05f);
		}

		yield return new WaitForSeconds(0.2f);

		if(rightSpot != null) {
			// Parenting under this image first makes anchoredPosition relative to it. SetParent
			// keeps the world position when the spot returns to the grandparent.
			rightSpot.SetParent(transform);	
			var rightSpotRect = rightSpot.GetComponent<RectTransform>();
			rightSpotRect.anchoredPosition = new Vector2(idealPos.x, idealPos.y);
			rightSpot.SetParent(transform.parent.parent);
			
			var spotParentIndex = transform.parent.GetSiblingIndex();	
			rightSpot.SetSiblingIndex(spotParentIndex + 1);
		}

		if(leftSpot != null) {
			var spotParentIndex = transform.parent.GetSiblingIndex();	
			leftSpot.SetParent(transform);
			var leftSpotRect = leftSpot.GetComponent<RectTransform>();
			// The left spot mirrors the right across the image: an idealPos of (40, 10) puts right
			// at (40, 10) and left at (-40, 10).
			leftSpotRect.anchoredPosition = new Vector2(-idealPos.x, idealPos.y);
			leftSpot.SetParent(transform.parent.parent);
			leftSpot.SetSiblingIndex(spotParentIndex + 2);
		}

		yield return null;
	}

	/// <summary>
	/// Dropping the references makes later DestroySpots, InitCurtainsSpot and PlaceSpots calls
	/// leave the current spots in place.
	/// </summary>
	public void UnlinkSecondarySpots() {
		rightSpot = null;
		leftSpot = null;
	}
}
