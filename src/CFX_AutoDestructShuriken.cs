/*
 * Once enabled, checks the particle system every half second and deactivates or destroys the
 * object when it and its child systems have no live particles left.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
    public bool OnlyDeactivate;

    void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive ()
    {
        while(true) {
            yield return new WaitForSeconds(0.5f);
            if(!GetComponent<ParticleSystem>().IsAlive(true))
            {
                if(OnlyDeactivate){ this.gameObject.SetActive(false); }
                else{ GameObject.Destroy(gameObject); }
                break;
            }
        }	
    }
}
