/*
 * Toggles the in-game pause and handles leaving the game. Pausing shows the pause menu and shadow
 * and sets Time.timeScale to 0. Resuming restores the time scale at once, but the paused flag only
 * clears 0.05 seconds later through a coroutine. The P key ends the score system's movement and
 * then toggles the pause, and the exit methods clear InfoClass's flags before reloading scene 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Pauser : MonoBehaviour
{
    public GameObject pauseObject;
    public GameObject playObject;
    public GameObject player;
    public GameObject shadow;
    public GameObject mainPauseMenu;
    public GameObject endGameMenu;
    public ScoreSystem scoreSys;
    private bool paused;
    /// <summary>
    /// Returns whether the game is paused. The flag stays true for a short delay after a resume.
    /// </summary>
    public bool getGameStatus()
    {
        return paused;
    }

    // Start is called before the first frame update
    void Start()
    {
        pauseObject.SetActive(true);
        paused = false;
        playObject.SetActive(false);
        shadow.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.P))
        {
            scoreSys.endedMoving();
            MouseClicked();
        }
    }

    IEnumerator coroutine;
    IEnumerator WaitAndStart(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        paused = false;
    }

     public void MouseClicked()
     {
        // Nothing is toggled while the player's PlayerEvents.getGameStatus returns true.
        if (!player.GetComponent<PlayerEvents>().getGameStatus())
        {
            if (!paused)
            {
                InfoClass.setAchievement("YOUR_ACHIEVEMENT_ID_STOP");
                shadow.SetActive(true);
                endGameMenu.SetActive(false);
                mainPauseMenu.SetActive(true);
                // Setting timeScale to 0 freezes scaled time, so physics and scaled-time
                // coroutines stop until the resume.
                Time.timeScale = 0;
                pauseObject.SetActive(false);
                paused = true;
                playObject.SetActive(true);
                return;
            }
            shadow.SetActive(false);
            // timeScale must be 1 before the scaled WaitForSeconds below starts, or the
            // 0.05-second wait would never finish and paused would stay true.
            Time.timeScale = 1;
            pauseObject.SetActive(true);
            playObject.SetActive(false);
            
            coroutine = WaitAndStart(0.05f);
            StartCoroutine(coroutine);
        }
    }

    public void exitGame()
    {
        Application.Quit();
    }

    public void exitToMenu()
    {
        // Both flags are cleared so scene 0 starts in the menu rather than resuming a game.
        InfoClass.setReturnToGame(false);
        InfoClass.setContinued(false);
        SceneManager.LoadScene(0);
        // LoadScene finishes on a later frame, so restoring the time scale after the call still
        // applies to the new scene.
        Time.timeScale = 1;
    }
}
