/*
 * Base for enemies. Start finds the DungeonMaster, the Player-tagged target and the bounds of
 * roomsInfo[0], then calls StartAction; Update handles death before UpdateAction. Subclasses fill
 * in the four empty hooks, and the game over handler cancels all pending Invoke calls.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {
	public int life;
	public float speed;
	public GameObject target;
	public GameObject bullet;
	public GameObject deathSound;
	protected Transform minX;
	protected Transform maxX;
	protected Transform minZ;
	protected Transform maxZ;
	protected DungeonMaster dungeonMaster;

	// Use this for initialization
	void Start () {
		dungeonMaster = GameObject.Find ("DungeonMaster").GetComponent<DungeonMaster>();
		dungeonMaster.OnGameOver += GameOver;
		target = GameObject.FindGameObjectWithTag("Player");
		minX = dungeonMaster.roomsInfo[0].minX;
		maxX = dungeonMaster.roomsInfo[0].maxX;
		minZ = dungeonMaster.roomsInfo[0].minZ;
		maxZ = dungeonMaster.roomsInfo[0].maxZ;

		StartAction();
	}

	void OnDestroy () {
		dungeonMaster.OnGameOver -= GameOver;
	}

	// Update is called once per frame
	void Update () {
		// Destroy takes effect at the end of the frame, so UpdateAction still runs once on the
		// frame the enemy dies.
		if(life <= 0)
		{
			dungeonMaster.roomsInfo[0].numberOfEnemies -= 1;
			DeathAction();
			Instantiate(deathSound);
			Destroy(gameObject);
		}
		UpdateAction();
	}

	public void TakeHit()
	{
		life--;
		TakeHitAction();
	}

	protected void GameOver() {
		CancelInvoke();
	}

	protected virtual void DeathAction() {}
	protected virtual void TakeHitAction() {}
	protected virtual void UpdateAction() {}
	protected virtual void StartAction() {}
}
