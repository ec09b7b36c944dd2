/*
 * Drives the room screen. Bottom buttons pick a category in the main scroll view, and each item
 * button there opens its own content in the second scroll view. It saves spot data from the spots
 * panel through Room_Data's PlayerPrefs methods and loads it back on Start. The save lists primary
 * spots first and secondary spots after them. Loading fills the primaries, then the secondary
 * spots kept by the window rule, in that order. The static canEdit flag, set by the editing
 * buttons, gates dragging in Dragable_Image.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class Room_Global_Panel : MonoBehaviour {

	
	#region Variables


	[Header(" Bottom Buttons Panel ")]
	public Transform bottomButtonsPanel;
	public Color pressedColor;
	public Color unPressedColor;
	/// <summary>
	/// Starts at 0, so the first category switch resets button 0's colour.
	/// </summary>
	private int previousIndex;

	[Header(" Scroll Views ")]
	public ScrollRect mainScrollRect;
	public ScrollRect secondScrollRect;

	[Header(" Spots Management ")]
	public Transform spotsParent;

	[Header(" Editing Settings ")]
	public GameObject itemsContainer;
	public GameObject enableEditingButton;
	public GameObject disableEditingButton;
	public static bool canEdit;

	public GameObject roomCookie, roomCookieShadow;

	#endregion


	#region Start Update


	void Start () {

		AddBottomButtonsListeners ();

		AddMainScrollViewButtonsListeners ();

		LoadData ();

		
	}
	

	void Update () {
		
	}
	
	#endregion



	#region Buttons


	private void AddBottomButtonsListeners(){

		int i = 0;

		// t_index is copied per pass so each listener keeps its own value rather than the final
		// counter; the n-th button found must be the n-th child of the panel.
		foreach (Button t_button in bottomButtonsPanel.GetComponentsInChildren<Button>()) {
			
			int t_index = i;

			t_button.onClick.AddListener (delegate{ ShowMainScrollViewContent (t_index);});

			i++;
		}

	}


	public void ShowMainScrollViewContent(int contentIndex){

		secondScrollRect.gameObject.SetActive (false);
		mainScrollRect.gameObject.SetActive (true);

		HideAllMainContents (contentIndex);

		bottomButtonsPanel.GetChild (previousIndex).GetComponent<Image> ().color = unPressedColor;

		bottomButtonsPanel.GetChild (contentIndex).GetComponent<Image> ().color = pressedColor;

		previousIndex = contentIndex;

		// The scroll rect's content is switched along with the visible child so scrolling moves
		// the shown list.
		mainScrollRect.content = mainScrollRect.transform.GetChild (0).GetChild (contentIndex).GetComponent<RectTransform> ();
		
	}


	private void HideAllMainContents(int indexToShow){
		
		Transform t_contents = mainScrollRect.transform.GetChild (0);
		
		for (int i = 0; i < t_contents.childCount; i++) {
			
			if (i != indexToShow) {

				t_contents.GetChild (i).gameObject.SetActive (false);
				
			} else {

				t_contents.GetChild (i).gameObject.SetActive (true);

			}
			
		}
		
	}


	private void AddMainScrollViewButtonsListeners(){

		Transform t_content = mainScrollRect.transform.GetChild (0);

		int l = 0;

		// l keeps counting across categories: with 3 buttons in category 0, category 1's first
		// button opens second-view content 3.
		for (int c = 0; c < t_content.childCount; c++) {

			// Inactive buttons are included so numbering does not depend on which category is
			// shown.
			foreach (Button t_button in t_content.GetChild(c).GetComponentsInChildren<Button>(true)) {

				int t_index = l;

				t_button.onClick.AddListener (delegate{ ShowSecondScrollViewContent (t_index);});

				l++;
			}

		}

	}


	public void ShowSecondScrollViewContent(int contentIndex){

		secondScrollRect.gameObject.SetActive (true);
		mainScrollRect.gameObject.SetActive (false);

		HideAllSecondContents (contentIndex);

		secondScrollRect.content = secondScrollRect.transform.GetChild (0).GetChild (contentIndex).GetComponent<RectTransform> ();

	}


	private void HideAllSecondContents(int indexToShow){

		Transform t_contents = secondScrollRect.transform.GetChild (0);

		for (int i = 0; i < t_contents.childCount; i++) {

			if (i != indexToShow) {

				t_contents.GetChild (i).gameObject.SetActive (false);

			} else {

				t_contents.GetChild (i).gameObject.SetActive (true);

			}

		}

	}


	#endregion



	#region Custom Methods

	/// <summary>
	/// Primaries first, then secondaries, each in sibling order; LoadSpotsDataCoroutine relies on
	/// this order when mapping data back.
	/// </summary>
	public void SaveRoomData(){
		
		int t_length = spotsParent.childCount;
		
		List<string> t_data = new List<string> ();
		
		for (int i = 0; i < t_length; i++) {
			
			if (!spotsParent.GetChild (i).GetComponent<Spot> ().isSecondary) {
				t_data.Add (spotsParent.GetChild (i).GetComponent<Spot> ().data);
			}
			
		}

		for (int i = 0; i < t_length; i++) {

			if (spotsParent.GetChild (i).GetComponent<Spot>().isSecondary) {
				t_data.Add (spotsParent.GetChild (i).GetComponent<Spot> ().data);
			}

		}

		Room_Data.SaveRoomStatePrefs (t_data.ToArray ());
		
	}


	public void LoadData(){
		
		string[] t_spotsData = Room_Data.LoadRoomStatePrefs ();
		
		StartCoroutine (LoadSpotsDataCoroutine(t_spotsData));
		
	}


	/// <summary>
	/// Waits 0.05 s before reading spots, then another 0.05 s between the primary and secondary
	/// passes.
	/// </summary>
	private IEnumerator LoadSpotsDataCoroutine(string[] data){
		
		yield return new WaitForSeconds (0.05f);

		List<Spot> t_spots = new List<Spot> ();

		for (int i = 0; i < spotsParent.childCount; i++) {

			if (!spotsParent.GetChild (i).GetComponent<Spot> ().isSecondary) {
				t_spots.Add (spotsParent.GetChild (i).GetComponent<Spot> ());
			}

		}

		// Number of primaries; data entries from this index onward belong to secondary spots.
		int previousCount = t_spots.Count;

		for (int i = 0; i < t_spots.Count; i++) {
			// Spots beyond the saved data keep their current state.
			if (data.Length > i) {
				t_spots [i].LoadSpotData (data [i]);
			}
		}
		
		yield return new WaitForSeconds (0.05f);

		int t_firstCurtainsIndex = 0;

		for (int i = 0; i < spotsParent.childCount; i++) {

			if (spotsParent.GetChild (i).GetComponent<Spot> ().isSecondary) {

				Transform t_secondaryRef = spotsParent.GetChild (i);
				
				// A right spot sits directly after its owner and is always kept; a left spot sits after
				// that right spot, two places after its owner, which decides whether it is kept.
				Transform t_parent = i > 1 && spotsParent.GetChild (i - 1).GetComponent<Spot> ().isSecondary ? spotsParent.GetChild (i - 2) : null;

				// Kept secondaries are renamed to their sibling index and appended after the
				// primaries.
				if (t_parent == null) {
					t_secondaryRef.name = i.ToString ();
					t_spots.Add (t_secondaryRef.GetComponent<Spot> ());
					continue;
				} else if (t_parent.GetComponent<Spot> ().spotType == Spot.SpotType.Window) {

					// Converts the owner's sibling index to its position among primaries, which is
					// its index in data; e.g. owner at sibling 4 with one secondary before it maps
					// to data[3].
					int t_parentIndex = t_parent.GetSiblingIndex ();
					int t_primarySpotsBefore = t_parentIndex;

					for (int j = 0; j < t_parentIndex; j++) {

						if (spotsParent.GetChild (j).GetComponent<Spot> ().isSecondary) {
							t_primarySpotsBefore--;
						}

					}


					t_parentIndex = t_primarySpotsBefore;

					string t_parentData = data [t_parentIndex];

					// An owner entry starting with "0" holds no item, so the secondary spot is
					// kept.
					if (t_parentData.Substring (0, 1) != "0") {
						
						int t_dataIndex = t_parentData.IndexOf ('.');
						
						int t_scrolViewIndex = Extns.ParseFast (t_parentData.Substring (1, t_dataIndex - 1));
						
						int t_objectIndex = Extns.ParseFast (t_parentData.Substring ((t_dataIndex + 1), (t_parentData.Length - t_dataIndex - 1)));
						
						Transform t_content = secondScrollRect.transform.GetChild (0).GetChild (t_scrolViewIndex);

						Dragable t_dragable = t_content.GetChild (t_objectIndex).GetComponent<Dragable> ();

						// A window whose item is a real window drops this secondary spot from the
						// load list.
						if (!t_dragable.isRealWindow) {

							t_secondaryRef.name = i.ToString();
							t_spots.Add (t_secondaryRef.GetComponent<Spot>());

						} 

					} else {

						t_secondaryRef.name = i.ToString();
						t_spots.Add (t_secondaryRef.GetComponent<Spot>());

					}

				} else {
					
					t_secondaryRef.name = i.ToString();
					t_spots.Add (t_secondaryRef.GetComponent<Spot>());

				}

			}

		}

		int spotsDiff = t_spots.Count - previousCount;

		// Starts at previousCount, so only the appended secondaries receive data, in the order
		// they were kept.
		for (int i = (t_spots.Count - spotsDiff); i < t_spots.Count; i++) {

			if (data.Length > i) {
				
				t_spots [i].LoadSpotData (data [i]);

			}

		}

		// Raised only after both passes finish.
		Room_Image_Prefab.canPlaceSecondarySpots = true;
		
		yield return null;

	}


	#endregion


	#region Editing


	/// <summary>
	/// Also shows the items list and hides the room cookie and its shadow; DisableEditing reverses
	/// each change.
	/// </summary>
	public void EnableEditing(){

		canEdit = true;

		itemsContainer.SetActive (true);
		enableEditingButton.SetActive (false);
		disableEditingButton.SetActive (true);

		roomCookie.SetActive (false);
		roomCookieShadow.SetActive (false);

	}


	public void DisableEditing(){

		canEdit = false;

		itemsContainer.SetActive (false);
		enableEditingButton.SetActive (true);
		disableEditingButton.SetActive (false);

		roomCookie.SetActive (true);
		roomCookieShadow.SetActive (true);

	}


	#endregion

}
