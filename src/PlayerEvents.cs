/*
 * Handles the player ball's hits and the end and continue of a run. An EndGame-tagged hit stores
 * the speed and the collider, stops the run, and either shatters the ball into 12 fragments with
 * the end menus 2 seconds later or freezes time and shows them at once, as the Destruct preference
 * says. Diamond pickups update stored counts, achievements and a leaderboard. rewardContinue
 * undoes the crash using the saved speed, collider and fragment poses, and hands the speed back to
 * PlayerKinematics.
 */
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms.GameCenter;

public class PlayerEvents : MonoBehaviour
{

    public GameObject shadow, mainPauseMenu, endGameMenu, continueGameMenu, pauser;
    public Variables variables;
    public GameObject line;

    public ScoreSystem scoreSys;
    public Animator levelBar, score, mainCamera;
    /// <summary>
    /// The four arrays are indexed alike, one slot per fragment; meshes must hold at least 12
    /// entries or Start throws.
    /// </summary>
    MeshCollider[] meshColliders = new MeshCollider[12];
    Rigidbody[] rigidbodies = new Rigidbody[12];
    public GameObject[] meshes;
    bool gameEnded;
    bool shattered;
    float savedSpeed;
    Vector3[] positions = new Vector3[12];
    Quaternion[] rotations = new Quaternion[12];
    public GameObject wholeSphere, partedSphere;
    IEnumerator coroutine, slowRigids;
    Collider savedOther;
    bool continuedGame;

    public GoogleMobileAdsScript ads;
    int allDiamonds;
    public GameObject touchToStart;
    public PlayerKinematics playerKinematics;

    public bool getGameStatus()
    {
        return gameEnded;
    }

    void Start()
    {
        // The stored total is read once here; every pickup then increments this field and writes
        // it back.
        allDiamonds = PlayerPrefs.GetInt("allDiamonds");
        savedSpeed = 0f;
        continuedGame = false;
        for (int i = 0; i < 12; i++)
        {
            meshColliders[i] = meshes[i].GetComponent<MeshCollider>();
            rigidbodies[i] = meshes[i].GetComponent<Rigidbody>();
            // The poses at rest, for a continue after a crash without shattering.
            positions[i] = meshes[i].transform.localPosition;
            rotations[i] = meshes[i].transform.rotation;
        }
        // Restores the usual physics step, since an EndGame hit lowers it to 0.01.
        Time.fixedDeltaTime = 0.02f;

        gameEnded = false;
    }

    void Shatter()
    {
        wholeSphere.SetActive(false);
        partedSphere.SetActive(true);
        
        if(continuedGame)
        {
            mainCamera.SetTrigger("MoveContinued");    
        }
        else
        {
            mainCamera.SetTrigger("MoveFirst");
        }

        // Freezes the whole ball's own body while the fragments fly; rewardContinue makes it
        // dynamic again.
        GetComponent<Rigidbody>().isKinematic = true;

        if (PlayerPrefs.GetInt("Vibro") == 1)
        {
            Handheld.Vibrate();
        }

        // Uses the speed saved before it was zeroed, so with a speed of 10 each fragment gains 30
        // units per second along +z, later cut to 9 by WaitAndSlow.
        Vector3 vec = new Vector3(0f, 0f, savedSpeed);

        variables.speedOfObstacles = 0f;

        for (int i = 0; i < 12; i++)
        {
            // The poses are taken before the push, so a continue puts the fragments back where
            // they were at impact.
            positions[i] = rigidbodies[i].gameObject.transform.localPosition;
            rotations[i] = rigidbodies[i].gameObject.transform.rotation;
            rigidbodies[i].velocity += 3f * vec;

        }
        slowRigids = WaitAndSlow();
        StartCoroutine(slowRigids);
        shattered = true;
    }

    IEnumerator WaitAndSlow()
    {
        yield return new WaitForSeconds(0.016f);
        for (int i = 0; i < 12; i++)
        {
            rigidbodies[i].velocity *= 0.3f;
        }
        // Re-enables the collider that TriggerEntered disabled; hits stay ignored because
        // shattered is still true.
        savedOther.enabled = true;        
    }

    public void showEndGame()
    {
        shadow.SetActive(true);
        pauser.SetActive(false);
        line.SetActive(false);
        continueGameMenu.SetActive(false);
        endGameMenu.SetActive(true);
        levelBar.SetTrigger("Disabled");
        score.SetTrigger("EndGame");
    }

    void EndGame()
    {
        shadow.SetActive(true);
        mainPauseMenu.SetActive(false);
        // A continue is offered only with a loaded ad, a score above 100 (so exactly 100 goes
        // straight to the end menu) and no continue used yet.
        if (InfoClass.continueAdIsLoaded() && scoreSys.getScore() > 100 && !continuedGame)
        {
            continueGameMenu.SetActive(true);
            endGameMenu.SetActive(false);
        }
        else
        {
            showEndGame();
        }
    }

    IEnumerator WaitAndEnd(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        EndGame();
    }

    void TriggerEntered (Collider other)
    {
        if (other.gameObject.CompareTag("EndGame"))
        {
            // Saved before the speed is zeroed; Shatter and rewardContinue both need the value of
            // the run as it was.
            savedSpeed = variables.speedOfObstacles;
            pauser.SetActive(false);
            gameEnded = true;
            savedOther = other;
            // Disabling the collider blocks more hits in the same frame; shattered also stops
            // handling while the ball is shattered.
            other.enabled = false;
            variables.endTime();
            variables.speedOfObstacles = 0f;
            scoreSys.endedMoving();
            GetComponentInParent<PlayerKinematics>().endGame();
            line.SetActive(false);

            // A shorter physics step gives smoother fragment motion; a continue or a new run sets
            // the usual 0.02 back.
            Time.fixedDeltaTime = 0.01f;
            if (PlayerPrefs.GetInt("Destruct") == 1)
            {
                // Time scale stays 1 here, so the 2-second wait lets the fragments fly before the
                // menus; the other path freezes time and ends at once.
                coroutine = WaitAndEnd(2f);
                StartCoroutine(coroutine);
                Shatter();
            }
            else
            {
                Time.timeScale = 0f;
                EndGame();
            }
        }

        // Red and blue pickups both add to the shared total and to their own colour count.
        if (other.gameObject.CompareTag("CollectableRed"))
        {
            allDiamonds++;
            PlayerPrefs.SetInt("allDiamonds", allDiamonds);
            other.gameObject.SetActive(false);
            PlayerPrefs.SetInt("redDiamonds", PlayerPrefs.GetInt("redDiamonds") + 1);
            checkDiamondAchievement();
        }

        if (other.gameObject.CompareTag("CollectableBlue"))
        {
            allDiamonds++;
            // The running total of every diamond ever collected is stored on each pickup, so it
            // carries over to the next scene load.
            PlayerPrefs.SetInt("allDiamonds", allDiamonds);
            other.gameObject.SetActive(false);
            PlayerPrefs.SetInt("blueDiamonds", PlayerPrefs.GetInt("blueDiamonds") + 1);
            checkDiamondAchievement();
        }
        
        if (other.gameObject.CompareTag("Finish"))
        {
            scoreSys.refreshPos();
        }
    }

    void checkDiamondAchievement()
    {
        // The chain sends only the highest tier reached on each call; a total of 1200 sends the
        // UPPER_LAYER achievement alone.
        if(allDiamonds >= 5000)
        {
            InfoClass.setAchievement("ACHIEVEMENT_ID_ADVANCED_DIAMOND_COLLECTOR");
        }
        else if (allDiamonds >= 1000)
        {
            InfoClass.setAchievement("ACHIEVEMENT_ID_UPPER_LAYER");
        }
        
        else if(allDiamonds >= 100)
        {
            InfoClass.setAchievement("ACHIEVEMENT_ID_DIAMOND_COLLECTOR");
        }
        else if (allDiamonds >= 1)
        {
            InfoClass.setAchievement("ACHIEVEMENT_ID_FIRST_DIAMOND");
        }

        // The leaderboard gets the full total on every pickup.
        InfoClass.setRecord(allDiamonds, "LEADERBOARD_ID_ALL_DIAMONDS_COLLECTED");

    }

    private void OnCollisionEnter(Collision other)
    {
        // Collisions and triggers both go through TriggerEntered, and both are ignored while the
        // ball is shattered.
        if (!shattered)
        {
            TriggerEntered(other.collider);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!shattered)
        {
            TriggerEntered(other);
        }
    }

    public void ContinueGame()
    {
        InfoClass.showContinueAd();
    }

    void HandleUserEarnedReward(object sender, Reward args)
    {
        rewardContinue();
    }

    /// <summary>
    /// Needs savedOther from an EndGame hit. Hides the obstacle it belongs to, so the player does
    /// not hit it again, puts the ball back on the track and lets the player restart by touch. It
    /// also marks the game continued, which gives Moving and Obstacle their longer removal
    /// distances.
    /// </summary>
    public void rewardContinue()
    {
        InfoClass.setAchievement("ACHIEVEMENT_ID_REVIVER");

        shadow.SetActive(false);
        pauser.SetActive(true);
        continueGameMenu.SetActive(false);
        line.SetActive(true);
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
        gameEnded = false;
        continuedGame = true;
        shattered = false;
        mainCamera.SetTrigger("Normal");

        for (int i = 0; i < 12; i++)
        {
            rigidbodies[i].gameObject.transform.localPosition = positions[i];
            rigidbodies[i].gameObject.transform.rotation = rotations[i];
        }

        GetComponent<Rigidbody>().isKinematic = false;
        savedOther.GetComponent<CollidersLinkToObstacle>().obstacle.realParent.SetActive(false);
        touchToStart.SetActive(true);
        // The ball goes back to a fixed local position and its kinematics parent back to the world
        // origin.
        transform.localPosition = new Vector3(0f, 0.375f, -10f);
        playerKinematics.gameObject.transform.position = Vector3.zero;
        playerKinematics.ContinueGame(savedSpeed);
        scoreSys.decPosition();
        InfoClass.setContinued(true);
        partedSphere.SetActive(false);
        wholeSphere.SetActive(true);
    }
}
