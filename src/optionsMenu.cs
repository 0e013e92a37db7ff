/*
 * Keeps settings in statics so they carry across scene loads. vibrate is checked by bikeForwardV2
 * before each haptic call, and soundAndMusic records the mute state. Start shows the on or off
 * object of each pair to match. Pause and Unpause set timeScale to 0 and 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class optionsMenu : MonoBehaviour {
    public AudioListener mainCamera;
    public static bool vibrate = true;
    public GameObject vibON;
    public GameObject vibOFF;
    public static bool soundAndMusic = true;
    public GameObject soundON;
    public GameObject soundOFF;

    // Use this for initialization
    void Start () {
		if(vibrate == true) {
            vibON.SetActive(true);
            vibOFF.SetActive(false);
        }else if(vibrate == false) {
            vibON.SetActive(false);
            vibOFF.SetActive(true);
        }

        if(soundAndMusic == true) {
            soundON.SetActive(true);
            soundOFF.SetActive(false);
        }else if(soundAndMusic == false) {
            soundON.SetActive(false);
            soundOFF.SetActive(true);
        }
	}

    public void Pause() {
        Time.timeScale = 0;
    }

    public void Unpause() {
        Time.timeScale = 1;
    }

    public void Mute() {
        // AudioListener.volume is global, so muting silences every audio source.
        AudioListener.volume = 0;
        soundAndMusic = false;
        
    }

    public void Unmute() {
        AudioListener.volume = 1;
        soundAndMusic = true;
        
    }

    public void VibrateToggle() {
        vibrate = !vibrate;
    }
}
