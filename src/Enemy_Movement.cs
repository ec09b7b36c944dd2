/*
 * Patrols a sprite back and forth along x around its starting point and can also bob it on y with
 * a sine wave, flipping the sprite at each turn. Start records the anchor position, goingRight
 * holds the patrol direction between physics steps, and flipSide swaps which flipX value faces
 * which way.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class Enemy_Movement : MonoBehaviour
{

    [Header(" Movement Settings ")]
    public bool doMove;
    public bool doMoveOnY;
    public float yFrequency;
    public float movementYmagnitude;
    public float walkSpeed;
    public float movementXmagnitude;
    
    Vector2 initialPos;

    bool goingRight = true;

    [Header(" Sprite Settings ")]
    public bool flipSide;
    SpriteRenderer thisSpriteRenderer;

    void Start()
    {
        // Both the patrol limits and the vertical wave are measured from this position.
        initialPos = transform.position;
        thisSpriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {

    }

    void FixedUpdate()
    {
        if (doMove)
        {
            // The patrol spans movementXmagnitude centred on the start: start x 0 and magnitude 4
            // turns left once x reaches 2 and right again below -2.
            if (transform.position.x < initialPos.x + movementXmagnitude / 2 && goingRight)
            {

                Vector2 pos = transform.position;
                // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the speed is
                // in units per second.
                pos.x += walkSpeed * Time.deltaTime;
                transform.position = pos;
            }
            else
            {
                goingRight = false;

                if(!flipSide) {
                    if(thisSpriteRenderer.flipX) {
                        thisSpriteRenderer.flipX = false;
                    }
                } else {
                    if(!thisSpriteRenderer.flipX) {
                        thisSpriteRenderer.flipX = true;
                    }
                }

                
                Vector2 pos = transform.position;
                pos.x -= walkSpeed * Time.deltaTime;
                transform.position = pos;

                if (transform.position.x < initialPos.x - movementXmagnitude / 2)
                {
                    goingRight = true;
                    if(!flipSide) {
                        thisSpriteRenderer.flipX = true;
                    } else {
                        thisSpriteRenderer.flipX = false;
                    }
                }
            }
        } 
        

        if (doMoveOnY)
        {
            Vector2 pos = transform.position;
            // yFrequency is in degrees per second, so 90 completes one full wave every 4 seconds;
            // y is set absolutely and does not drift.
            pos.y = initialPos.y + movementYmagnitude * Mathf.Sin(Mathf.Deg2Rad * yFrequency * Time.time);
            transform.position = pos;
        }

    }
}
