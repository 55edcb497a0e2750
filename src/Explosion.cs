/*
 * Spawns a particle effect where it starts, then grows by scaleFactor per second, hurting the
 * player on contact, until its x scale reaches 10 and it is destroyed.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {
	public float scaleFactor;
	public ParticleSystem particles;
	// Use this for initialization
	void Start () {
		Instantiate(particles, transform.position, transform.rotation);
	}
	
	// Update is called once per frame
	void Update () {
		transform.localScale += Vector3.one * scaleFactor *Time.deltaTime;
		if(transform.localScale.x >= 10f)
		{
			Destroy (gameObject);
		}
	}

	void OnCollisionEnter (Collision hit) {
		if(hit.gameObject.tag == "Player")
		{
			hit.gameObject.GetComponent<Character>().TakeHit();
		}
	}
}
