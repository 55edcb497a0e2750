using UnityEngine;

public class Bullet : MonoBehaviour {
	public int damage;
	public float speed;
	public ParticleSystem destroyExplosion;
	public ParticleSystem enemyHit;

	// Use this for initialization
	void Start () {
		// A bullet that never hits anything is removed after 5 seconds.
		Destroy(gameObject, 5f);
	}
	
	// Update is called once per frame
	void Update () {
		//Move this object in his transform.forward
		transform.position += transform.forward * speed * Time.deltaTime;
	}
	//Event when his box collider enters in collision with something else.
	void OnCollisionEnter (Collision hit) {
		// Props take the hit but the bullet keeps flying.
		if(hit.gameObject.tag == "Prop")
		{
			hit.gameObject.GetComponent<Prop>().TakeHit();
		}
		//If the other object DON'T belongs to these layers
		//	the bullet will die
		else if(hit.gameObject.layer != 8 && hit.gameObject.layer != 9 &&
		   hit.gameObject.tag !="Enemy")
		{
			//Instantiate the explosion for sorcerer's collision with the scenario
			Instantiate(destroyExplosion.gameObject, transform.position, transform.rotation);
			// Reached only for objects outside layers 8 and 9 that are not tagged Enemy; enemies
			// are handled in OnTriggerEnter.
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter (Collider hit) {
		//If the other object is an enemy, hit it and the bullet will die
		if(hit.gameObject.tag == "Enemy"){
			hit.gameObject.GetComponent<Enemy>().TakeHit();
			//Instantiate the explosion for sorcerer's collision with the enemy
			GameObject instantiate = (GameObject)Instantiate(enemyHit.gameObject);
			// The effect spawns one unit behind the bullet along its path, facing the same way.
			instantiate.transform.position = transform.position - transform.forward;
			instantiate.transform.eulerAngles = transform.eulerAngles;
			Destroy(gameObject, 0.01f);
		}
	}
}
