/*
 * Keeps the music, sounds and vibration toggles in step across their buttons, the audio volumes
 * and PlayerPrefs. Start loads the saved states and then wires the buttons. Each click flips a
 * state through the matching Enable or Disable method. That method swaps the button sprite, sets
 * the volume where there is audio, and saves the new value.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings_Manager : MonoBehaviour {

    [Header(" Buttons ")]
    public Button musicButton;
    public Button soundsButton;
    public Button vibrationButton;

    [Header(" Sounds ")]
    public AudioSource musicSound;
    public AudioSource[] sounds;



    [Header(" Sprites ")]
    public Sprite ONSprite;
    public Sprite OFFSprite;

    [Header(" Links ")]
    public string privacyPolicyLink;
    public string rateUsLink;

    [Header(" States ")]
    private bool musicState = true;
    private bool soundsState = true;
	/// <summary>
	/// Static, so one value is shared by every instance and readable as
	/// Settings_Manager.vibrationState.
	/// </summary>
	public static bool vibrationState = true;

	// Use this for initialization
	void Start () {
        LoadValues();
    }

    // Update is called once per frame
    void Update()
    {

    }

        public void LoadValues()
    {
        // The keys hold 10 for off and 11 for on; a key never saved reads as 0, so on first launch
        // every toggle stays on.
        if (PlayerPrefs.GetInt("MUSIC") == 10 )
        {
            DisableMusic();
        }

        if (PlayerPrefs.GetInt("SOUNDS") == 10 )
        {
            DisableSounds();
        }


        if (PlayerPrefs.GetInt("VIBRATION") == 10 )
        {
            DisableVibration();
        }
        

        // add listeners
        vibrationButton.onClick.AddListener(() =>
        {
            VibrationMethod();
        });

        musicButton.onClick.AddListener(() =>
        {
            MusicMethod();
        });

        soundsButton.onClick.AddListener(() =>
        {
            SoundsMethod();
        });
    }

    public void VibrationMethod()
    {
        if (vibrationState == true)
        {
            DisableVibration();
        }
        else
        {
            EnableVibration();
        }
    }

    public void MusicMethod()
    {
        if (musicState == true)
        {
            DisableMusic();
        }
        else
        {
            EnableMusic();
        }
    }

    public void SoundsMethod()
    {
        if (soundsState == true)
        {
            DisableSounds();
        }
        else
        {
            EnableSounds();
        }
    }

    public void DisableVibration()
    {
        vibrationState = false;
        vibrationButton.image.sprite = OFFSprite;
        PlayerPrefs.SetInt("VIBRATION", 10);
    }

    public void EnableVibration()
    {
        vibrationState = true;
        vibrationButton.image.sprite = ONSprite;
        PlayerPrefs.SetInt("VIBRATION", 11);
    }

    public void DisableMusic()
    {
        musicState = false;
        musicButton.image.sprite = OFFSprite;
        // Music is silenced through its volume rather than stopped, so playback carries on and
        // EnableMusic only needs to restore volume 1.
        musicSound.volume = 0;
        PlayerPrefs.SetInt("MUSIC", 10);
    }

    public void EnableMusic()
    {
        musicState = true;
        musicButton.image.sprite = ONSprite;
        musicSound.volume = 1;
        PlayerPrefs.SetInt("MUSIC", 11);
    }

    public void DisableSounds()
    {
        soundsState = false;
        soundsButton.image.sprite = OFFSprite;

        // Every source in sounds is muted; sources not listed in the array keep their volume.
        for (int i = 0; i < sounds.Length; i++)
        {
            sounds[i].volume = 0;
        }

        PlayerPrefs.SetInt("SOUNDS", 10);
    }

    public void EnableSounds()
    {
        soundsState = true;
        soundsButton.image.sprite = ONSprite;

        for (int i = 0; i < sounds.Length; i++)
        {
            sounds[i].volume = 1;
        }

        PlayerPrefs.SetInt("SOUNDS", 11);
    }

   
    public void OpenPrivacyPolicy()
    {
        // Opens whatever privacyPolicyLink holds through Application.OpenURL.
        Application.OpenURL(privacyPolicyLink);
    }

    public void Rate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
    }
}
