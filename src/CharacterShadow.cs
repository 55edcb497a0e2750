/*
 * Replays recorded hero samples. SetLife copies them, and BeginLife then calls Life on a timer
 * that moves the shadow to each sample, oldest first, and fires a bullet wherever a shot was
 * recorded. Life cancels itself once the list is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterShadow : MonoBehaviour {

	public GameObject bullet;
	public List<PlayerInfoHolder> lifeActions;
	private PlayerInfoHolder currentMoment;
	private GameObject charMesh;


	// Use this for initialization
	void Start () {
		currentMoment = new PlayerInfoHolder(Vector3.zero,
		                                     Quaternion.identity, false);
		charMesh = transform.FindChild("CharMesh").gameObject;
	}

	void Life()
	{
		//Checa se a vida ainda existe
		if(lifeActions.Count > 0)
		{
			currentMoment = lifeActions[0];
			transform.position = currentMoment.position;
			charMesh.transform.rotation = currentMoment.rotation;
			if(currentMoment.isShooting)
			{
				Instantiate(bullet, transform.position,
				            charMesh.transform.rotation);
			}
			lifeActions.RemoveAt(0);
		}
		else
		{
			CancelInvoke("Life");
		}
	}

	public void SetLife(List<PlayerInfoHolder> life)
	{
		// Builds new entries, so later changes to the hero's list, such as its Clear, don't reach
		// the shadow.
		lifeActions = new List<PlayerInfoHolder>();
		for(int i = 0; i < life.Count; i ++)
		{
			lifeActions.Add(new PlayerInfoHolder(life[i].position,life[i].rotation, life[i].isShooting));
		}
	}

	public void BeginLife(float framesPerSec)
	{
		InvokeRepeating("Life", 0.1f, 1f/framesPerSec);
	}
}
