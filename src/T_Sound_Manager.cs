using UnityEngine;
using System.Collections;

public class T_Sound_Manager : MonoBehaviour {

	[Header(" Sounds ")]
	public AudioSource discussionBubble;
	public AudioSource evilLaugh, bgMusic;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	public void PlayDiscussionBubbleSound(){
		
		discussionBubble.Play ();
		
	}


	public void StopBackgroundMusic(){

		StartCoroutine (StopBackgroundMusicCoroutine ());

	}

	public void PlayBackgroundMusic(){
		
		// A running fade is stopped and the volume reset to 0.3, which undoes an earlier fade.
		StopAllCoroutines ();
		bgMusic.volume = 0.3f;
		
		bgMusic.Play ();
		
	}

	public void PlayEvilLaugh(){

		evilLaugh.Play ();

	}


	private IEnumerator StopBackgroundMusicCoroutine(){
		
		// Volume drops 0.005 per tick, about 60 ticks from 0.3 to silence.
		float step = 0.005f;
		
		while (bgMusic.volume > 0f) {
			
			bgMusic.volume -= step;
			
			yield return new WaitForSeconds (Time.deltaTime / 2f);
			
		}
		
		bgMusic.Stop ();
		
		yield return null;
	}
}
