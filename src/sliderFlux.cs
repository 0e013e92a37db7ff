/*
 * Sweeps a slider back and forth between 10 and 90 at timer units per second, reversing when it
 * crosses either bound.
 */
using UnityEngine;
using UnityEngine.UI;

public class sliderFlux : MonoBehaviour {
    public float timer = 20;
    bool reverse = false;
    public Slider theSlider;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (reverse == false) {
            theSlider.value -= timer * Time.deltaTime;
        }
        else if (reverse == true) {
            theSlider.value += timer * Time.deltaTime;
        }
        // At the default 20 per second, one sweep from 90 to 10 takes 4 s.
        if (theSlider.value <= 10) {
            reverse = true;
        }
        else if (theSlider.value >= 90) {
            reverse = false;
        }
	}
}
