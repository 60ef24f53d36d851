/*
 * Caps mobile builds at 60 frames per second, writes default preferences that are still missing,
 * and shows either the game canvas or the pre-game canvas as InfoClass.getReturnToGame says.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;

public class SceneLoad : MonoBehaviour
{
    public GameObject canvas;
    public GameObject canvasPreGame, whatStartsGame;

    // Start is called before the first frame update
    void Start()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.targetFrameRate = 60;
        }

        // Each default is written only when its key is absent, so saved values survive later
        // loads.
        if (!PlayerPrefs.HasKey("blueDiamonds"))
        {
            PlayerPrefs.SetInt("blueDiamonds", 0);
        }

        if (!PlayerPrefs.HasKey("redDiamonds"))
        {
            PlayerPrefs.SetInt("redDiamonds", 0);
        }
        
        if(!PlayerPrefs.HasKey("maxLevel"))
        {
            PlayerPrefs.SetInt("maxLevel", 1);
        }

        // Music, Vibro and Destruct default to 1; PlayerEvents treats a value of 1 as on for
        // vibration and shattering.
        if(!PlayerPrefs.HasKey("Music"))
        {
            PlayerPrefs.SetInt("Music", 1);
        }

        if(!PlayerPrefs.HasKey("Vibro"))
        {
            PlayerPrefs.SetInt("Vibro", 1);
        }

        if(!PlayerPrefs.HasKey("Destruct"))
        {
            PlayerPrefs.SetInt("Destruct", 1);
        }

        // On a return to the game, the game canvas and its start object are shown directly and the
        // pre-game canvas is hidden.
        if (InfoClass.getReturnToGame())
        {
            canvas.SetActive(true);
            whatStartsGame.SetActive(true);
            canvasPreGame.SetActive(false);
        }
        else
        {
            canvas.SetActive(false);
            whatStartsGame.SetActive(false);
            canvasPreGame.SetActive(true);
        }
    }
}
