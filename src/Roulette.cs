/*
 * Spins the wheel to a weighted random sector. Start builds a list where each sector index is
 * repeated by its weight, and SpinRoulette draws from it and animates the rotation with an easing
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Roulette : MonoBehaviour {

	public int[] probability;
	public List<int> indexes;

	[Header(" Settings ")]
	public int initialAngle = 25;
	public int step = 45;
	public int suspensTurns = 3;

	// Use this for initialization
	void Start () {
		indexes = new List<int> ();

		InitializeList ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private void InitializeList(){
		
		// With probability {1,3} the list is [0,1,1,1], so sector 1 is drawn three times in four.
		for (int i = 0; i < probability.Length; i++) {
			
			for (int j = 0; j < probability [i]; j++) {
				indexes.Add (i);
			}
			
		}
		
	}


	public void SpinRoulette(){

		int t_randomIndex = Random.Range (0, indexes.Count);

		int t_drawnIndex = indexes [t_randomIndex];

		// With the defaults, sector 2 targets 3*360+25+45*2 = 1195 degrees.
		StartCoroutine (SpinRouletteCoroutine (suspensTurns * 360 + initialAngle + (step * t_drawnIndex)));

	}


	private IEnumerator SpinRouletteCoroutine(int targetAngle){

		Debug.Log (targetAngle * Mathf.Deg2Rad);

		float angle = 0f;

		while (angle < targetAngle) {

			// Each step covers 1% of the remaining angle; within 10 degrees it snaps to the target
			// so the loop ends.
			angle = Mathf.LerpUnclamped (angle, targetAngle, 0.01f);

			if (Mathf.Abs (angle - targetAngle) < 10f) {
				angle = targetAngle;
			}

			transform.localEulerAngles = new Vector3 (0f, 0f, angle);

			yield return new WaitForSeconds (Time.deltaTime / 2f);

		}

		yield return null;

	}
}
