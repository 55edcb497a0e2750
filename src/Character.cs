/*
 * Drives the player hero. Each frame, Update handles falling out of the level, pausing, typed
 * dialogue, restart after game over, recording, shooting and movement, in that order. Timed work
 * runs through Invoke and InvokeRepeating by method name, so Record, Return, Shoot and AddChar
 * share state with Update through fields such as playerActions, lastShotTiming and the dialogue
 * indexes. Record stores PlayerInfoHolder samples; Return pops them newest first to rewind, while
 * GenerateShadow hands a copy to a CharacterShadow and clears them. TakeHit and IncreaseLife keep
 * life, the heart icons and the lives counter in step.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One recorded sample of the hero: its position, its mesh's rotation, and whether a shot was fired
/// since the previous sample.
/// </summary>
[System.Serializable]
public class PlayerInfoHolder
{
	public Vector3 position;
	public Quaternion rotation;
	public bool isShooting;
	public PlayerInfoHolder(Vector3 position, Quaternion rotation, bool isShooting)
	{
		this.position = position;
		this.rotation = rotation;
		this.isShooting = isShooting;
	}
}

public class Character : MonoBehaviour {

	public int numberOfLives;
	public gGUI livesSlot;
	public int life;
	public gGUI[] heartSlots;
	public gGUI gameOver;
	public GameObject gameOverSet;
	/// <summary>
	/// Set only once no spare life is left; after that, any key press schedules a level reload.
	/// </summary>
	private bool gameIsOver;

	//Related to character movement
	public bool canMove;
	public bool canShoot;
	public float speed;
	public GameObject bullet;
	public float bulletsPerSec;
	/// <summary>
	/// Set by Shoot and cleared by Record, so each shot is flagged in exactly one sample.
	/// </summary>
	private bool isShooting;

	//Shadow
	public float recordsPerSec;
	/// <summary>
	/// Record appends samples in time order; Return consumes them from the end, and GenerateShadow
	/// copies them and then clears the list.
	/// </summary>
	public List<PlayerInfoHolder> playerActions;
	private PlayerInfoHolder currentMoment;
	public GameObject shadow;
	public Transform pivotHadouken;

	//Componentes
	private CharacterController controller;
	private GameObject charMesh;
	private Animator animController;
	private DungeonMaster dungeonMaster;

	/// <summary>
	/// Seconds since the last Shoot. It grows in Update and lets a key release fire one last shot
	/// if a full fire interval has already passed.
	/// </summary>
	private float lastShotTiming;

	//Sounds
	public AudioClip death;
	public AudioClip forTheFallen;

	//Dialogue
	public bool onDialogue;
	private int currentCharId;
	/// <summary>
	/// Index into dialogue of the line being typed. It advances when a line finishes or is skipped,
	/// and NextLine reloads the level once it reaches dialogue.Length.
	/// </summary>
	private int currentLineId;
	public gGUI dialogueBox;
	public string[] dialogue;
	public float charsPerSec;
	private string currentLine;

	//Pause process
	public gGUI pauseScreen;

	//Fall
	private GameObject fallPivot;

	// Use this for initialization
	void Start () {
		// Objects are looked up by name, so the scene needs objects named Fall and DungeonMaster
		// and a child named CharMesh with an Animator; if one is missing, a later dereference
		// throws.
		fallPivot = GameObject.Find ("Fall");
		controller = GetComponent<CharacterController>();
		charMesh = transform.FindChild("CharMesh").gameObject;
		animController = charMesh.GetComponent<Animator>();
		playerActions = new List<PlayerInfoHolder>();
		currentMoment = new PlayerInfoHolder(Vector3.zero,
		                                     Quaternion.identity, false);
		dungeonMaster = GameObject.Find ("DungeonMaster").GetComponent<DungeonMaster>();
	}
	
	// Update is called once per frame
	void Update () {
		// Dropping below the Fall marker's height puts the hero back 4 units above the PivotBackUp
		// point of rooms[0].
		if(transform.position.y < fallPivot.transform.position.y)
		{
			Vector3 pos = dungeonMaster.rooms[0].transform.FindChild("PivotBackUp").position;
			pos.y += 4f;
			transform.position = pos;
		}
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Pause state is read from the global timeScale: 0 means paused, so Escape switches
			// between 0 and 1 and shows or hides the pause screen to match.
			if(Time.timeScale == 0)
			{
				Time.timeScale = 1f;
				pauseScreen.isActive = false;
			}
			else
			{
				Time.timeScale = 0f;
				pauseScreen.isActive = true;
			}
		}

		if(onDialogue && Input.GetKeyDown(KeyCode.Space))
		{
			// Space while a line is still typing shows the whole line at once and moves the index
			// past it; Space after the line is done starts the next line.
			if(IsInvoking("AddChar"))
			{
				CancelInvoke("AddChar");
				dialogueBox.content.text = dialogue[currentLineId];
				currentLineId++;
				currentCharId = 0;
			}
			else
				NextLine();
		}

		lastShotTiming += Time.deltaTime;

		if(gameIsOver && Input.anyKeyDown)
		{
			Invoke ("Restart", 2);
		}

		// Record samples the hero while it can move. R rewinds through the samples with the camera
		// effects on, and H sends out a shadow that replays them.
		if(canMove)
		{
			// Recording restarts whenever neither Record nor a rewind is running. For example,
			// recordsPerSec 10 takes a sample every 0.1 s.
			if(!IsInvoking("Record") && !IsInvoking("Return"))
				InvokeRepeating("Record", 1f/recordsPerSec, 1f/recordsPerSec);
			// R stops recording and replays the samples backwards at the same rate. Return clears
			// canMove, so the else branch keeps recording off until the rewind ends.
			if(Input.GetKeyDown(KeyCode.R))
			{
				CancelInvoke("Record");
				Camera.main.GetComponent<GlowEffect>().enabled = true;
				Camera.main.GetComponent<MotionBlur>().enabled = true;
				InvokeRepeating("Return", 0f, 1f/recordsPerSec);
			}
			if(Input.GetKeyDown(KeyCode.H))
				GenerateShadow();
		}
		else
			CancelInvoke("Record");

		// Shooting and movement have separate flags: rewind clears only canMove, while the Finite
		// trigger and game over clear both.
		if(canShoot)
			CheckShootControls();

		if(canMove)
			Move();
	}

	/// <summary>
	/// Triggers are mostly told apart by object name; Life(Clone) covers pickups spawned at
	/// runtime, and a pickup is destroyed only when IncreaseLife accepts it.
	/// </summary>
	void OnTriggerEnter (Collider hit) {
		if(hit.gameObject.name == "NextRoom")
			dungeonMaster.NextRoom();
		else if(hit.gameObject.name == "BeginGame")
			dungeonMaster.BeginGame();
		else if(hit.gameObject.name == "Life" || hit.gameObject.name == "Life(Clone)")
		{
			if(IncreaseLife())
				Destroy(hit.gameObject);
		}
		else if(hit.gameObject.name == "Finite")
		{
			// Starts the closing dialogue, freezes the hero in its idle animation and switches the
			// camera's music.
			NextLine();
			canMove = false;
			canShoot = false;
			animController.SetInteger("RunParameter", 0);
			Camera.main.audio.clip = forTheFallen;
			Camera.main.audio.Play();
		}
		else if(hit.gameObject.tag == "Enemy")
		{
			TakeHit();
		}
		else if(hit.gameObject.name == "Fall")
		{
			Debug.Log ("Here");
			Vector3 pos = dungeonMaster.rooms[0].transform.FindChild("PivotBackUp").position;
			pos.y += 4f;
			transform.position = pos;
		}
	}

	//Methods for pause screen
	private void Unpause()
	{
		Time.timeScale = 1f;
		pauseScreen.isActive = false;
	}

	private void MainMenu()
	{
		// timeScale is global and survives a level load, so it is reset to 1 first; otherwise the
		// reloaded level would start paused.
		Time.timeScale = 1f;
		Application.LoadLevel(Application.loadedLevel);
	}
	//End of pause methods

	//Method for dialogue
	public void AddChar()
	{
		// Called by InvokeRepeating at charsPerSec and appends one character per call. For
		// example, at 20 per second a 40-character line takes 2 s; then the method advances
		// currentLineId and cancels itself.
		if(currentCharId < dialogue[currentLineId].Length)
		{
			dialogueBox.content.text += currentLine[currentCharId];
			currentCharId++;
		}
		else if(currentLineId < dialogue.Length)
		{
			currentLineId++;
			CancelInvoke("AddChar");
		}
	}

	private void NextLine()
	{
		// Stops any typing in progress and clears the box before starting the line at
		// currentLineId. Once every line has been shown, it hides the box and reloads the level.
		CancelInvoke("AddChar");
		dialogueBox.content.text = string.Empty;
		onDialogue = true;
		currentCharId = 0;
		if(currentLineId < dialogue.Length)
		{
			currentLine = dialogue[currentLineId];
			dialogueBox.isActive = true;
			InvokeRepeating("AddChar", 0.01f, 1f/charsPerSec);
		}
		else
		{
			onDialogue = false;
			dialogueBox.isActive = false;
			Application.LoadLevel(Application.loadedLevel);
		}
	}

	//End of dialogue methods

	//Method to move
	private void Move()
	{
		// Horizontal input is scaled by speed and frame time, while the vertical part is
		// Physics.gravity.y each call, pressing the controller toward the ground; only x and z
		// decide the run animation.
		Vector3 direction = new Vector3(Input.GetAxis ("Horizontal") * speed * Time.deltaTime,
	                                Physics.gravity.y, Input.GetAxis ("Vertical") * speed * Time.deltaTime);
		if(direction.x != 0f || direction.z != 0f)
		{
			animController.SetInteger("RunParameter", 1);
		}
		else
		{
			animController.SetInteger("RunParameter", 0);
		}
		controller.Move(direction);
	}
	//End of movement method

	//Method to shoot
	private void CheckShootControls()
	{
		// Each arrow key turns the mesh to a fixed yaw (up 0, right 90, down 180, left 270) and
		// starts firing at bulletsPerSec after 0.1 s. If firing is already running, switching
		// arrows only turns the mesh.
		if(Input.GetKeyDown(KeyCode.UpArrow))
		{
			charMesh.transform.eulerAngles = Vector3.zero;
			if(!IsInvoking("Shoot"))
				InvokeRepeating("Shoot", 0.1f, 1f/bulletsPerSec);
		}
		else if(Input.GetKeyDown(KeyCode.RightArrow))
		{
			charMesh.transform.eulerAngles = new Vector3(0f, 90f, 0f);
			if(!IsInvoking("Shoot"))
				InvokeRepeating("Shoot", 0.1f, 1f/bulletsPerSec);
		}
		else if(Input.GetKeyDown(KeyCode.DownArrow))
		{
			charMesh.transform.eulerAngles = new Vector3(0f, 180f, 0f);
			if(!IsInvoking("Shoot"))
				InvokeRepeating("Shoot", 0.1f, 1f/bulletsPerSec);
		}
		else if(Input.GetKeyDown(KeyCode.LeftArrow))
		{
			charMesh.transform.eulerAngles = new Vector3(0f, 270f, 0f);
			if(!IsInvoking("Shoot"))
				InvokeRepeating("Shoot", 0.1f, 1f/bulletsPerSec);
		}
		//----------- KEYS UPS -----------
		if(Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.RightArrow) ||
		   Input.GetKeyUp(KeyCode.DownArrow) || Input.GetKeyUp(KeyCode.LeftArrow))
		{
			// Firing stops only when no arrow is still held. If more than one interval has passed
			// since the last bullet, one extra shot fires on release; for example, with
			// bulletsPerSec 4, a tap released within 0.1 s still shoots once.
			if( !Input.GetKey(KeyCode.UpArrow) && !Input.GetKey(KeyCode.RightArrow) &&
			   !Input.GetKey(KeyCode.DownArrow) && !Input.GetKey(KeyCode.LeftArrow))
			{
				CancelInvoke("Shoot");
				if(lastShotTiming > (1f/bulletsPerSec))
				   Shoot();
			}
		}
	}
	//End of method to shoot
	
	///Method to gain lives
	private bool IncreaseLife()
	{
		// life runs from 0 to 10 and indexes heartSlots, so heartSlots needs at least 10 entries;
		// each new heart shifts the lives display right by that heart's width.
		if(life < 10)
		{
			heartSlots[life].isActive = true;
			livesSlot.percentRect.x += heartSlots[life].percentRect.width;
			life++;
			return true;
		}
		else
			return false;
	}
	//End of method to gain lives

	private void Shoot()
	{
		// Bullets take the mesh's facing, not the character's.
		Instantiate(bullet, transform.position, charMesh.transform.rotation);
		isShooting = true;
		lastShotTiming = 0f;
	}

	//Shadow part-----------------------------------
	//Method for record
	private void Record()
	{
		playerActions.Add(new PlayerInfoHolder(transform.position,
		                                       charMesh.transform.rotation,
		                                       isShooting));
		isShooting = false;
	}
	//End of record method
	//Method to rewind
	private void Return()
	{
		// Each call pops the newest sample, so the hero retraces its path backwards and the
		// samples are used up. When the list is empty, it turns off the camera effects, gives
		// control back and cancels itself.
		if(playerActions.Count > 0)
		{
			canMove = false;
			currentMoment = playerActions[playerActions.Count-1];
			transform.position = currentMoment.position;
			charMesh.transform.rotation = currentMoment.rotation;
			playerActions.RemoveAt(playerActions.Count-1);
		}
		else
		{
			Camera.main.GetComponent<GlowEffect>().enabled = false;
			Camera.main.GetComponent<MotionBlur>().enabled = false;
			canMove = true;
			CancelInvoke ("Return");
		}
	}
	//End of rewind method
	//Method to instantiate and fill shadow
	private void GenerateShadow()
	{
		// The shadow spawns at pivotHadouken with a copy of the samples and replays them at the
		// recording rate. Clearing the list means the next shadow replays only what is recorded
		// after this point.
		GameObject hadouken = (GameObject)Instantiate(shadow, pivotHadouken.position,
		                                              transform.rotation);
		hadouken.GetComponent<CharacterShadow>().SetLife(playerActions);
		hadouken.GetComponent<CharacterShadow>().BeginLife(recordsPerSec);
		playerActions.Clear();
	}
	//Fim do método de criar sombra
	//-----------------------------------------------

	public void TakeHit()
	{
		// Losing the last heart spends a spare life and refills all ten hearts. With no spare
		// lives left, it stops movement and firing, disables rooms[0], tells the DungeonMaster and
		// shows the game over screen.
		if(life >= 1)
		{
			heartSlots[life-1].isActive = false;
			livesSlot.percentRect.x -= heartSlots[life-1].percentRect.width;
			life--;
		}
		if(life <= 0)
		{
			if(numberOfLives > 0)
			{
				numberOfLives--;
				livesSlot.content.text = "x" + numberOfLives.ToString();
				life = 10;
				for(int i = 0; i < heartSlots.Length; i++)
				{
					heartSlots[i].isActive = true;
				}
				livesSlot.percentRect.x = 40.43f;
			}
			else
			{
				Camera.main.audio.clip = death;
				Camera.main.audio.volume = 1f;
				Camera.main.audio.Play();
				canMove = false;
				canShoot = false;
				dungeonMaster.rooms[0].SetActive (false);
				dungeonMaster.GameOver();
				CancelInvoke("Shoot");
				gameIsOver = true;
				charMesh.transform.localEulerAngles = Vector3.zero;
				animController.SetInteger("RunParameter", 2);
				gameOver.isActive = true;
				gameOverSet.SetActive(true);
			}
		}
	}

	private void Restart()
	{
		Application.LoadLevel (Application.loadedLevel);
	}
}
