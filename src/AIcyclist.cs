using UnityEngine;

/// <summary>
/// A rival rider: once the race has started it rides along its forward at speed, until the finish
/// line sets finished.
/// </summary>
public class AIcyclist : MonoBehaviour {
    public float speed = 18.0f;
    public bool finished;
    private bool started;
    Rigidbody myRigidbody;

    void Start() {
        myRigidbody = GetComponent<Rigidbody>();
    }

    void FixedUpdate() {
        // Only waits for the first start, so it keeps riding if the player crashes.
        if (bikeForwardV2.canMove) {
            started = true;
        }

        Vector3 targetVelocity = Vector3.zero;
        if (started && finished == false) {
            targetVelocity = this.transform.forward * speed;
        }
        // Keeps its own vertical speed so it still falls.
        targetVelocity.y = myRigidbody.velocity.y;
        myRigidbody.velocity = targetVelocity;
    }
}
