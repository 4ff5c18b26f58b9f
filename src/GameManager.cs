using System.Collections;
using UnityEngine;

/// <summary>
/// Every part registers with it on Start. It starts the round, and ends it with a game over or a win.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager gameManager;

    public BladeLeg player;
    public EnemySequencer enemySequencer;
    public BloodGate bloodGate;
    public EndScreen endScreen;
    public EnemyBlood enemyBlood;

    public bool inGame;
    public bool gameOver;
    public bool gameWon;

    private void Awake()
    {
        gameManager = this;
    }

    private IEnumerator Start()
    {
        // Waits one frame, so every part has registered in its own Start.
        yield return null;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        inGame = true;
        enemySequencer.StartSequence();
    }

    public void GameOver()
    {
        gameOver = true;
        endScreen.EnableEnd("GAME OVER");
    }

    public void GameWon()
    {
        gameWon = true;
        endScreen.EnableEnd("YOU WIN");
    }

    public void UnlockMouse()
    {
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
}
