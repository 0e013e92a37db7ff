/*
 * Drives the player's bicycle on each physics step. It checks for leaving the course or tipping
 * over. While the bike is in the air and the screen is held, it spins the bike around a pivot to
 * count flips, and it turns counted flips into coins and a boost on landing. It then sets the
 * rigidbody's forward velocity from speed and steers from the horizontal drag of the first touch.
 * The static canMove is the shared gate: other scripts set it true to start the race and false at
 * the finish, and while it is false speed bleeds away and the NavMeshAgent is switched back on.
 * Coins and level come from saveSystem and go back to it, and a crash hands the camera a respawn
 * flag and slows time, then nearly freezes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.AI;

public class bikeForwardV2 : MonoBehaviour {

    public float speed = 0.5f;
    public float maxSpeed = 20.0f;
    public float turnSpeed = 0.5f;
    /// <summary>
    /// Degrees per second the pivot turns while the screen is held; half of it also sets the
    /// starting rate of the coasting spin (naturalFlip).
    /// </summary>
    public int flipSpeed = 350;
    private Vector3 velocity = Vector3.zero;
    public int lastLevel = 3;

    /// <summary>
    /// Static so that countdownTimer, finishLine, levelMover and progress_bar2 can start or stop
    /// the ride without a reference; it is false from Start until the countdown sets it.
    /// </summary>
    public static bool canMove;
    public Rigidbody myRigidbody;
    public Animator theAnimator;
    public lookCamera ourCamera;

    public TrailRenderer boostTrail1;
    public TrailRenderer boostTrail2;
    public TrailRenderer boostTrail3;

    public ParticleSystem coinSystem;
    public ParticleSystem confettiSystem;

    //Backflip Counter
    public int flipcount;
    /// <summary>
    /// Armed while the pivot reads above 180 degrees and used up when it reads 180 or below, so
    /// each pass through both halves of a turn counts once.
    /// </summary>
    public bool countFlip;
    /// <summary>
    /// Set while flipping whenever the pivot reads 180 or below; on the first step with flipping
    /// off it fires Boost and is cleared.
    /// </summary>
    private bool canBoost;
    public Transform pivot;
    public bool canflip = false;
    public GameObject crashedUI;
    private float height;
    private float width;
    private Vector2 theVector;
    private float difference;

    //Checkpoint
    public int checkpointNumber;
    public Transform[] checkpoints;

    //Coins
    public AudioClip boostSound;
    public AudioClip coinGet;
    AudioSource audioSource;
    public int coinsCollected;
    public int totalCoins;

    public ragdollEffect ragdoll;
    /// <summary>
    /// Coasting spin rate in degrees per second while the screen is not held; holding resets it to
    /// flipSpeed / 2, and it then decays to a floor of 10.
    /// </summary>
    private float naturalFlip = 20;
    /// <summary>
    /// Set only by Crashed while canMove was true; together with slowMotion it makes the slow-down
    /// run once per crash.
    /// </summary>
    private bool crashed;
    private bool slowMotion;
    //Cheat
    public bool foreverBoost;

    public Vector2 startPos;
    public Vector2 direction;

    void Start() {
        LoadPlayerInfo();
        audioSource = GetComponent<AudioSource>();
        canMove = false;
        // totalCoins already holds the saved count, so the displayed coinsCollected starts equal
        // to it instead of counting up from zero.
        coinsCollected = totalCoins;
    }

    void FixedUpdate() {

        // The course is bounded to local x within ±25 and local y above -5; outside that box the
        // ride ends with a course message.
        if (this.transform.localPosition.x <= -25 || this.transform.localPosition.x >= 25 || this.transform.localPosition.y <= -5) {
            Crashed();
            crashedUI.GetComponentInChildren<UnityEngine.UI.Text>().text = "You left the course!";
        }

        // Above local y 20 the bike is also moved down 1 unit per second, on top of physics, which
        // acts as a ceiling.
        if (this.transform.localPosition.y > 20) {
            this.transform.Translate(new Vector3(0, -1 * Time.deltaTime, 0));
        }

        // canflip is raised when the player leaves the grounded trigger and is cleared inside it
        // or below local y 0.
        if (canflip) {

            if (Input.GetMouseButton(0)) {//Mouse button

                                         // Rotate wheel if touching screen
                pivot.transform.Rotate(-flipSpeed * Time.deltaTime, 0, 0, Space.Self);

                //flip bool check
                if (pivot.localEulerAngles.x <= 180) {
                    canBoost = true;                       //Check if Bicycle was flipped completely before letting go
                    if (countFlip == true) {                    //Check if flip variable is true
                        countFlip = false;                      //Set to false so one flip = one count
                        flipcount += 1;

                        //SpecialEffect for coin
                        coinSystem.Play();

                        // Each counted flip adds 10 coins; CoinCounter then ticks the shown
                        // number up one per 0.1 s.
                        totalCoins += 10;
                        StartCoroutine(CoinCounter());
                        Taptic.Light();

                        // Confetti plays only from the second flip of the same jump onward, since
                        // flipcount is reset on landing or crash.
                        if (flipcount >1) {
                            confettiSystem.Play();
                        }
                    }
                }
                if (pivot.localEulerAngles.x > 180) {
                    countFlip = true;
                }
               
                // Resetting here means that letting go mid-air continues the spin at half the hold
                // speed; with flipSpeed 350 it starts at 175 degrees per second, loses 250 per
                // second and reaches the floor of 10 after about 0.66 s.
                naturalFlip = flipSpeed / 2;
            }

            else {
                naturalFlip -= Time.deltaTime * 250;
                if (naturalFlip < 10) {
                    naturalFlip = 10;
                }
                pivot.transform.Rotate(-naturalFlip * Time.deltaTime, 0, 0, Space.Self);
            }
        } else if (canflip == false) {//if not on the ground, slowly move bicycle's rotation towards 0
            // pivot.rotation.x is a quaternion component, not an angle; for a pure pitch, ±0.6
            // corresponds to roughly ±74 degrees of tilt.
            if (pivot.rotation.x < -.6f || pivot.rotation.x > .6f) {
                crashedUI.GetComponentInChildren<UnityEngine.UI.Text>().text = "You crashed!";
                Crashed();
            }

            // Straightening is skipped while time is slowed after a crash, so the crashed pose
            // stays.
            if (Time.timeScale == 1) {
                Quaternion target = Quaternion.Euler(0, this.transform.localEulerAngles.y, this.transform.localEulerAngles.z);
                pivot.rotation = Quaternion.Slerp(pivot.rotation, target, Time.deltaTime * 3);
            }

                    // Landing after flipping fires one boost scaled by flipcount, then clears the
                    // count, so the next jump starts from zero.
                    if (canBoost && crashed == false) {
                      Boost();
                      canBoost = false;
                      flipcount = 0;
                     }

            
        }

        // Below local y 0 flipping is turned off even if the grounded trigger has not been
        // entered.
        if (this.transform.localPosition.y < 0)//If not on the ground, can't flip
        {
            canflip = false;
        }


        width = Screen.width;
        height = Screen.height;

        // This touch read updates startPos and direction even while canMove is false; the read
        // further down repeats it and uses the result for steering.
        if (Input.touchCount > 0) {
            Touch touch = Input.GetTouch(0);

            switch (touch.phase) {
                case TouchPhase.Began:
                    startPos = touch.position;
                    break;

                case TouchPhase.Moved:
                    direction = touch.position - startPos;
                    break;

                case TouchPhase.Ended:
                    startPos = touch.position;
                    break;
            }
        }

        //Let nevmeshagent know what's up
        if (speed > 5 && canMove) {
            // Above speed 5 during a race the agent is switched off, so only the rigidbody
            // velocity moves the bike; it is switched back on below whenever canMove is false.
            gameObject.GetComponent<NavMeshAgent>().enabled = false;
        }

        // Speed above maxSpeed comes from a boost and decays at 5 per second, and the number of
        // trails shows the excess: one above maxSpeed, two from +10, three from +20. With maxSpeed
        // 20 and three flips, speed starts at 50 and the third trail stops after about 2 s while
        // the screen is held.
        if (Mathf.RoundToInt(speed) > maxSpeed ) {
            speed -= Time.deltaTime * 5;
            windTrails.canPlay = true;
            boostTrail1.emitting = true;

            if (speed >= maxSpeed + 10) {
                boostTrail2.emitting = true;
            }
            else {
                boostTrail2.emitting = false;
            }

            if (speed >= maxSpeed + 20) {
                boostTrail3.emitting = true;
            }
            else {
                boostTrail3.emitting = false;
            }
        }
        else if(Mathf.RoundToInt(speed) <= maxSpeed){
            windTrails.canPlay = false;
            boostTrail1.emitting = false;
        }

        // Horizontal velocity is replaced on each step with forward * speed, and only the
        // rigidbody's own vertical velocity is kept, so gravity still acts.
        Vector3 targetVelocity = this.transform.forward * speed;
        targetVelocity.y = myRigidbody.velocity.y;
        myRigidbody.velocity = targetVelocity;

        // Scaled so that speed 5 gives the animator 1.
        theAnimator.SetFloat("speedBike", speed/5);

        // The loss here is 0.1 per physics step, not per second.
        if (canMove == false && speed > 0) {
            speed -= 0.1f;
            gameObject.GetComponent<NavMeshAgent>().enabled = true;
        }

        // foreverBoost puts speed back to maxSpeed + 10 whenever it drops below maxSpeed + 1, so
        // the second trail stays lit.
        if (canMove && foreverBoost && speed < maxSpeed + 1) {
            speed = maxSpeed + 10;
        }

        if (Input.touchCount > 0 && canMove) {
            if (canMove && speed < maxSpeed) {
                // Holding any touch accelerates by 10 per second, but only up to maxSpeed; going
                // above it takes a boost.
                speed += Time.deltaTime * 10;
                theAnimator.SetBool("moving", true);
            }

            Touch touch = Input.GetTouch(0);

            switch (touch.phase) {
                case TouchPhase.Began:
                    startPos = touch.position;
                    break;

                case TouchPhase.Moved:
                direction = touch.position - startPos;
                    break;

                 case TouchPhase.Ended:
                    startPos = touch.position;
                    break;
                
            }

            // The drag maps to an absolute heading, not a turn rate: a drag across the full screen
            // width is 200 degrees. On a screen 1080 wide, a drag of 270 px gives 0.25, that is 50
            // degrees, and the bike slerps toward that heading only while flipping is off.
            difference = direction.x / Screen.width;
            difference *= 200;
            Quaternion target = Quaternion.Euler(0, difference, 0);
            //Will only turn the bike if not doing any tricks

            if ((this.transform.rotation.y < .6f || this.transform.rotation.y > -.6f) && canflip == false) {
                this.transform.rotation = Quaternion.Slerp(myRigidbody.transform.rotation, target, Time.deltaTime * turnSpeed);
            }
        }
        else if (Input.touchCount <= 0) {

            // With no touch the bike slows by 0.1 per physics step.
            speed -= 0.1f;

        }

        // Clamping at zero also snaps the bike to the identity rotation, facing world forward.
        if (speed <= 0) {
            speed = 0;
            this.transform.rotation = Quaternion.identity;
        }


        if (crashed == true && slowMotion == false) {
            // Once per crash, so ResetTime is not undone: TimeStop nearly freezes time 3 s later.
            slowMotion = true;
            Physics.gravity = new Vector3(0, -20, 0);
            Time.timeScale = .5f;
            StartCoroutine(TimeStop());
        }

    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so at timeScale 0.5 this takes about 6 s of real time;
    /// afterwards time is nearly stopped until ResetTime or a finishLine scene load sets it back to
    /// 1.
    /// </summary>
    IEnumerator TimeStop() {
        yield return new WaitForSeconds(3);
        Time.timeScale = 0.0001f;
    }

    /// <summary>
    /// lastLevel is raised before the snapshot, so the save records the next level along with
    /// totalCoins.
    /// </summary>
    public void SavePlayer() {
        lastLevel += 1;

        saveSystem.SaveInformation(this);
    }

    /// <summary>
    /// A missing or unreadable save gives null, which keeps the inspector values.
    /// </summary>
    public void LoadPlayerInfo() {
        playerData data = saveSystem.LoadInformation();
        if(data != null) {
            totalCoins = data.coinsCollected;
            lastLevel = data.lastLevel;
        }
    }

    /// <summary>
    /// A hit enemy is pushed away with force 4000 along the line between the two, and the player's
    /// rotation snaps to identity (Slerp with t = 1).
    /// </summary>
    private void OnTriggerEnter(Collider other) {
        if (other.tag == "Enemy") {
            if (optionsMenu.vibrate)
            {
                Taptic.Medium();
            }
            int bounceBack = 4000;
            var dir = this.transform.position - other.transform.position;
            dir.Normalize();
            other.GetComponent<Rigidbody>().AddForce(-dir * bounceBack);
            Quaternion target = Quaternion.Euler(0, 0, 0);
            this.transform.rotation = Quaternion.Slerp(myRigidbody.transform.rotation, target, 1);
        }
    }

    /// <summary>
    /// Sets speed outright to maxSpeed plus 10 per flip, so maxSpeed 20 with two flips gives 40;
    /// FixedUpdate clears flipcount only after this call.
    /// </summary>
    public void Boost() {
        if (optionsMenu.vibrate) {
            Taptic.Heavy();
        }
            Physics.gravity = new Vector3(0, -20, 0);
        
        speed = maxSpeed + (flipcount*10);
        audioSource.PlayOneShot(boostSound, .1f);
    }

    /// <summary>
    /// Adds to the current speed instead of replacing it, and leaves gravity alone.
    /// </summary>
    public void Boost(int speedboost) {
        if (optionsMenu.vibrate) {
            Taptic.Heavy();
        }
        speed += speedboost;
        audioSource.PlayOneShot(boostSound,.1f);
    }

    /// <summary>
    /// Flip state is cleared on every call, but the rest runs only while canMove is still true, so
    /// repeated calls from FixedUpdate while out of bounds act once.
    /// </summary>
    public void Crashed() {
        canBoost = false;
        flipcount = 0;
        if (canMove) {
            canMove = false;
            ragdoll.Ragdoll();
            crashed = true;
            crashedUI.SetActive(true);
            ourCamera.respawn = true;
            canflip = false; //No more flipping
            // A kinematic rigidbody is no longer moved by physics, so the velocity set in
            // FixedUpdate no longer carries the bike.
            myRigidbody.isKinematic = true;
            speed = 0;
            if (optionsMenu.vibrate) {
                Taptic.Heavy();
            }
        }
    }

    public void ResetTime() {
        Time.timeScale = 1;
    }

    /// <summary>
    /// The agent is enabled and disabled again within one call, and the rotation eases toward
    /// identity by a small fraction per call.
    /// </summary>
    public void Rammed() {
        gameObject.GetComponent<NavMeshAgent>().enabled = true;
        if (speed > 5) {
            speed -= Time.deltaTime;
        }
        Quaternion target = Quaternion.Euler(0, 0, 0);
        this.transform.rotation = Quaternion.Slerp(myRigidbody.transform.rotation, target, Time.deltaTime*0.5f);
        gameObject.GetComponent<NavMeshAgent>().enabled = false;
    }

    /// <summary>
    /// Never ends on its own: every 0.1 s of scaled time it adds one to the displayed count until
    /// it matches totalCoins. Each flip or coin pickup starts another copy, so several can run at
    /// once and the count then rises faster.
    /// </summary>
    public IEnumerator CoinCounter() {

        while (true) {
            if (coinsCollected < totalCoins) {
                coinsCollected += 1;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
