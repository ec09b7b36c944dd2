/*
 * Offers two public methods that each play one assigned AudioSource.
 */
using UnityEngine;

public class Room_Cookie : MonoBehaviour {
	[Header(" Sounds ")]
	public AudioSource jumpSound;
	public AudioSource blinkSound;

	// -----

	void Start() {

	}
	void Update() {
		
	}

	public void PlayJumpSound() {
		jumpSound.Play();
	}

	public void PlayBlinkSound() {
		blinkSound.Play();
	}
}
