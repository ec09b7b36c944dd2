/*
 * Controls the tutorial player: automatic bouncing on platforms, horizontal drag steering, star
 * pickups and a jetpack that ends the tutorial. Jumps only happen after the first mouse click,
 * which canMove gates and which is itself consumed without steering. Triggers report to
 * Tutorial_Manager for the finger hint, star counter and fade to the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class T_Character_Controller : MonoBehaviour {



	#region Variables

	[Header(" Managers ")]
	public Tutorial_Manager tutorialManager;

	[Header(" Jump Settings ")] 
	public Rigidbody2D _rigidbody;
	public float jumpForce;
	public float maxJumpSpeed;
	private bool falling;
	private bool firstJump;
	private float thistimeToCheck;
	private Vector2 initialPos;

	[Header(" New Movement Control ")]
	public float maxX;
	public float moveSpeedCoef;
	private Vector3 slidePressedPos, slideReleasedPos;
	private float pressedXPos;

	[Header(" Triggers ")]
	[HideInInspector] public bool canMove;
	private bool firstClick, hitStar;

	[Header(" Jetpack ")]
	public float jetpackForce;
	public float jetpackDuration;
	public SpriteRenderer jetpack;
	public ParticleSystem jetpackParticles;

	[Header(" Sounds ")]
	public AudioSource jumpSound;
	public AudioSource starSound;
	 
	[Header(" Blocked Settings ")]
	private float delayToCheck = 0.5f;

	#endregion


	#region Start Update

	void Start () {
		
		initialPos = transform.position;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// Jump does nothing before firstClick, so this first-frame call moves nothing.
		if (!firstJump) {
			
			Jump ();
			
			firstJump = true;
			
		}
		
		if (_rigidbody.velocity.y < 0f) {
			
			falling = true;
			
		} else {
			
			falling  = false;
			
		}

		if (canMove) {
			
			// The click that sets firstClick returns early, so that frame skips steering and the
			// stillness check.
			if (!firstClick && Input.GetMouseButtonDown (0)) {
				
				firstClick = true;
				return;
				
			}
			
			ManageSlideControl ();
			
		}

		if (Vector3.Distance (_rigidbody.velocity, Vector3.zero) < 0.005f) {
			
			CheckIfBlocked ();
			
		} else if (thistimeToCheck != 0f) {
			
			thistimeToCheck = 0f;
			
		}
		
	}

	#endregion


	#region Custom Methods


	private void CheckIfBlocked(){

		if (thistimeToCheck > delayToCheck) {

			Jump ();
			thistimeToCheck = 0f;

		} else {
			
			thistimeToCheck += Time.deltaTime;
			
		}

	}


	private void Jump(){

		// Before the first click, landings and the stillness timer produce no jump.
		if (firstClick) {
			
			Vector2 t_newVel = _rigidbody.velocity;

			t_newVel.y = jumpForce;

			_rigidbody.velocity = t_newVel;

			if (jumpSound != null) {
				jumpSound.Play ();
			}
			
		}

	}


	#endregion


	#region Triggers/Collisions

	private void OnCollisionEnter2D(Collision2D collision){
		
		if (collision.transform.tag == "Platform" && falling) {
			
			Jump ();
			
		}
		
	}

	private void OnTriggerEnter2D(Collider2D collision){

		if (collision.gameObject.name == "Hide Finger Trigger") {
			tutorialManager.HideFinger ();
		} else if (collision.tag == "Star") {

			// The first star also turns on the stars UI; later stars only add to the count.
			if (!hitStar) {
				tutorialManager.EnableStarsUI ();
				tutorialManager.IncreaseStarsAmount ();

				hitStar = true;
			} else {
				tutorialManager.IncreaseStarsAmount ();
			}

			starSound.Play ();
			// Disabling the star stops it triggering again.
			collision.gameObject.SetActive (false);

		} else if (collision.transform.name == "Jetpack") {

			Destroy (collision.gameObject);
			StartCoroutine ("JetpackCoroutine");

		}

	}

	/// <summary>
	/// Steering is relative: the body moves from where it was at press time by the drag distance
	/// scaled by screen width.
	/// </summary>
	private void ManageSlideControl(){
		
		if (Input.GetMouseButtonDown (0)) {

			slidePressedPos = GetCorrectedMousePosition ();
			slideReleasedPos = GetCorrectedMousePosition ();

			pressedXPos = transform.position.x;

		} else if (Input.GetMouseButton (0)) {
			
			slideReleasedPos = GetCorrectedMousePosition ();
			
			float deltaX = slideReleasedPos.x - slidePressedPos.x;

			Vector3 newPos = transform.position;

			// With a 1000 px wide screen and moveSpeedCoef 10, a 200 px drag targets pressedXPos +
			// 2; each frame covers 35% of the gap.
			float toXPos = pressedXPos + deltaX * moveSpeedCoef / Screen.width;

			newPos.x = Mathf.Lerp (newPos.x, toXPos, 0.35f);

			newPos.x = Mathf.Clamp (newPos.x, -maxX, maxX);

			transform.position = newPos;

		} else if (Input.GetMouseButtonUp (0)) {
			
			
			
		}
		
		// Clamped again outside the press branches so x stays within ±maxX even when no button is
		// held.
		Vector3 t_pos = transform.position;
		
		t_pos.x = Mathf.Clamp (t_pos.x, -maxX, maxX);
		
		transform.position = t_pos;
		
	}


	private Vector3 GetCorrectedMousePosition(){

		// Moves the origin to the screen centre.
		return new Vector3(Input.mousePosition.x - Screen.width / 2, Input.mousePosition.y - Screen.height / 2, Input.mousePosition.z);

	}


	private IEnumerator JetpackCoroutine(){

		jetpack.enabled = true;

		_rigidbody.gravityScale = 0f;

		// Upward speed is set once; with gravity off it persists for the jetpack's duration.
		_rigidbody.velocity = new Vector2(_rigidbody.velocity.x, jetpackForce);

		jetpackParticles.Play();

		tutorialManager.FadeOutToMenu ();
		
		yield return new WaitForSeconds (jetpackDuration);

		jetpackParticles.Stop ();
		
		// Gravity returns to 1 whatever its earlier value was.
		_rigidbody.gravityScale = 1f;

		jetpack.enabled = false;
		
		yield return null;

	}

	#endregion

}
