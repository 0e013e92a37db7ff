using UnityEngine;

/// <summary>
/// Turns the rider from animation to physics on a crash: the Animator stops and the limbs fall.
/// </summary>
public class ragdollEffect : MonoBehaviour {
    public Animator theAnimator;
    public Rigidbody[] limbs;

    public void Ragdoll() {
        theAnimator.enabled = false;
        foreach (Rigidbody limb in limbs) {
            limb.isKinematic = false;
        }
    }
}
