using UnityEngine;

public class MC_AutoRotate : MonoBehaviour {

    public Vector3 rotation;
	
	// Update is called once per frame
	void Update () {
        // Degrees per second, always around world axes.
        transform.Rotate(rotation * Time.deltaTime, Space.World);
	}
}
