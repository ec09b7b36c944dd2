/*
 * Lets a placed room image be dragged onto another free spot of the same type, or removed from the
 * room by dropping it away from every spot. OnBeginDrag collects the matching spots, shows them,
 * and swaps the hidden image for a shared proxy image that follows the pointer. OnEndDrag picks
 * the nearest spot within range. It then re-parents the image there and moves the spot data string
 * across, or clears the old spot and destroys the image. Each change ends with a room save through
 * the panel's Room_Global_Panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class Dragable_Image : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {


	#region Variables

	/// <summary>
	/// Picks which spots this image may move to; OnBeginDrag ignores the drag when it is INDEFINED
	/// or Ground.
	/// </summary>
	[Header(" Spots Management ")]
	public Spot.SpotType spotType;
	/// <summary>
	/// Grandparent of this image, found in Start; its direct children must each carry a Spot, and
	/// it also holds the Spots_Panel.
	/// </summary>
	private Transform spotsParent;
	private Spot[] availableSpots;

	/// <summary>
	/// Shared proxy from Spots_Panel.imageToMove, visible only during a drag while this object's
	/// own Image is disabled.
	/// </summary>
	private Image dragableImage;
	private bool dragging;
	/// <summary>
	/// Local position inside the old spot, captured in OnBeginDrag and reused when snapping into a
	/// new spot.
	/// </summary>
	private float previousY, previousX;

	#endregion
	

	#region Start Update

	/// <summary>
	/// Requires this object to sit directly under a Spot whose parent is the spots panel.
	/// </summary>
	void Start () {
		
		spotsParent = transform.parent.parent;
		dragableImage = spotsParent.GetComponent<Spots_Panel> ().imageToMove.GetComponent<Image> ();

	}

	void Update () {

	}
	
	#endregion


	#region Custom Methods


	/// <summary>
	/// Gathers matching Spot children of spotsParent, in sibling order, into availableSpots,
	/// replacing the previous drag's list.
	/// </summary>
	private void StoreSpots(){

		int t_length = 0;

		List<Spot> t_spots = new List<Spot> ();

		for (int i = 0; i < spotsParent.childCount; i++) {
			
			if (spotsParent.GetChild (i).GetComponent<Spot> ().spotType == spotType) {
				
				t_length++;
				t_spots.Add (spotsParent.GetChild (i).GetComponent<Spot> ());
			
			}

			// Small images may also use the two Spots two levels under any child that has them,
			// whatever that child's own type.
			if (spotsParent.GetChild (i).childCount > 0 && spotsParent.GetChild (i).GetChild (0).childCount > 0 && spotType == Spot.SpotType.Small) {
				
				t_length += 2;

				t_spots.Add (spotsParent.GetChild (i).GetChild (0).GetChild (0).GetComponent<Spot> ());
				t_spots.Add (spotsParent.GetChild (i).GetChild (0).GetChild (1).GetComponent<Spot> ());

			}

		}

		availableSpots = t_spots.ToArray ();

	}


	private void ShowAvailableSpots(){
		
		for (int i = 0; i < availableSpots.Length; i++) {
			
			if (availableSpots [i] != null) {
				availableSpots [i].GetComponent<Image> ().enabled = true;
			}
			
		}

	}


	private void HideAvailableSpots(){

		for (int i = 0; i < availableSpots.Length; i++) {
			
			if (availableSpots [i] != null) {
				availableSpots [i].GetComponent<Image> ().enabled = false;
			}
			
		}


	}


	/// <summary>
	/// Expects a character first, then two numbers split by '.'; with a tail of 2.5 it clears item
	/// 5 of the second scroll view's content 2.
	/// </summary>
	private void SetObjectAsNotUsed(string data){
		
		int index = data.IndexOf ('.');
		
		int scrollViewContentIndex = Extns.ParseFast (data.Substring (1, index - 1));
		
		int objectIndex = Extns.ParseFast (data.Substring ((index + 1), (data.Length - index - 1)));
		
		Spot t_spot = transform.parent.GetComponent<Spot> ();
		
		Transform t_parentContent = t_spot.secondScrollView.GetChild (0).GetChild (scrollViewContentIndex);
		
		t_parentContent.GetChild (objectIndex).GetComponent<Dragable> ().isUsed = false;
		
		// Turns off the second child of the matching item, which is enabled again only when that
		// item is reused.
		t_parentContent.GetChild (objectIndex).GetChild (1).gameObject.SetActive (false);
		
	}


	/// <summary>
	/// Chooses the nearest shown spot within range and either leaves the image in place, moves it,
	/// or removes it.
	/// </summary>
	private void CheckIfOnSpot(){

		bool t_overSpot = false;

		int t_closestIndex = 0;
		
		// Any spot that passes the 200 range check beats this starting value, so the first spot
		// found in range always becomes the candidate.
		float t_shortestDistance = 5000.0f;
		
		// Search for spot that is the closest and in range

		for (int i = 0; i < availableSpots.Length; i++) {
			
			if (availableSpots[i] != null) {
				
				float t_distance = Vector3.Distance(dragableImage.transform.position, availableSpots[i].transform.position);
				
				// Measured between world positions; a spot 150 away beats one 180 away, and one
				// 250 away is never picked.
				if (t_distance <= 200f && t_distance < t_shortestDistance) {
					
					t_shortestDistance = t_distance;
					t_overSpot = true;
					t_closestIndex = i;

				}
					
			}

		}


		// No spot found

		if (!t_overSpot) {
			
			Spot t_spot = transform.parent.GetComponent<Spot> ();

			// Read before the reset below so the dropped item can be found again in the scroll
			// view.
			string t_data = t_spot.data;

			t_spot.data = "000";

			t_spot.isOccupied = false;

			// Destroy actual spots

			Room_Image_Prefab t_roomImage = GetComponent<Room_Image_Prefab>();
			if (t_roomImage != null) {
				t_roomImage.DestroySpots ();
			}

			// Saving waits 0.3 s; then the spot's "000" is saved and this object destroyed.
			StartCoroutine ("DelayedSaveCoroutine");
			
			SetObjectAsNotUsed (t_data); 

		} else {

			// Spot is on last spot

			if (availableSpots [t_closestIndex] == transform.parent.GetComponent<Spot> ()) {

				// Dropped back on its own spot: nothing moves, only the image is shown again.
				GetComponent<Image> ().enabled = true;

			} else if(availableSpots [t_closestIndex] != transform.parent.GetComponent<Spot> () && !availableSpots[t_closestIndex].isOccupied) {

				// Set current transform parent spot as available 

				transform.parent.GetComponent<Spot> ().isOccupied = false;

				// The old spot's data is captured before clearing and handed to the new spot, so
				// the saved item follows the image.
				string t_data = transform.parent.GetComponent<Spot> ().data;

				transform.parent.GetComponent<Spot> ().data = "000";

				// Snap

				transform.SetParent (availableSpots [t_closestIndex].transform);

				GetComponent<Image> ().enabled = true;

				transform.position = availableSpots [t_closestIndex].transform.position;

				// Keeps the vertical offset the image had inside its old spot and shifts x by the
				// old local x.
				transform.localPosition = new Vector3 (transform.localPosition.x - previousX, previousY, 0f);

				availableSpots [t_closestIndex].isOccupied = true;

				availableSpots [t_closestIndex].data = t_data;

				// Update spots

				Room_Image_Prefab t_roomImage = GetComponent<Room_Image_Prefab>();

				// Secondary spots are repositioned only when the image owns a right spot.
				if (t_roomImage != null && t_roomImage.rightSpot != null) {

					t_roomImage.MoveSpots ();

					Debug.Log ("Spots Moved");

				}

				// Save Data

				spotsParent.GetComponent<Spots_Panel> ().RGP.SaveRoomData ();

			} else if (availableSpots [t_closestIndex] != transform.parent.GetComponent<Spot> () && availableSpots[t_closestIndex].isOccupied){
				
				// Target already taken: the image stays in its old spot and is shown again.
				GetComponent<Image> ().enabled = true;

			}

		}

	}


	/// <summary>
	/// The 0.3 s delay runs before both the save and the object's destruction.
	/// </summary>
	private IEnumerator DelayedSaveCoroutine(){

		yield return new WaitForSeconds (0.3f);

		spotsParent.GetComponent<Spots_Panel> ().RGP.SaveRoomData ();

		Destroy (gameObject);

	}


	#endregion


	#region Interface Implementation

	/// <summary>
	/// Only reacts in edit mode; the drag's other callbacks are gated by dragging, so a refused
	/// drag has no effect.
	/// </summary>
	public void OnBeginDrag(PointerEventData eventData){

		if (Room_Global_Panel.canEdit && spotType != Spot.SpotType.INDEFINED && spotType != Spot.SpotType.Ground) {

			StoreSpots ();

			previousY = transform.localPosition.y;
			previousX = transform.localPosition.x;

			ShowAvailableSpots ();

			// The proxy copies this image's sprite at native size so the pointer carries the same
			// picture.
			dragableImage.sprite = GetComponent<Image> ().sprite;
			dragableImage.SetNativeSize ();
			dragableImage.enabled = true;
			GetComponent<Image> ().enabled = false;

			dragging = true;
		
		}
		

	}


	public void OnDrag(PointerEventData eventData){

		if (dragging) {
			
			// Screen pixel position, so the proxy follows the pointer only if its canvas maps
			// world units to pixels.
			dragableImage.transform.position = Input.mousePosition;

		}

	}


	public void OnEndDrag(PointerEventData eventData){

		if (dragging) {
			
			// Runs while the proxy still sits where it was dropped and the spot list from
			// OnBeginDrag is still set.
			CheckIfOnSpot ();

			dragableImage.enabled = false;
			
			HideAvailableSpots ();
			
			dragging = false;
			
		}

	}

	#endregion

}
