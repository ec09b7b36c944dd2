/*
 * Runs the room chest reward from panel opening to reveal. OpenRoomChestReward resets and shows
 * the panel. OpenChest picks a random object button under objectsViewportParent, unlocks it and
 * starts the shake-and-reveal coroutine. OpenRoom hides the panel again. The unlock is saved to
 * PlayerPrefs in the same "ObjectState" key format that Room_Unlock_Manager reads on Start. The
 * room button stays hidden from opening until three seconds after the reveal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Room_Chest_Manager : MonoBehaviour {
	[Header(" Managers ")]
	public Room_Global_Panel roomGlobalPanel;


	[Header(" UI ")]
	public CanvasGroup chestRewardPanel;
	public Image chestToShake;
	public GameObject rewardText, halo;
	public Sounds_Manager SM;
	public UIParticleSystem chestPresentParticles;
	public GameObject roomButton;

	[Header(" Levels Map UI ")]
	public GameObject levelsMapChest;

	[Header(" Reward Management ")]
	public GameObject rewardImageContainer;
	public Image rewardImage;
	public Transform objectsViewportParent;

	[Header(" Sound ")]
	public AudioSource hurraySound;

	// -----

	void Start() {

	}
	void Update() {
		
	}

	public void OpenRoomChestReward() {
		// InitRewardPanel runs first so that a reopened panel starts with the chest visible and
		// clickable again.
		InitRewardPanel();

		levelsMapChest.SetActive(false);
		Game_Controller.hasCollectedRoomChest = false;
		chestRewardPanel.gameObject.SetActive(true);
		roomButton.SetActive(false);
	}

	/// <summary>
	/// Undoes the reveal left by ChestRewardCoroutine: full chest opacity, hidden halo and reward
	/// image, and clicks re-enabled.
	/// </summary>
	void InitRewardPanel() {
		halo.SetActive(false);
		rewardImageContainer.SetActive(false);
		chestToShake.color = new Color(1f, 1f, 1f, 1f);
		chestToShake.raycastTarget = true;
	}

	// ----- Chest

	public void OpenChest() {
		// Blocks further taps so that a second reward cannot be drawn while the coroutine runs.
		chestToShake.raycastTarget = false;		
		SetReward();
		StartCoroutine("ChestRewardCoroutine");
	}

	void SetReward() {
		int viewPortChildCount = objectsViewportParent.childCount;		
		int randomCategory = UnityEngine.Random.Range(0, viewPortChildCount);

		Transform category = objectsViewportParent.GetChild(randomCategory);
		int categoryChildCount = category.childCount;
		// The index starts at 1, so child 0 of a category is never chosen; Room_Unlock_Manager
		// skips it the same way.
		int randomObject = UnityEngine.Random.Range(1, categoryChildCount);

		Button b = category.GetChild(randomObject).GetComponent<Button>(); 
		b.interactable = true;

		// The key joins both indices, so category 2 and object 3 give "ObjectState23"; a value of
		// 1 means unlocked.
		PlayerPrefs.SetInt("ObjectState" + randomCategory + "" + randomObject, 1);

		rewardImage.sprite = b.transform.GetChild(0).GetComponent<Image>().sprite;

		ConfigureScrollView(randomCategory);
	}

	void ConfigureScrollView(int category) { 
		int typeIndex = 0;

		// Maps the category to a main tab: 0-4 give 0, 5-8 give 1, 9-10 give 2, 11 gives 3, 12-13
		// give 4 and 14 gives 5. For example, category 10 gives 2, and anything above 14 keeps 0.
		if(category < 5) typeIndex = 0;
		else if(category >= 5 && category < 9) typeIndex = 1;
		else if(category >= 9 && category < 11) typeIndex = 2;
		else if(category == 11) typeIndex = 3;
		else if(category >= 12 && category < 14) typeIndex = 4;
		else if(category == 14) typeIndex = 5;

		roomGlobalPanel.ShowMainScrollViewContent(typeIndex);
		roomGlobalPanel.ShowSecondScrollViewContent(category);
	}

	// ----- Animation

	IEnumerator ChestRewardCoroutine() {
		SM.PlayDrumRollSound();

		float shakeDuration = 2f;
		float time = 0f;
		Vector3 imageInitialPos = chestToShake.transform.position;

		// Each pass offsets the chest and waits at least a frame, then restores the start position
		// so offsets never add up. Time grows by one deltaTime per pass, so the shake lasts about
		// two seconds.
		while(time < shakeDuration) {
			ShakeImage(chestToShake);			
			yield return new WaitForSeconds(0.005f);
			chestToShake.transform.position = imageInitialPos;
			time += Time.deltaTime;
		}

		// Show Reward
		hurraySound.Play();
		halo.SetActive(true);
		rewardImageContainer.SetActive(true);
		// Alpha 0 hides the chest while the halo and reward image show in its place.
		chestToShake.color = new Color(0f, 0f, 0f, 0f);
		chestPresentParticles.PlayParticleSystem();
		rewardText.SetActive(true);
		Game_Controller.SaveStats();

		yield return new WaitForSeconds(3f);

		roomButton.SetActive(true);
		yield return null;
	}

	public void OpenRoom() {
		rewardText.SetActive(false);
		chestRewardPanel.gameObject.SetActive(false);
		roomButton.SetActive(false);
	}

	void ShakeImage(Image im) {
		float magnitude = 10f;
		float modifX = UnityEngine.Random.Range(-1f, 1f);		
		float modifY = UnityEngine.Random.Range(-1f, 1f);
		float modifZ = UnityEngine.Random.Range(-1f, 1f);		


		Vector3 dir = new Vector3(modifX, modifY, modifZ);
		// The random vector is normalized, so each jump is exactly 10 units long whatever the
		// random values.
		Vector3 finalPos = im.transform.position + dir.normalized * magnitude;
		im.transform.position = finalPos;
	}
	
	void EnableCG(CanvasGroup cg) {
		cg.alpha = 1f;
		cg.interactable = true;
		cg.blocksRaycasts = true;
	}

	void DisableCG(CanvasGroup cg) {
		cg.alpha = 0f;
		cg.interactable = false;
		cg.blocksRaycasts = false;
	}
}
