using UnityEngine;

public class EnemyBullet : MonoBehaviour {
	public int damage;
	public float speed;
	public ParticleSystem destroyExplosion;
	public ParticleSystem hitPlayer;
	// Use this for initialization
	void Start () {
		// Removed after 5 seconds if it hits nothing.
		Destroy(gameObject, 5f);
	}
	
	// Update is called once per frame
	void Update () {
		//Move this object in his transform.forward
		transform.position += transform.forward * speed * Time.deltaTime;
	}

	//Event when his box collider enters in collision with something else.
	void OnCollisionEnter (Collision hit) {
		// Each hit on the player removes one heart through Character.TakeHit.
		if(hit.gameObject.tag == "Player")
		{
			//call TakeHit Function, that belongs to Character.
			hit.gameObject.GetComponent<Character>().TakeHit();
			//Instantiate the explosion for enemy's collision with the player
			Instantiate(hitPlayer.gameObject, transform.position,
			            transform.rotation);
			Destroy(gameObject);
		}
		else if(hit.gameObject.tag !="Enemy" && hit.gameObject.layer != 9)
		{
			//Instantiate the explosion for enemy's collision with the scenario
			Instantiate(destroyExplosion.gameObject, transform.position,
			            transform.rotation);
			// Passes through other enemies and layer 9 objects; anything else destroys it with an
			// effect.
			Destroy(gameObject);
		}
	}
}
