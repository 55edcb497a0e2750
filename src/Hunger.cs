/*
 * Enemy that faces the Player-tagged target every frame and walks straight at it at speed,
 * stopping while anything lies within 1 unit ahead, and spawns deathParticle when it dies.
 */
using UnityEngine;

public class Hunger : Enemy {

	public ParticleSystem deathParticle;
	protected override void UpdateAction() {
		Follow();
	}

	protected override void DeathAction() {
		Instantiate(deathParticle, transform.position, transform.rotation);
	}


	private void Follow()
	{
		transform.LookAt(target.transform);
		//Check if I will collide with something
		if(!Physics.Raycast(transform.position, transform.forward, 1f))
		{
			//Move towards my target
			transform.position = Vector3.MoveTowards(transform.position,
			                                         target.transform.position,
			                                         speed * Time.deltaTime);
		}
	}
}
