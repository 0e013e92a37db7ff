using UnityEngine;

/// <summary>
/// While the player stays in this trigger, flipping is turned off.
/// </summary>
public class grounded : MonoBehaviour {
    private void OnTriggerStay(Collider other) {
        if(other.tag == "Player") {
            other.GetComponent<bikeForwardV2>().canflip = false;
        }
    }
}
