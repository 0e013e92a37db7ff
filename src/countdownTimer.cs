/*
 * Runs a 3-2-1-GO countdown after CountDownStart is called, beeping on each number, then releases
 * the bike through the static canMove and destroys itself. countdown falls three times faster than
 * real time, so the default 5 reaches zero in about 1.7 s.
 */
using UnityEngine;
using UnityEngine.UI;

public class countdownTimer : MonoBehaviour {
    public float speed = 3.0f;
    public float countdown = 5;
    public bool playerStart;
    private bool count0;
    public Text countText;

    public AudioClip soundBeep;
    public AudioClip soundWhistle;
    private bool beep1;
    private bool beep2;
    private bool beep3;
    private bool beepGo;
    AudioSource audioSource;

    

	// Use this for initialization
	void Start () {
        audioSource = GetComponent<AudioSource>();
        // Centres the object vertically, in screen pixels.
        transform.position = new Vector3(transform.position.x, Screen.height / 2, 0);
	}
	
	void FixedUpdate () {
        
        if (playerStart) {
            TextChange();
            countdown -= Time.deltaTime * 3;
        }
	}

    public void CountDownStart() {
        playerStart = true;
    }

    /// <summary>
    /// The branches are tested from the lowest threshold up, and each beep flag lets its number
    /// fire once. Starting from 5: below 5 shows 3, below 3 shows 2, below 1 shows 1, below 0 shows
    /// GO for one step, each later step down to -1 sets canMove, and below -1 the object is
    /// destroyed.
    /// </summary>
    public void TextChange() {

        if (countdown < -1) {
            Destroy(this.gameObject);
        }
        else if(countdown < 0 && beepGo == false) {
            beepGo = true;
            countText.GetComponent<Text>().text = "GO!!";
            audioSource.PlayOneShot(soundWhistle,.5f);
            
        }
        else if (countdown < 0) {
            bikeForwardV2.canMove = true;
        }
        else if (countdown < 1 && beep1 == false) {
            beep1 = true;
            countText.GetComponent<Text>().text = "1";
            audioSource.PlayOneShot(soundBeep);
            
        }
        else if (countdown < 3 && beep2 == false) {
            beep2 = true;
            countText.GetComponent<Text>().text = "2";
            audioSource.PlayOneShot(soundBeep);
            
        }
        else if (countdown < 5 && beep3 == false) {
            beep3 = true;
            countText.GetComponent<Text>().text = "3";
            audioSource.PlayOneShot(soundBeep);
            
        }
    }
}
