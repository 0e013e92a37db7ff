/*
 * Drives a slider with the fraction of straight-line distance covered toward the finish. The
 * distance is measured from the cyclist's spot at Start or, when isCheckpoint is set, from
 * startingLine. Reaching the finish's z stops the bike through canMove.
 */
using UnityEngine;
using UnityEngine.UI;

public class progress_bar2 : MonoBehaviour {
    public Slider progressBar;
    public float value;
    public float startPoint = 800;
    public float currentDistance;
    public Transform startingLine;

    public Transform finishLine;
    public Transform cyclist;
    public bool isCheckpoint;
    
    // Use this for initialization
    void Start () {
        if (isCheckpoint == false) {
            startPoint = Vector3.Distance(cyclist.position, finishLine.position);
        }
        else {
            startPoint = Vector3.Distance(startingLine.position, finishLine.position);
        }
	}
	
	void FixedUpdate () {

        currentDistance = Vector3.Distance(cyclist.position, finishLine.position);
        // With startPoint 800 and 600 left, value is 0.75 and the slider shows 0.25.
        value = (currentDistance / startPoint);
        progressBar.value = 1 - value;

        if (cyclist.position.z >= finishLine.position.z) {
            bikeForwardV2.canMove = false;
        }
	}
}
