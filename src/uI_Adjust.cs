/*
 * Pins this object near the top-right corner each physics step, inset by 1/xAxis of the screen
 * width and 1/yAxis of its height; a width of 1080 with xAxis 15 gives x = 1008.
 */
using UnityEngine;
using UnityEngine.UI;

public class uI_Adjust : MonoBehaviour {

    Image img;
    public float xAxis = 15;
    public float yAxis = 22;
    // Use this for initialization
    void Start () {

        img = GetComponent<Image>();
	}
	
	void FixedUpdate () {
        transform.position = new Vector2(Screen.width - (Screen.width / xAxis), Screen.height - (Screen.height / yAxis));

    }
}
