/*
 * Locks every object button in secondSrollView on Start, then unlocks each one whose PlayerPrefs
 * key "ObjectState" + category index + object index holds 1.
 */
using UnityEngine;
using UnityEngine.UI;

/*
 * This Class Loads And Saves The Unlock-State For The Room Image Prefabs
 */ 
public class Room_Unlock_Manager : MonoBehaviour {
	[Header(" Containers ")]
	public Transform secondSrollView;

	// -----

    void Start() {
		LockAllObjects();
		LoadObjectsState();
    }

	void LockAllObjects() {
		for(int i = 0; i < secondSrollView.childCount; i++) {
			// Child 0 of each category is skipped here and in LoadObjectsState.
			for(int j = 1; j < secondSrollView.GetChild(i).childCount; j++) {
				secondSrollView.GetChild(i).GetChild(j).GetComponent<Button>().interactable = false;
			}
		}
	}

	void LoadObjectsState() {
		for(int i = 0; i < secondSrollView.childCount; i++) {
			for(int j = 1; j < secondSrollView.GetChild(i).childCount; j++) {
				// GetInt returns 0 for a missing key, so objects that were never saved stay
				// locked.
				int objectState = PlayerPrefs.GetInt("ObjectState" + i + "" + j);
				if(objectState == 1) {
					secondSrollView.GetChild(i).GetChild(j).GetComponent<Button>().interactable = true;
				}
			}
		}
	}

    void Update() {
        
    }
}
