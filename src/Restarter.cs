/*
 * Restarts by reloading scene 0 with returnToGame set and continued cleared, and restores normal
 * time in case the game was paused.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Restarter : MonoBehaviour
{
    public void restartGame()
    {
        InfoClass.setReturnToGame(true);
        InfoClass.setContinued(false);
        SceneManager.LoadScene(0);
        Time.timeScale = 1;
    }
}
