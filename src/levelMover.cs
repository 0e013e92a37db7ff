/*
 * Fills a progress image with the fraction of z distance covered from the start to the finish
 * line, and stops the bike once the cyclist reaches or passes the finish in z.
 */
using UnityEngine;
using UnityEngine.UI;

public class levelMover : MonoBehaviour {
    public Image progressBar;
    public float filler;
    public float distanceLeft;
    public float distanceTotal = 800;
    public Transform finishLine;
    public Transform cyclist;


    // Use this for initialization
    void Start () {
        distanceTotal = finishLine.position.z - cyclist.position.z;
	}
	
	void FixedUpdate () {
        distanceLeft = finishLine.position.z - cyclist.position.z;
        // If the finish was 800 ahead at Start and 200 remain, filler is 0.25 and the fill is
        // 0.75.
        filler = distanceLeft/distanceTotal;
        progressBar.GetComponent<Image>().fillAmount = 1-filler;

        if (distanceLeft <= 0) {
            bikeForwardV2.canMove = false;
        }
	} 
}
