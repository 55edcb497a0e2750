/*
 * Enemy that cycles between two phases. It wanders toward random points inside the room bounds for
 * wanderTime seconds, then Fury starts shooting at bulletsPerSec while FuryRotate spins it to
 * totalFuryRotation degrees at furySpeed. When the spin ends, it resets and schedules the next
 * Fury, so the cycle repeats until death.
 */
using UnityEngine;

public class Frustration : Enemy {

	public FrustrationState state;

	private Vector3 randomTargetPosition;
	public float bulletsPerSec;
	public float furySpeed;
	public Animator animController;
	public ParticleSystem deathParticle;
	public float wanderTime;
	public float totalFuryRotation;
	private float furyRotation;
	
	protected override void StartAction()
	{
		randomTargetPosition = SelectRandomPoint ();
		Invoke("Fury", wanderTime);
	}

	protected override void UpdateAction()
	{
		switch(state)
		{
		case FrustrationState.Wandering:
			Wander();
			break;

		// Any state other than Wandering runs the spin.
		default:
			FuryRotate();
			break;
		}
	}

	protected override void DeathAction() {
		Instantiate(deathParticle, transform.position, transform.rotation);
	}

	private void Wander()
	{
		//Check if the actual position is equal to my randomTargetPosition
		if(transform.position != randomTargetPosition)
		{
			//Look to da place
			transform.LookAt (randomTargetPosition);
			//Check if I will collide with something
			if(!Physics.Raycast(transform.position, transform.forward, 1f))
			{
			//Move towards to my randomTargetPosition
			transform.position = Vector3.MoveTowards(transform.position,
			                                         randomTargetPosition,
			                                         speed * Time.deltaTime);
			}
			else
			{
				// If an obstacle lies within 1 unit ahead, it picks a new point instead of moving,
				// so it turns away rather than pushing into walls.
				randomTargetPosition = SelectRandomPoint ();
			}
		}
		else
		{
			//Chose a new position towards this enemy move
			randomTargetPosition = SelectRandomPoint();
		}
	}

	private Vector3 SelectRandomPoint()
	{
		// Keeps the enemy's current height, so the straight-line move stays level.
		float randomX = Random.Range(minX.position.x,
		                             maxX.position.x);
		float randomZ = Random.Range(minZ.position.z,
		                             maxZ.position.z);

		return new Vector3(randomX, transform.position.y, randomZ);
	}

	private void Fury()
	{
		animController.SetBool("Attacking", true);
		state = FrustrationState.Shooting;
		InvokeRepeating("Shoot",0.01f, 1f/bulletsPerSec);
	}
	
	private void FuryRotate()
	{
		if(furyRotation != totalFuryRotation)
		{
			// For example, totalFuryRotation 360 with furySpeed 180 gives one full turn in 2 s,
			// firing the whole time. MoveTowards lands exactly on the target, so the equality
			// check can end the phase.
			furyRotation = Mathf.MoveTowards(furyRotation, 
			                                 totalFuryRotation, furySpeed * Time.deltaTime);
			transform.eulerAngles = new Vector3(0f, furyRotation, 0f);
		}
		else
		{
			//Transform the current state
			state = FrustrationState.Wandering;
			furyRotation = 0f;
			CancelInvoke("Shoot");
			animController.SetBool("Attacking", false);
			Invoke("Fury", wanderTime);
		}
	}

	private void Shoot()
	{
		Instantiate(bullet, transform.position, transform.rotation);
	}
}
