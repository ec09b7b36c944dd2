/*
 * Keeps a marker line at the best height reached. It starts at the saved BestDistance, is pushed
 * up while the player climbs above it, and SaveBestLine stores the run's peak when it beats the
 * saved value.
 */
using UnityEngine;

public class Best_Manager : MonoBehaviour {

    [Header(" Line ")]
    public Transform bestDistanceLine;
    public Transform player;
    public AudioSource bestSound;

    float higherPlayerPos;

    // Use this for initialization
    void Start () {
        bestDistanceLine.gameObject.SetActive(false);
        Vector2 pos = new Vector2();
        pos.x = 0;
        pos.y = PlayerPrefs.GetFloat("BestDistance");

        // A missing key reads as 0, so the line stays hidden until a best above 1 has been saved.
        if (pos.y > 1){
            bestDistanceLine.position = pos;
            bestDistanceLine.gameObject.SetActive(true);
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    void FixedUpdate(){
        if (player.position.y > bestDistanceLine.position.y){
            // The line moves with the player, so this compares against the current peak and
            // records only new heights.
            higherPlayerPos = player.position.y;
            bestDistanceLine.position = new Vector2(0, player.position.y);
        }
    }

    public void SaveBestLine(){
        if (higherPlayerPos > PlayerPrefs.GetFloat("BestDistance")){
            PlayerPrefs.SetFloat("BestDistance", higherPlayerPos);

        }
    }
    public void ShowLine(){
        bestDistanceLine.gameObject.SetActive(true);
    }
    
}
