/*
 * Each frame, turns a UI text toward the camera's view direction and fades it in within 50 units
 * of the main camera and out beyond that, 0.1 alpha per frame, then clamps alpha to 0..1.
 */
using UnityEngine;
using UnityEngine.UI;


public class faceTheCamera : MonoBehaviour {
    public float dist;
    // Update is called once per frame
    void Update () {
        // The rotation points the text's forward from the camera toward the text, which is how
        // world-space UI faces the viewer.
        transform.rotation = Quaternion.LookRotation(transform.position - Camera.main.transform.position);
        dist = Vector3.Distance(transform.position, Camera.main.transform.position);

        // At a distance of exactly 50 neither branch runs and alpha stays as it is.
        if(dist < 50 && GetComponent<Text>().color.a <= 1) {
            GetComponent<Text>().color += new Color(0, 0, 0, 0.1f);
        }else if(dist > 50 && GetComponent<Text>().color.a >= 0) {
            GetComponent<Text>().color -= new Color(0, 0, 0, 0.1f);
        }

        if (GetComponent<Text>().color.a > 1) {
            GetComponent<Text>().color = new Color(GetComponent<Text>().color.r, GetComponent<Text>().color.g, GetComponent<Text>().color.b, 1);
        }else if(GetComponent<Text>().color.a < 0) {
            GetComponent<Text>().color = new Color(GetComponent<Text>().color.r, GetComponent<Text>().color.g, GetComponent<Text>().color.b, 0);
        }
    }
}
