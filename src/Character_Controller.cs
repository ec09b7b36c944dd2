/*
 * Drives the player in a vertical jumping game. The player bounces off platforms while falling,
 * slides sideways by dragging, collects pickups and power-ups, dies to enemies and tracks progress
 * toward the finish. Update runs the game logic only in Game_Controller's GAME state and also
 * polls static flags (gameOverTrigger, reviveAfterWatchingAd) that other code sets to request a
 * game over or a revive. Coroutines time power-ups and invulnerability through canDie, canSpring
 * and canJetpack. StoreFinish must run before FixedUpdate can track the finish line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class Character_Controller : MonoBehaviour {

    [Header(" Jump Settings ")]
    public Rigidbody2D _rigidbody;
    public float jumpForce;
    public float maxJumpSpeed;
    /// <summary>
    /// Recomputed each GAME frame from vertical velocity; platforms bounce the player only while
    /// this is true, so touching one from below gives no jump.
    /// </summary>
    bool falling;

    [Header(" Move Settings ")]
    public float moveSpeed;
    /// <summary>
    /// Makes the first GAME frame launch the player once.
    /// </summary>
    bool firstJump;
    [Header(" Blocked Settings ")]
    float delayToCheck = 0.5f;

    [Header("Slider")]
    public Slider HamburgerSlider;
    public Slider progressionSlider;
    float realSliderValue;

    [Header(" Gameover Settings ")]
    public static bool gameOverTrigger;
    float thistimeToCheck;


    [Header(" Audio Manager ")]
    public Sounds_Manager SM;

    [Header(" Reward Video Management ")]
    public Game_Controller gameController;
    /// <summary>
    /// Revive offers made this run; enemy contact offers at most two, and game over resets it.
    /// </summary>
    int videoCounter;
    /// <summary>
    /// Set from outside after a rewarded ad; Update revives and clears it on the next frame in any
    /// state.
    /// </summary>
    public static bool reviveAfterWatchingAd;
    public static bool canWatchVideo = true;
    [HideInInspector]public bool isDead;

    bool lockPlayer;

    [Header(" Power ups Settings ")]
    public float springForce;
    public float jetpackForce;
    public float jetpackDuration;
    public SpriteRenderer jetpack;
    public ParticleSystem jetpackParticles;

    [Header(" Best Management ")]
    public UIParticleSystem bestParticles;
    

    [Header(" Particles ")]
    public ParticleSystem[] starsParticles;
    public AudioSource fireworkSound;
    public AudioSource levelFinishedSound;
    public AudioSource chestCollectedSound;

    /// <summary>
    /// False during spring, jetpack and post-revive windows, which makes enemies harmless.
    /// </summary>
    [HideInInspector] public bool canDie = true;
    /// <summary>
    /// These two flags block a new spring or jetpack while one is running or cooling down.
    /// </summary>
    bool canSpring = true;
    bool canJetpack = true;

    Vector2 initialPos;

    [Header(" New Movement Control ")]
    public float maxX;
    public float moveSpeedCoef;

    /// <summary>
    /// Drag start relative to screen centre and the player's x at press time; together they map a
    /// drag to a target x.
    /// </summary>
    Vector3 slidePressedPos;
    Vector3 slideReleasedPos;
    float pressedXPos;

    [Header(" Finish Line Management ")]
    Transform finish;
    /// <summary>
    /// Guards every use of finish, which is assigned only in StoreFinish.
    /// </summary>
    bool canCheckFinish;

	// Use this for initialization
	void Start () {
        initialPos = transform.position;
	}

	// Update is called once per frame
	void Update () {
        if (Game_Controller.state == Game_Controller.GameState.GAME){
            if (!firstJump){
                Jump();
                firstJump = true;
            }

            if (_rigidbody.velocity.y < 0){
                falling = true;
            }
            else{
                falling = false;
            }
            ManageSlideControl();
            if (gameOverTrigger){
                SetGameoverFromHamburger();
                gameOverTrigger = false;
            }
            // The velocity's length is under 0.005 (for example when wedged), so the stall timer
            // advances; any motion resets it.
            if (Vector3.Distance(_rigidbody.velocity, Vector3.zero) < 0.005f){
                CheckIfBlocked();
            }
            else {
                if (thistimeToCheck != 0){
                    thistimeToCheck = 0;
                }
            }

        }	
        // Checked outside the state test so a revive applies even after the state has left GAME.
        if (reviveAfterWatchingAd){
            reviveAfterWatchingAd = false;
            Revive();
        }
    }

    void MovePlayer(){ 
        // Moves toward the tapped side: a world x right of 0 goes right, otherwise left.
        if (Camera.main.ScreenToWorldPoint(Input.mousePosition).x > 0){
            MoveRight(); 
        }
        else{
            MoveLeft();
        }

       
    }

    /// <summary>
    /// Sets vertical speed outright instead of adding force, so every bounce reaches the same
    /// height whatever the fall speed.
    /// </summary>
    void Jump(){
        Vector2 vel = _rigidbody.velocity;
        vel.y = jumpForce;
        _rigidbody.velocity = vel;
    }
    public void MoveRight(){
        _rigidbody.velocity = new Vector2(moveSpeed, _rigidbody.velocity.y);
    }

    public void MoveLeft(){
        _rigidbody.velocity = new Vector2( - moveSpeed, _rigidbody.velocity.y);
    }

    private void OnCollisionEnter2D(Collision2D collision){
        if (collision.transform.tag == "Platform" && falling){
            SM.PlayJumpSound();
            Jump();
            // pointAdded makes each platform score only once, however often it is bounced on.
            if (!collision.transform.GetComponent<Platform_Behavior>().pointAdded){
                Game_Controller.SCORE++;
                collision.transform.GetComponent<Platform_Behavior>().pointAdded = true;
            }

        }
        else if (collision.transform.tag == "Enemy" && canDie){
            // Only contact with the player above the enemy leads here; the collider is disabled so
            // no further contacts fire.
            if (transform.position.y > collision.transform.position.y){
                GetComponent<Collider2D>().enabled = false;
                canDie = false;

                // Offers a revive if fewer than two were offered and the ad is ready, freezing the
                // body as Static until Revive makes it Dynamic; otherwise it is a full game over.
                if (videoCounter < 2 && Advertisement.IsReady(gameController.revive_Video.placementId) ){
                    gameController.SetRevivePanel();
                    videoCounter++;
                    _rigidbody.bodyType = RigidbodyType2D.Static;
                    _rigidbody.velocity = Vector2.zero;
                }else{
                    SetGameoverFromHamburger();
                    videoCounter = 0;
                    Game_Controller.canProposeRewardedVideo = true;
                }

            }
        }
    }

    /// <summary>
    /// Requires an object tagged Finish; the slider max is its distance from the start, e.g. a
    /// finish 120 units up gives 120.
    /// </summary>
    public void StoreFinish(){
        finish = GameObject.FindWithTag("Finish").transform;
        canCheckFinish = true;
        progressionSlider.maxValue = Vector2.Distance(finish.position,initialPos);
    }


    void FixedUpdate(){
        if (Game_Controller.state == Game_Controller.GameState.GAME && canCheckFinish){
            // Above the finish line vertical speed is zeroed every physics step, holding the
            // player near it.
            if (transform.position.y > finish.position.y){
                Vector2 vel = _rigidbody.velocity;
                vel.y = 0;
                _rigidbody.velocity = vel;
            }
            UpdateProgressionSlider();
        }
    }

    public void UpdateProgressionSlider(){
        // Progress is max minus remaining distance: with max 120 and 30 units left, the slider
        // reads 90.
        progressionSlider.value = progressionSlider.maxValue - Vector2.Distance(transform.position, finish.position);
    }
    private void OnTriggerEnter2D(Collider2D collision){
        if (collision.transform.tag == "Star"){
            SM.PlayStarSound();
            Game_Controller.STARS++;
            Destroy(collision.transform.gameObject);
        }
        else if (collision.transform.tag == "Donut"){
            SM.PlayDonutSound();
            // Donuts add 10 only when the meter is above 0, so an empty meter stays empty.
            if(Hamburger_Manager.actualSliderValue > 0){
                Hamburger_Manager.actualSliderValue += 10;
            }
            Destroy(collision.transform.gameObject);
        }
        else if (collision.transform.name == "Jetpack" && canJetpack){
            canJetpack = false;
            canSpring = false;
            Destroy(collision.gameObject);
            StartCoroutine("JetpackCoroutine");
        }else if (collision.transform.name =="Spring" && canSpring){
            canSpring = false;
            canJetpack = false;
            Destroy(collision.gameObject);
            StartCoroutine("SpringCoroutine");
            Vector2 vel = _rigidbody.velocity;
            // A spring sets vertical speed outright, like Jump, but to springForce.
            vel.y = springForce;
            _rigidbody.velocity = vel;
        }else if (collision.transform.tag == "Enemy" 
                  && !isDead 
                  && !jetpack.enabled
                  && canDie
                  ){
            // Enemy triggers kill at once with no revive offer unless the jetpack is showing or
            // the player is invulnerable; the player returns to one unit above the start.
            isDead = true;
            canDie = true;
            GameoverMethod();
            transform.position = initialPos + new Vector2(0, 1);
            videoCounter = 0;

        }
        else if (collision.transform.tag == "Best"){
            // Passing the best line plays particles and the parent Best_Manager's sound, then
            // hides the line.
            bestParticles.PlayParticleSystem();
            collision.gameObject.SetActive(false);
            collision.transform.parent.GetComponent<Best_Manager>().bestSound.Play();
        }
        else if (collision.transform.tag == "Egg"){
            // Removing the collider prevents a second pickup while the egg animates.
            Destroy(collision.GetComponent<Collider2D>());
            collision.GetComponent<Animator>().SetBool("Egg",true);
            Egg_Manager.eggCollected = true;
        }
        else if(collision.transform.tag == "Finish"){
            // Untagging stops the finish from firing again; finishing also adds 25 to the meter.
            collision.transform.tag = "Untagged";
            levelFinishedSound.Play();
            Hamburger_Manager.actualSliderValue += 25;
            StartCoroutine("NextLevelCoroutine");
        }
        else if (collision.transform.tag == "Ticket"){
            // Disabling the collider stops the ticket from counting twice while it animates.
            collision.transform.GetComponent<Collider2D>().enabled = false;
            Game_Controller.GOLDENTICKETS++;
            collision.transform.GetComponent<Animator>().SetBool("Animate", true);
        }
        else if (collision.transform.tag=="Chest"){
            Game_Controller.hasCollectedRoomChest = true;
            chestCollectedSound.Play();
            Destroy(collision.gameObject);
        }
    }

    /// <summary>
    /// Each star burst plays with a firework one second apart, then one more second passes before
    /// the next level; with 3 systems that is 4 seconds.
    /// </summary>
    IEnumerator NextLevelCoroutine(){
        for(int i = 0; i < starsParticles.Length;i++){
            starsParticles[i].Play();
            fireworkSound.Play();
            yield return new WaitForSeconds(1f);
        }
        yield return new WaitForSeconds(1f);
        SetNextLevel();
        yield return null;
    }
    void SetNextLevel(){
        gameController.SetNextLevel();
        // Finish tracking stays off until StoreFinish runs for the new level.
        canCheckFinish = false;
    }

    /// <summary>
    /// Starts the jetpack without a pickup and without checking canJetpack.
    /// </summary>
    public void Rocket(){
        canJetpack = false;
        canSpring = false;
        StartCoroutine("JetpackCoroutine");
    }

    /// <summary>
    /// Grants two seconds of invulnerability, then allows both power-ups again.
    /// </summary>
    IEnumerator SpringCoroutine(){
        canDie = false;
        yield return new WaitForSeconds(2f);
        canDie = true;
        canSpring = true;
        canJetpack = true;
        yield return null;
    }

    /// <summary>
    /// For jetpackDuration the collider is a trigger and gravity is off, so the player rises at
    /// jetpackForce through platforms; two more invulnerable seconds follow before power-ups and
    /// death return.
    /// </summary>
    IEnumerator JetpackCoroutine(){
        jetpack.enabled = true;
        GetComponent<Collider2D>().isTrigger = true;
        _rigidbody.gravityScale = 0;
        _rigidbody.velocity = new Vector2(_rigidbody.velocity.x, jetpackForce);
        jetpackParticles.Play();
        canDie = false;
        yield return new WaitForSeconds(jetpackDuration);
        jetpackParticles.Stop();
        _rigidbody.gravityScale = 1;
        jetpack.enabled = false;
        GetComponent<Collider2D>().isTrigger = false;        
        yield return new WaitForSeconds(2);
        canJetpack = true;
        canSpring = true;
        canDie = true;
    }

    /// <summary>
    /// Switching to GAMEOVER stops the GAME-only logic in Update and FixedUpdate; the collider
    /// disabled on enemy contact is re-enabled and finish tracking ends.
    /// </summary>
    public void GameoverMethod(){

        if (Settings_Manager.vibrationState){
            Handheld.Vibrate();
        }
        SM.PlayDefeatSound();
        Game_Controller.state = Game_Controller.GameState.GAMEOVER;
        GetComponent<Collider2D>().enabled = true;
        progressionSlider.value = 0;
        canCheckFinish = false;
        videoCounter = 0;
    }

    /// <summary>
    /// Undoes the freeze applied when the revive panel opened and grants five seconds of
    /// invulnerability through CanDieCoroutine.
    /// </summary>
    public void Revive(){
        canDie = false;
        _rigidbody.bodyType = RigidbodyType2D.Dynamic;
        GetComponent<Collider2D>().enabled = true;
        StartCoroutine("CanDieCoroutine");
    }
    IEnumerator CanDieCoroutine(){
        yield return new WaitForSeconds(5);
        canDie = true;
        yield return null;
    }

    /// <summary>
    /// Full game over that also refills the hamburger slider and the shared Hamburger_Manager value
    /// to max and puts the player back above the start.
    /// </summary>
    public void SetGameoverFromHamburger(){
        isDead = true;
        canDie = true;
        GameoverMethod();
        transform.position = initialPos + new Vector2(0, 1);
        HamburgerSlider.value = HamburgerSlider.maxValue;
        Hamburger_Manager.actualSliderValue = HamburgerSlider.maxValue;
    }

    /// <summary>
    /// Adds frame time while stalled and forces a jump once the total passes delayToCheck, then
    /// restarts the count; at 60 fps that is about 31 still frames.
    /// </summary>
    void CheckIfBlocked(){
        if (thistimeToCheck > delayToCheck){
            Jump();
            thistimeToCheck = 0;
        }else{
            thistimeToCheck += Time.deltaTime;
        }
    }


    /// <summary>
    /// Relative drag: the target x is the press-time x plus the finger's travel times moveSpeedCoef
    /// / Screen.width, so a swipe moves the same distance on any resolution. For example, with
    /// coefficient 10 on a 1000-pixel screen, a 200-pixel drag targets 2 units right.
    /// </summary>
    void ManageSlideControl(){
        if (Input.GetMouseButtonDown(0)){
            slidePressedPos = GetCorrectedMousePosition();
            slideReleasedPos = GetCorrectedMousePosition();
            pressedXPos = transform.position.x;
        }
        else if (Input.GetMouseButton(0)){
            slideReleasedPos = GetCorrectedMousePosition();
            float dif = slideReleasedPos.x - slidePressedPos.x;
            Vector3 position = transform.position;
            float newXPos = pressedXPos + (dif * moveSpeedCoef / Screen.width);

            // Eases 35% of the way toward the target each frame instead of snapping.
            position.x = Mathf.Lerp(position.x, newXPos, 0.35f);

            position.x = Mathf.Clamp(position.x, -maxX, maxX);
            transform.position = position;
        }
        else if (Input.GetMouseButtonUp(0)){
            
                
        }
        // Applied every frame, even with no input, so physics pushes cannot take the player past
        // ±maxX either.
        Vector3 finalPos = transform.position;
        finalPos.x = Mathf.Clamp(finalPos.x, - maxX, maxX);
        transform.position = finalPos;
    }

    Vector3 GetCorrectedMousePosition(){
        // Offsets the position from screen centre; only x differences are used, so the offset
        // cancels.
        return new Vector3(Input.mousePosition.x - Screen.width/2, Input.mousePosition.y - Screen.height/2,Input.mousePosition.z);
    }
}
