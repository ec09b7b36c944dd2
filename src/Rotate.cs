using UnityEngine;

public class Rotate : MonoBehaviour {

    public float angle;

	// Use this for initialization
	void Start () {
		
	}

    // Update is called once per frame
    void Update()
    {
        // Turns by angle degrees every frame, so the spin speed depends on frame rate.
        transform.Rotate(new Vector3(0, 0, angle));
    }
}
