using UnityEngine;

/// <summary>
/// Explodes near the target or on death, and blinks between its own material and red while alive.
/// </summary>
public class Lonely : Enemy
{
    public float maxBlowDistance;
    public GameObject explosion;
    public Material redMaterial;
    public GameObject charMesh;
    private Material initialMaterial;

    /// <summary>
    /// Must be above zero. The Explode loop only moves forward by 360 / numberOfBullets each pass.
    /// </summary>
    public float numberOfBullets;

    protected override void StartAction()
    {
        // Keeps the starting material so SwitchBack can restore it after each red flash.
        initialMaterial = charMesh.renderer.material;
        // The blink cycle starts after 2 s. Each cycle is then 0.25 s red and 1 s normal, and it
        // repeats while the object lives.
        Invoke("SwitchToRed", 2.0f);
    }

    protected override void UpdateAction()
    {
        // Reaching the target takes this path and not DeathAction, so the room's enemy count is
        // lowered here.
        if (Vector3.Distance(transform.position, target.transform.position) < maxBlowDistance)
        {
            Explode();
            // The door logic in DungeonMaster reads this counter for the current room (index 0).
            dungeonMaster.roomsInfo[0].numberOfEnemies--;
            Destroy(gameObject);
        }

        transform.LookAt(target.transform);
    }

    protected override void DeathAction()
    {
        Explode();
    }

    void SwitchToRed()
    {
        charMesh.renderer.material = redMaterial;
        Invoke("SwitchBack", 0.25f);
    }

    void SwitchBack()
    {
        charMesh.renderer.material = initialMaterial;
        Invoke("SwitchToRed", 1.0f);
    }

    void Explode()
    {
        Instantiate(explosion, transform.position, transform.rotation);

        // Spreads bullets evenly over a full turn, starting at the current heading. For example, 8
        // bullets fire at yaw, yaw+45 and so on up to yaw+315. The bound stops half a step short of
        // a full turn, so float error in the sum adds no bullet at yaw+360.
        float angle = transform.eulerAngles.y;
        
        while (angle < transform.eulerAngles.y + 360f - 180f / numberOfBullets)
        {
            GameObject o = (GameObject)Instantiate(bullet);
            o.transform.position = this.transform.position;
            o.transform.eulerAngles = Vector3.up * angle;

            angle += 360f / numberOfBullets;
        }
    }
}
