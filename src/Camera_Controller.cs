/*
 * Makes the camera follow the player upward only: it jumps to the player's y whenever the player
 * is above it, keeps x at 0 and never moves back down.
 */
using UnityEngine;

public class Camera_Controller : MonoBehaviour {

    public GameObject Player;
    Vector3 initialPos;
    

    // Use this for initialization
    void Start () {
        initialPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        SetCameraPosition();
	}
    void SetCameraPosition(){
        if (Player.transform.position.y > this.transform.position.y){
            Vector3 pos = Player.transform.position;
            pos.x = 0;
            // z of -10 keeps the camera in front of the 2D scene.
            pos.z = -10;
            transform.position = pos;
        }
    }
    
}
