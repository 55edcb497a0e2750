/*
 * Runs the game flow: the menu screens, a typewriter dialogue, and the order of rooms. rooms and
 * roomsInfo are parallel lists used from the front, so index 0 is always the current room. Update
 * reveals the current room's exit once its enemy count reaches zero, and NextRoom then drops that
 * room from both lists. Dialogue starts with NextLine, which schedules AddChar one character at a
 * time; Space finishes or advances a line, and after the last line the player regains movement and
 * shooting. The menu methods take no arguments, so SendMessage can reach them by name, as Button's
 * effect does.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DungeonMaster : MonoBehaviour
{
    /// <summary>
    /// Raised by GameOver; the null check covers the case of no subscribers.
    /// </summary>
    public event Action OnGameOver;

    //Rooms dos itens
    public List<GameObject> rooms;
    /// <summary>
    /// Entry 0 describes rooms[0]; enemies such as Lonely decrement its numberOfEnemies, and
    /// NextRoom removes it together with rooms[0].
    /// </summary>
    public List<Room> roomsInfo;
    public GameObject firstRoom;

    //Cameras
    public Camera menuCamera;
    public Camera mainCamera;

    //GUI
    public gGUI title;
    public gGUI about;
    public gGUI health;
    public gGUI logos;
    public Character player;

    //Dialogue system
    public gGUI dialogueBox;
    public string[] dialogue;
    /// <summary>
    /// AddChar repeats every 1/charsPerSec seconds, so 20 gives one character each 0.05 s.
    /// </summary>
    public float charsPerSec;
    /// <summary>
    /// Set by NextLine and read by AddChar one character at a time.
    /// </summary>
    private string currentLine;
    public GameObject misteryFire;
    public AudioClip adventureTime;

    private bool onDialogue;
    private int currentCharId;
    /// <summary>
    /// Index of the line being typed, or of the next line once typing has finished.
    /// </summary>
    private int currentLineId;

    void Start()
    {
        
    }
    
    void Update()
    {
        if (onDialogue)
        {
            // Space has two roles: while AddChar is still repeating, it shows the whole line at
            // once and moves the index past it; otherwise it starts the next line.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                if (IsInvoking("AddChar"))
                {
                    CancelInvoke("AddChar");
                    dialogueBox.content.text = dialogue[currentLineId];
                    currentLineId++;
                    currentCharId = 0;
                }
                else
                {
                    NextLine();
                }
            }
        }

        //Verificando se a posta da sala atual pode ser aberta.
        if (roomsInfo.Count > 0)
        {
            // Checked every frame, so the door stays hidden while the count is zero or below. Each
            // direction maps to a "<Side>_Walls" child holding a "<Side>_Door" child, and Left is
            // handled by the default branch.
            if (roomsInfo[0].numberOfEnemies <= 0)
            {
                switch (roomsInfo[0].doorToNextRoom)
                {
                    case DoorToNextRoom.Up: rooms[0].transform.FindChild("Up_Walls").FindChild("Up_Door").gameObject.SetActive(false);
                        break;
                    case DoorToNextRoom.Right: rooms[0].transform.FindChild("Right_Walls").FindChild("Right_Door").gameObject.SetActive(false);
                        break;
                    case DoorToNextRoom.Down: rooms[0].transform.FindChild("Down_Walls").FindChild("Down_Door").gameObject.SetActive(false);
                        break;
                    default: rooms[0].transform.FindChild("Left_Walls").FindChild("Left_Door").gameObject.SetActive(false);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Appends the next character of currentLine. At the end of the line it advances currentLineId
    /// and stops its own repetition, so the next Space goes to NextLine.
    /// </summary>
    public void AddChar()
    {
        if (currentCharId < dialogue[currentLineId].Length)
        {
            dialogueBox.content.text += currentLine[currentCharId];
            currentCharId++;
        }
        else
        {
            if (currentLineId < dialogue.Length)
            {
                currentLineId++;
                CancelInvoke("AddChar");
            }
        }
    }

    /// <summary>
    /// Clears the box. If lines remain, it types line currentLineId; past the last line, it hides
    /// misteryFire, closes the box and gives the player back movement and shooting.
    /// </summary>
    void NextLine()
    {
        CancelInvoke("AddChar");
        dialogueBox.content.text = string.Empty;
        onDialogue = true;
        currentCharId = 0;

        if (currentLineId < dialogue.Length)
        {
            currentLine = dialogue[currentLineId];
            dialogueBox.isActive = true;
            // The first character appears after 0.01 s, then one each 1/charsPerSec seconds.
            InvokeRepeating("AddChar", 0.01f, 1.0f / charsPerSec);
        }
        else
        {
            misteryFire.SetActive(false);
            onDialogue = false;
            dialogueBox.isActive = false;
            player.canMove = true;
            player.canShoot = true;
        }
    }

    /// <summary>
    /// Needs at least two rooms: after removing the head, rooms[0] must exist to be activated.
    /// </summary>
    public void NextRoom()
    {
        rooms[0].SetActive(false);
        rooms.RemoveAt(0);
        rooms[0].SetActive(true);
        roomsInfo.RemoveAt(0);
    }

    /// <summary>
    /// Shows the first listed room, hides firstRoom and starts the dialogue from currentLineId.
    /// </summary>
    public void BeginGame()
    {
        rooms[0].SetActive(true);
        firstRoom.SetActive(false);
        NextLine();
    }

    public void GameOver()
    {
        if (OnGameOver != null) OnGameOver();
    }

    /// <summary>
    /// Switches from the menu camera to the main camera, swaps the title for the health display and
    /// plays adventureTime on the main camera's audio source at 0.35 volume.
    /// </summary>
    void StartGame()
    {
        mainCamera.enabled = true;
        menuCamera.enabled = false;
        health.isActive = true;
        title.isActive = false;
        mainCamera.audio.volume = 0.35f;
        mainCamera.audio.clip = adventureTime;
        mainCamera.audio.Play();

        NextLine();
    }

    void QuitGame()
    {
        Application.Quit();
    }

    void About()
    {
        title.isActive = false;
        about.isActive = true;
    }

    /// <summary>
    /// Returns to the title from either the about screen or the logos screen by hiding both.
    /// </summary>
    void AboutBack()
    {
        title.isActive = true;
        about.isActive = false;
        logos.isActive = false;

    }

    void NextScreen()
    {
        about.isActive = false;
        logos.isActive = true;
    }  
}

/// <summary>
/// Per-room data. Sleepy picks random wander points between the x positions of minX and maxX and
/// the z positions of minZ and maxZ.
/// </summary>
[System.Serializable]
public class Room
{
    public int numberOfEnemies;
    public DoorToNextRoom doorToNextRoom;
    public Transform minX;
    public Transform maxX;
    public Transform minZ;
    public Transform maxZ;
}

public enum DoorToNextRoom
{
    Up,
    Right,
    Down,
    Left
}
