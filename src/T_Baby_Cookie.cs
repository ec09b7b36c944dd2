/*
 * Moves a bouncing cookie by 2D physics. It jumps on landing on a platform, and jumps again after
 * staying nearly still for more than half a second. Once it enters the object named "Enemy" it
 * freezes and is pulled toward the enemy's hand each frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class T_Baby_Cookie : MonoBehaviour {

	#region Variables

	[Header(" Jump Settings ")] 
	public Rigidbody2D _rigidbody;
	public float jumpForce;
	public float maxJumpSpeed;
	private bool falling;
	private bool firstJump;
	private float thistimeToCheck;
	private Vector2 initialPos;

	[Header(" Enemy phase stuff ")]
	public Transform enemyHand;
	public float lerpTime;
	private bool canBeCatched;

	[Header(" Sounds ")]
	public AudioSource groundTouchSound;
	 
	[Header(" Blocked Settings ")]
	private float delayToCheck = 0.5f;

	#endregion


	#region Start Update

	void Start () {
		
		initialPos = transform.position;
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if (!firstJump) {
			
			firstJump = true;

		}
		
		if (_rigidbody.velocity.y < 0f) {
			
			falling = true;
			
		} else {
			
			falling  = false;
			
		}

		// The stillness timer grows only while the speed stays under 0.005, and any movement
		// resets it.
		if (Vector3.Distance (_rigidbody.velocity, Vector3.zero) < 0.005f) {
			
			CheckIfBlocked ();
			
		} else if (thistimeToCheck != 0f) {
			
			thistimeToCheck = 0f;
			
		}

		if (canBeCatched) {
			// Moves a fixed fraction lerpTime of the remaining distance each frame, so the pull
			// speed depends on frame rate.
			transform.position = Vector3.Lerp (transform.position, enemyHand.position, lerpTime);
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

		Vector2 t_newVel = _rigidbody.velocity;

		t_newVel.y = jumpForce;

		_rigidbody.velocity = t_newVel;

	}


	#endregion


	#region Triggers/Collisions

	private void OnCollisionEnter2D(Collision2D collision){
		
		if (collision.transform.tag == "Platform" && falling) {
			
			Jump ();

			groundTouchSound.Play ();
			
		}
		
	}

	private void OnTriggerEnter2D(Collider2D collision){

		if (collision.transform.name == "Enemy") {
			transform.SetParent (collision.transform);
			_rigidbody.gravityScale = 0f;
			_rigidbody.velocity = Vector2.zero;
			// Static body stops physics from moving it while Update pulls it to the hand.
			_rigidbody.bodyType = RigidbodyType2D.Static;
			canBeCatched = true;
		}

	}

	#endregion

}
