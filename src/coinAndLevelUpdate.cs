/*
 * Each physics step, copies the player's displayed coin count and the level number into UI text;
 * if no cyclist is assigned, it finds the object named "Player".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class coinAndLevelUpdate : MonoBehaviour {
    public Text coins;
    public Text levelText;

    public bikeForwardV2 cyclist;

    public bool levelHasName;

	// Use this for initialization
	void Start () {
		
        if(cyclist == null) {
            cyclist = GameObject.Find("Player").GetComponent<bikeForwardV2>();
        }
	}
	
	void FixedUpdate () {

        coins.text = "" + cyclist.coinsCollected;
        if (levelHasName == false) {
            // The level number is the build index minus 1, so build index 2 shows LEVEL 1.
            levelText.text = "LEVEL " + (SceneManager.GetActiveScene().buildIndex - 1);
        }
	}
}
