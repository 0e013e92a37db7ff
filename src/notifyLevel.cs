using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class notifyLevel : MonoBehaviour {
    // Use this for initialization
    void Start () {
        // Shows the level number with the two leading build slots left out.
        GetComponent<Text>().text = "" + (SceneManager.GetActiveScene().buildIndex - 1);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
