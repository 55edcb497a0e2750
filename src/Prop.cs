/*
 * A destructible prop: a hit spawns its destroy particles, drops the life object if hasLife is
 * set, then destroys the prop.
 */
using UnityEngine;

public class Prop : MonoBehaviour
{
    public ParticleSystem destroyParticle;
    public bool hasLife;
    public GameObject life;

    public void TakeHit()
    {
        Instantiate(destroyParticle, transform.position, transform.rotation);

        if (hasLife)
        {
            Instantiate(life, transform.position, transform.rotation);
        }

        Destroy(gameObject);
    }
}
