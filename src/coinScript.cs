using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A spinning pickup that adds one coin, plays its effect and removes itself when the particles
/// stop.
/// </summary>
public class coinScript : MonoBehaviour {
    public AudioClip soundPickup;
    AudioSource audioSource;
    public ParticleSystem particleEffect;

	// Use this for initialization
	void Start () {
        audioSource = GetComponent<AudioSource>();
        particleEffect = GetComponent<ParticleSystem>();
	}
	
	void FixedUpdate () {
        transform.Rotate(0,Time.deltaTime * 100, 0, Space.World);
	}

    private void OnTriggerEnter(Collider other) {
        if(other.tag == "Player") {
            particleEffect.Play();
            audioSource.PlayOneShot(soundPickup);
            other.GetComponent<bikeForwardV2>().totalCoins += 1;
            // The mesh is hidden and the trigger turned off so the sound and particles can finish
            // before the object is destroyed, without a second pickup.
            GetComponent<MeshRenderer>().enabled = false;
            GetComponent<Collider>().enabled = false;
            StartCoroutine(ParticlePlay());
            StartCoroutine(other.GetComponent<bikeForwardV2>().CoinCounter());
            Taptic.Light();
        }
    }

    IEnumerator ParticlePlay() {
        yield return new WaitWhile(()=>particleEffect.isEmitting);
        Destroy(this.gameObject);
    }
}
