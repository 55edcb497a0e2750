/*
 * Spins the object by speed degrees per second on each Euler axis.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

    public Vector3 speed;

    void Update()
    {
        transform.eulerAngles += Vector3.Scale(Vector3.one, speed) * Time.deltaTime;
    }

}
