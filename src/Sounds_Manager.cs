/*
 * Holds one AudioSource for each game sound and exposes a play method for each, plus a stop for
 * background music. Other components, such as Present_Manager for the drum roll, call these
 * methods through a reference.
 */
using UnityEngine;

public class Sounds_Manager : MonoBehaviour {

    [Header(" Audio Sources ")]
    public AudioSource BackgroundMusic;
    public AudioSource Button;
    public AudioSource Star;
    public AudioSource Donut;
    public AudioSource Defeat;
    public AudioSource DrumRoll;
    public AudioSource Jump;

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void PlayBackgroundMusic()
    {
        BackgroundMusic.Play();
    }

    public void StopBackgroundMusic()
    {
        BackgroundMusic.Stop();
    }

    public void PlayButtonSound()
    {
        // AudioSource.Play restarts the clip from the beginning if it is already playing.
        Button.Play();
    }

    public void PlayStarSound()
    {
        Star.Play();
    }
    
    public void PlayDonutSound()
    {
        Donut.Play();
    }

    public void PlayDefeatSound()
    {
        Defeat.Play();
    }

    public void PlayDrumRollSound()
    {
        DrumRoll.Play();
    }

    public void PlayJumpSound()
    {
        Jump.Play();
    }
}
