/*
 * Each physics step, ranks racers by straight-line distance to goalPoint, writes ordinal placings
 * to racersText and shows a crown over the leader. When the player or an AI cyclist enters the
 * finish trigger, it sets the win, close or lose text and shows the end UI. finishedFirst records
 * that an AI cyclist finished before anyone else, and the player's buttons depend on it. Every
 * scene method sets timeScale back to 1 before loading, which undoes a pause or a crash slow-down.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class finishLine : MonoBehaviour {
    bool finishedFirst;
    public bool playerFinished;
    public GameObject winnerUI;
    public GameObject progressBar;
    public Winner[] winnerAssignments;
    public GameObject contButton;
    public GameObject retryButton;
    public Text[] winnerNames;
    public string[] winnerNameOptions;
    public Transform cyclist;
    /// <summary>
    /// Sized for 25 racers, like racerDistance; racers, racersText and theCrown are indexed in
    /// step.
    /// </summary>
    public Transform[] theCrown = new Transform[25];
    public Transform[] racers;
    public Text[] racersText;
    private float[] racerDistance = new float[25];
    public Transform goalPoint;
    public Text placementNotify;
    public Text winLoseStatus;
    AudioSource audioSource;

    // Use this for initialization
    void Start() {
        audioSource = GetComponent<AudioSource>();
        winLoseStatus.text = "You Win!";
    }

    void FixedUpdate() {
        
        //Calculate Distance here

        for (int i = 0; i < racers.Length; i++) {
            // This is straight-line distance to the goal, not distance along the course.
            racerDistance[i] = Vector3.Distance(goalPoint.position, racers[i].position);
        }

        //Player update notify

        placementNotify.text = racersText[0].text;

        //Racer distance Update
        if (playerFinished == false) {
            for (int i = 0; i < racersText.Length; i++) {
                // A placing is 1 plus the number of racers closer to the goal, so ties share a
                // placing; distances 30, 10 and 30 give 2nd, 1st and 2nd.
                int placement = 1;

                for (int j = 0; j < racersText.Length; j++) {
                    if (racerDistance[i] > racerDistance[j]) {
                        placement = placement + 1;
                    }

                    racersText[i].text = NumToString(placement);
                    if (finishedFirst == false) {

                        // The crown follows whoever reads 1st and is hidden for the others, but
                        // only until an AI cyclist finishes; after that the crowns stay as they
                        // are.
                        if (racersText[i].text == "1st") {
                            theCrown[i].gameObject.SetActive(true);
                        }
                        else if (theCrown[i].gameObject.activeSelf == true) {
                            theCrown[i].gameObject.SetActive(false);
                        }

                    }

                }
            }
        }
    }

    //Check to see how many finish
    private void OnTriggerEnter(Collider other) {

        // Finishing stops the bike through canMove and shows Continue if no AI cyclist finished
        // first, otherwise Retry.
        if (other.tag == "Player") {
            playerFinished = true;
            bikeForwardV2.canMove = false;
            progressBar.SetActive(false);

            //if first
            if (finishedFirst == false) {
                contButton.SetActive(true);
               
            }
            else {
                retryButton.SetActive(true);
            }
            winnerUI.SetActive(true);
            if(finishedFirst == false) {
                contButton.SetActive(true);
            }
        }

        // Each AI cyclist counts once through its finished flag. The first to finish sets
        // finishedFirst and, if the player is still racing, changes the status to "So Close! Try
        // Again!"; any later AI finisher before the player changes it to "You Lose!".
        if (other.tag == "Enemy") {
            
            //Stop that enemy movement about
            if (other.GetComponent<AIcyclist>().finished == false) {
                other.GetComponent<AIcyclist>().finished = true;
                
                if (finishedFirst == false) {
                    finishedFirst = true;
                    if (playerFinished == false) {
                        winLoseStatus.text = "So Close! Try Again!";
                    }
                }
                else if (finishedFirst == true && playerFinished == false) {
                    winLoseStatus.text = "You Lose!";
                }

            }
        }
    }


    public void LevelRestart() {
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Loads build index 1, while BackToMenu loads index 0.
    /// </summary>
    public void GameRestart(){
        Time.timeScale = 1;
        SceneManager.LoadScene(1);
    }

    public void LevelNext() {
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex +1);
    }

    public void BackToMenu() {
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// 11, 12 and 13 take "th" before the last-digit rule applies, so 1 gives "1st", 12 gives
    /// "12th" and 22 gives "22nd".
    /// </summary>
    public string NumToString(int num) {  //End with st, nd, rd or th
        switch (num) {
            case 11:
                return num + "th";
            case 12:
                return num + "th";
            case 13:
                return num + "th";
        }
        switch (num % 10) {
            case 1:
                return num + "st";
            case 2:
                return num + "nd";
            case 3:
                return num + "rd";
            default:
                return num + "th";
        }
    }
}
