/*
 * Holds the obstacles still until the first click or touch in the lower 80% of the screen, then
 * starts the run at the saved speed. After that, the pointer's horizontal position steers the
 * player between x = -4 and 4. PlayerEvents stops input through endGame; ContinueGame stores a new
 * speed and runs Start again after half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class PlayerKinematics : MonoBehaviour
{
    public GameObject pauser;
    public GameObject shadow;
    public Variables variables;
    public GameObject touchToStart;

    public ScoreSystem scoreSys;
    float savedSpeed;
    Vector3 touchPos;
    Touch touch;
    float tempX;
    bool gameEnded, gameStarted;
    float firstTime;
    IEnumerator coroutine;

    public void endGame()
    {
        gameEnded = true;
        gameStarted = false;
    }

    public bool getGameStatus()
    {
        return gameEnded;
    }


    void Start()
    {
        gameStarted = false;
        gameEnded = false;

        // After a crash the speed has already been zeroed, so on a continue the speed passed to
        // ContinueGame is kept instead of being read here.
        if(!InfoClass.getContinued())
        {
            savedSpeed = variables.speedOfObstacles;
        }
        
        variables.speedOfObstacles = 0f;
    }

    IEnumerator WaitAndStart(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        // Running Start again clears both flags and zeroes the speed, so the next touch restarts
        // the run.
        Start();
    }

    public void ContinueGame(float speed)
    {
        savedSpeed = speed;
        coroutine = WaitAndStart(0.5f);
        StartCoroutine(coroutine);
    }

    void Update()
    {

        // Input counts only while the run has not ended and the pauser's getGameStatus returns
        // false.
        if (!gameEnded && !pauser.GetComponent<Pauser>().getGameStatus())
        {
            // Windows editor and player builds steer with the mouse; every other platform uses the
            // first touch.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                // Presses in the top fifth of the screen neither start nor steer the run.
                if (Input.GetMouseButton(0) && (Input.mousePosition.y / Screen.height < 0.8f))
                {
                    if (!gameStarted)
                    {
                        scoreSys.startedMoving();
                        variables.startTime();
                        variables.speedOfObstacles = savedSpeed;
                        gameStarted = true;
                        touchToStart.SetActive(false);
                    }
                    touchPos = transform.position;

                    // Maps the screen width to about -4.935 to 4.932 and clamps to ±4; a pointer
                    // at a quarter of the width gives -4.935 + 2.467 = -2.468.
                    touchPos.x = Mathf.Clamp(-4.935f + 9.867f * Input.mousePosition.x / Screen.width, -4f, 4f);
                    transform.position = touchPos;
                }
            }
            else
            {
                if (Input.touchCount > 0 && (Input.GetTouch(0).position.y / Screen.height < 0.8f))
                {
                       
                    if (!gameStarted)
                    {
                        scoreSys.startedMoving();
                        variables.startTime();
                        variables.speedOfObstacles = savedSpeed;
                        gameStarted = true;
                        touchToStart.SetActive(false);
                    }

                    // Same mapping as the mouse path, applied to the first touch.
                    touch = Input.GetTouch(0);
                    touchPos = transform.position;
                    touchPos.x = touch.position.x;
                    touchPos.x = Mathf.Clamp(-4.935f + 9.867f * touchPos.x / Screen.width, -4f, 4f);
                    transform.position = touchPos;
                        
                }
            }
        }

    }
}
