/*
 * Sets up a platform when it spawns and reacts to collisions: an egg platform keeps or removes its
 * egg child by a random roll, and a broken platform shatters shortly after something lands on it
 * from above. Shattering removes the platform's own collider and turns each child into a physics
 * piece that lasts two seconds.
 */
using UnityEngine;

public class Platform_Behavior : MonoBehaviour {

    GameObject Player;

    [Header(" Type of Platform ")]
    public bool Broken;
    public bool Enemy;

    [Header(" Egg Platform Management ")]
    public bool isEgg;
    [Range(0, 100)]
    public int chanceAppearance;
    [HideInInspector]
    public bool pointAdded = false;

    // Use this for initialization
    void Start ()
    {
        Player = GameObject.FindWithTag("Player");
		
        if ( isEgg == true)
        {
            // Random.Range with ints excludes the upper bound, so rand is 0 to 99; with
            // chanceAppearance 30 the egg stays only for rolls 0 to 30, and once
            // Egg_Manager.eggCollected is set it is removed whatever the roll.
            int rand = Random.Range(0, 100);

            if ( chanceAppearance < rand || Egg_Manager.eggCollected == true )
            {
                Destroy(transform.GetChild(0).gameObject);
                GetComponent<SpriteRenderer>().color = Color.white;
            }
                
        }
	}
	
	// Update is called once per frame
	void Update () {
	}

    // Destroy the platform if the player is far up above it
    void CheckForDestroy()
    {
        // Platforms more than 10 units below the player are removed.
        if (transform.position.y < Player.transform.position.y - 10)
        {
            Destroy(gameObject);
        }
    }

    // Collision With Player
    void OnCollisionEnter2D(Collision2D collision)
    {
        if(Broken == true)
        {
            if (collision.transform.position.y > transform.position.y)
            {
                Invoke("BreakPlatform", 0.2f);
            }
        }

        if(Enemy == true)
        {

        }
    }

    // Break the platform into small pieces
    void BreakPlatform()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Destroy(transform.GetComponent<BoxCollider2D>());
            if (transform.GetChild(i).gameObject.GetComponent<Rigidbody2D>() == null)
            {
                transform.GetChild(i).gameObject.AddComponent<Rigidbody2D>();
                transform.GetChild(i).GetComponent<Rigidbody2D>().AddTorque(Random.Range(-20, 20));
                transform.GetChild(i).GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-20, 20), Random.Range(-20, 20)));
                Destroy(transform.GetChild(i).gameObject, 2f);
            }
        }
    }
}
