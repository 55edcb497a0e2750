/*
 * Removes its own game object two seconds after it starts.
 */
using UnityEngine;

public class DestroyObj : MonoBehaviour {
    void Start() {
        Destroy(gameObject, 2.0f);
    }
}
