/*
 * Follows the cyclist from behind and to the side, easing its position by a lerp whose rate is
 * speed per second, and keeps pitch fixed while yaw turns toward the cyclist. respawn is set by
 * bikeForwardV2.Crashed and starts true. While it holds, the bike's speed is kept at zero, and it
 * clears once the camera is at least 8 units behind the cyclist in z. Once the player crosses the
 * finish, the camera stops moving but keeps turning.
 */
using UnityEngine;

public class lookCamera : MonoBehaviour {

    public bikeForwardV2 theBike;

    public Transform cyclist;
    public float xAdjust = 6f;
    public float zHeight = -6f;
    public float numnum = 10;

    public float speed = 2;
    public float turnSpeed = 2f;

    public bool respawn = true;
    
    public finishLine finishLine;

    void FixedUpdate () {
        
        //If crashed
        if (respawn) {
            speed = 5;
            theBike.speed = 0;
        }
        //If accelerating
        else if (theBike.speed > theBike.maxSpeed+1) {
            speed = 10;
        }
        //Base speed
        else if(speed < 40) {
            // The base rate grows by a factor of (1 + deltaTime) per step until it passes 40,
            // while a boost above maxSpeed + 1 drops it to 10.
            speed += speed * Time.deltaTime;
        }

        if (respawn && Mathf.RoundToInt(transform.position.z) <= Mathf.RoundToInt(cyclist.position.z - 8)) {
            respawn = false;
        }

        //Look at the Cyclists back
        Vector3 relativePos = cyclist.position - transform.position;
        relativePos.y = 0;

        //Look at camera slowly
        if (!respawn) {
            Quaternion target = Quaternion.LookRotation(relativePos);
            transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * turnSpeed);
            // Pitch is forced to 20 degrees after the slerp, so only yaw follows the cyclist.
            transform.localEulerAngles = new Vector3(20, transform.localEulerAngles.y, transform.localEulerAngles.z);
        }


        float followSpeed = speed * Time.deltaTime;
        Vector3 position = transform.position;
        position.z = Mathf.Lerp(transform.position.z, cyclist.position.z + zHeight, followSpeed);
        position.x = Mathf.Lerp(transform.position.x, cyclist.position.x + xAdjust, followSpeed);
        // Height follows only when it differs by more than 1 unit, and then eases toward 5 above
        // the cyclist.
        if (Mathf.Abs(transform.position.y - cyclist.position.y) > 1) {
            position.y = Mathf.Lerp(transform.position.y, cyclist.position.y + 5, followSpeed);
        }

        if (!finishLine.playerFinished) {
            transform.position = position;
        }
    }
}
