/*
 * An enemy that sleeps until the target comes within wakeUpDistance. It then wanders between
 * random points inside its bounds, and once within followDistance, or after being hit, it chases
 * the target and shoots. Following is final: UpdateAction changes state only while not Following,
 * so the enemy never sleeps or wanders again.
 */
using UnityEngine;

public class Sleepy : Enemy
{

    /// <summary>
    /// The shot interval is 1/shotsPerSec; 2 means a shot every 0.5 s after the first.
    /// </summary>
    public float shotsPerSec;
    public float wakeUpDistance;
    /// <summary>
    /// Beyond wakeUpDistance the state is left as it was; between followDistance and wakeUpDistance
    /// it wanders; at followDistance or closer it follows.
    /// </summary>
    public float followDistance;
    public ParticleSystem deathParticle;
    private SleepyState state;
    private Vector3 randomTargetPosition;
    public Animator animController;

    protected override void StartAction()
    {
        randomTargetPosition = SelectRandomPoint();
    }

    protected override void UpdateAction()
    {
        if (state != SleepyState.Following)
        {
            if (Vector3.Distance(transform.position, target.transform.position) <= wakeUpDistance && Vector3.Distance(transform.position, target.transform.position) > followDistance)
            {
                state = SleepyState.Wandering;
                // Awake is only ever set true here, so the animation stays awake once woken.
                animController.SetBool("Awake", true);
            }

            if (Vector3.Distance(transform.position, target.transform.position) <= followDistance)
            {
                state = SleepyState.Following;
            }
        }

        switch (state)
        {
            case SleepyState.Sleeping:
                break;
            case SleepyState.Wandering:
                Wander();
                break;
            default:
                Follow();
                break;
        }
    }

    protected override void TakeHitAction()
    {
        // A hit forces pursuit at once, even from sleep.
        state = SleepyState.Following;
        animController.SetBool("Awake", true);
    }

    protected override void DeathAction()
    {
        Instantiate(deathParticle, transform.position, transform.rotation);
    }

    void Wander()
    {
        // MoveTowards stops exactly on the point, so arriving makes this test fail and a new point
        // is picked.
        if (transform.position != randomTargetPosition)
        {
            transform.LookAt(randomTargetPosition);

            // A ray one unit ahead detects an obstacle; instead of pushing into it, the enemy
            // picks a new point.
            if (!Physics.Raycast(transform.position, transform.forward, 1.0f))
            {
                transform.position = Vector3.MoveTowards(transform.position, randomTargetPosition, speed * Time.deltaTime);
            }
            else
            {
                randomTargetPosition = SelectRandomPoint();
            }
        }
        else
        {
            randomTargetPosition = SelectRandomPoint();
        }
    }

    void Follow()
    {
        transform.LookAt(target.transform);

        // When blocked, following simply stops moving; the enemy keeps facing and shooting at the
        // target.
        if (!Physics.Raycast(transform.position, transform.forward, 1.0f))
        {
            transform.position = Vector3.MoveTowards(transform.position, target.transform.position, speed * Time.deltaTime);
        }

        // Shooting is scheduled only once, with a 2 s delay before the first shot, and then
        // repeats for the rest of its life.
        if (!IsInvoking("Shoot"))
        {
            InvokeRepeating("Shoot", 2.0f, 1 / shotsPerSec);
        }
    }

    void Shoot()
    {
        Instantiate(bullet, transform.position, transform.rotation);
    }

    Vector3 SelectRandomPoint()
    {
        float X = Random.Range(minX.position.x, maxX.position.x);
        float Z = Random.Range(minZ.position.z, maxZ.position.z);
        // Keeps the current height, so LookAt toward the point stays level.
        return new Vector3(X, transform.position.y, Z);
    }
}

public enum SleepyState
{
    Sleeping,
    Wandering,
    Following
}
