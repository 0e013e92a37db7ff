/*
 * While the static canPlay is set, turns a trail renderer on and off at random intervals of 0 to
 * maxtimer seconds; bikeForwardV2 raises canPlay while speed is above maxSpeed. When canPlay
 * clears, the trail and the optional subParticles stop at once. Because the first timer is random,
 * separate instances start out of step.
 */
using UnityEngine;

public class windTrails : MonoBehaviour {
    public TrailRenderer wind;
    private bool isOn = true;
    public float timer = 2f;
    public float maxtimer = 5f;
    public static bool canPlay;
    public ParticleSystem subParticles;

	// Use this for initialization
	void Start () {
        wind = GetComponent<TrailRenderer>();
        wind.emitting = false;
        timer = Random.Range(0, maxtimer);

	}
	
	// Update is called once per frame
	void Update () {
        if (canPlay)
        {
            timer -= Time.deltaTime;
            if (subParticles != null) {
                // Play is called on every frame while canPlay holds, not only once when it turns
                // on.
                subParticles.Play();
            }
            
            if (timer <= 0)
            {
                // Toggle Trail
                if (isOn == true)
                {
                    isOn = false;
                    wind.emitting = false;
                }
                else
                {
                    isOn = true;
                    wind.emitting = true;
                }

                timer = Random.Range(0, maxtimer);
            }
        }
        else
        {
            isOn = false;
            wind.emitting = false;
            if (subParticles != null)
            {
                subParticles.Stop();
            }
        }
	}
}
