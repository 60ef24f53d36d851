/*
 * Drives the timed continue screen. One real-time second after Start, the "no thanks" option
 * appears. A second coroutine then waits 3.5 seconds more, hides that option, shows the end-game
 * menu, and fires the "Disabled" triggers on the continue button, progress bar and level bar and
 * the "EndGame" trigger on the score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ContinueScript : MonoBehaviour
{
    public GameObject noThanks;
    public GameObject endGameMenu;
    public Animator levelBar;
    public Animator score;
    public Animator continueButton;
    public Animator progressBar;
    public GoogleMobileAdsScript ads;
    private IEnumerator coroutine1s;
    private IEnumerator coroutine3andHalfSec;
    // Start is called before the first frame update
    void Start()
    {
        coroutine1s = OneSec();
        StartCoroutine(coroutine1s);

    }

    private IEnumerator OneSec()
    {
        // Realtime waits keep counting while Time.timeScale is 0, so the sequence still advances
        // with the game frozen.
        yield return new WaitForSecondsRealtime(1);
        noThanks.SetActive(true);
        coroutine3andHalfSec = ThreeAndHalfSec();
        StartCoroutine(coroutine3andHalfSec);
    }

    private IEnumerator ThreeAndHalfSec()
    {
        yield return new WaitForSecondsRealtime(3.5f);
        endGameMenu.SetActive(true);
        noThanks.SetActive(false);
        continueButton.SetTrigger("Disabled");
        progressBar.SetTrigger("Disabled");
        levelBar.SetTrigger("Disabled");
        score.SetTrigger("EndGame");
    }
}
