using UnityEngine;

/// <summary>
/// While the player stays in this trigger, flipping is turned off; leaving it turns flipping on.
/// </summary>
public class grounded : MonoBehaviour {
    private void OnTriggerStay(Collider other) {
        if(other.tag == "Player") {
            other.GetComponent<bikeForwardV2>().canflip = false;
        }
    }

    private void OnTriggerExit(Collider other) {
        if(other.tag == "Player") {
            other.GetComponent<bikeForwardV2>().canflip = true;
        }
    }
}
