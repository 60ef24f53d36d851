/*
 * Builds a level-based track of obstacle groups ahead of the spawner along z. initializeLevel
 * seeds Unity's global random generator with the level number and draws how many groups the level
 * has. Each spawnObstacle call then picks one of eight layouts, instantiates its pieces, wires
 * them through setObstacle and counts one group down. When the count runs out, it places a finish
 * line, raises the level and reseeds for the next one. Start fills the track until the spawner
 * reaches z 260, and Update adds a group whenever the last start marker falls more than 10 units
 * below the spawner.
 */
using UnityEngine;
using TMPro;

public class Spawning : MonoBehaviour
{
    public GameObject diamondObstacle;
    public GameObject finishLine;
    public GameObject[] obstacles;
    public GameObject movable;
    public GameObject scoring;
    public GameObject variables;
    /// <summary>
    /// Most recent object created in a call; in multi-piece layouts this is the last piece or
    /// diamond.
    /// </summary>
    private GameObject lastObstacle;
    private GameObject finishObject;
    private int level;
    private int obstacleCount;
    private float startSpeed;
    private int randNumber;
    private Vector3 tempPos;
    private Vector3 offset;
    private int i;
    private int nextObstacle;
    private int temp;
    /// <summary>
    /// Threshold for Random.value: a collectable or diamond appears when the draw exceeds 0.9,
    /// about one time in ten.
    /// </summary>
    private float rateOfDiamond = 0.9f;
    private int obstacleToSpawn;
    /// <summary>
    /// Obstacle component of the last piece created. Start and Update measure spacing from its
    /// startOfObstacle, and after a finish line that marker is moved so the next group is spaced
    /// from the finish.
    /// </summary>
    private Obstacle lastObstacleScript;
    /// <summary>
    /// Empty GameObject that groups the pieces of a multi-piece layout; each piece's Obstacle gets
    /// it as realParent, while single-piece layouts use the piece itself.
    /// </summary>
    private GameObject realParent;
    /// <summary>
    /// Seeding with the level number makes the draws that follow start from the same state each
    /// time that level is built. Integer Random.Range excludes its upper bound, so levels below 31
    /// get 4 to 6 groups, below 120 get 6 to 8, below 180 get 8 to 10, and later levels get 10 to
    /// 15.
    /// </summary>
    private void initializeLevel(int lvl)
    {
        Random.InitState(lvl);
        if (lvl < 31)
        {
            obstacleCount = Random.Range(4, 7);
        }
        else if (lvl < 120)
        {
            obstacleCount = Random.Range(6, 9);
        }
        else if (lvl < 180)
        {
            obstacleCount = Random.Range(8, 11);
        }
        else
        {
            obstacleCount = Random.Range(10, 16);
        }
    }

    private void spawnObstacle()
    {
        // Each call with groups left spawns exactly one layout; otherwise the else branch ends the
        // level.
        if (obstacleCount > 0)
        {
            // Base animator speed rises with level, from 0.5 below 15 to 1.1 from 201 on, and then
            // a jitter of up to 0.1 either way is added. For example, level 40 starts at 0.75 and
            // ends between 0.65 and 0.85.
            if (level < 15)
            {
                startSpeed = 0.5f;
            }
            else if (level < 31)
            {
                startSpeed = 0.6f;
            }
            else if (level < 61)
            {
                startSpeed = 0.75f;
            }
            else if (level < 91)
            {
                startSpeed = 0.9f;
            }
            else if (level < 201)
            {
                startSpeed = 1f;
            }
            else
            {
                startSpeed = 1.1f;
            }
                startSpeed += Random.Range(-0.1f, 0.1f);
            // Picks one of the eight layouts, 0 to 7; the upper bound 8 is excluded.
            randNumber = Random.Range(0, 8);
            // Rotation is reset on each call. Layouts that flip a piece set it, and setObstacle
            // applies it to the piece's rotatable.
            tempPos.Set(0f, 0f, 0f);
            switch (randNumber) {
                case 0:
                    lastObstacle = Instantiate(obstacles[0], transform.position, Quaternion.identity);
                    lastObstacleScript = lastObstacle.GetComponent<Obstacle>();
                    lastObstacleScript.realParent = lastObstacle;
                    if (Random.value > 0.5f)
                    {
                        tempPos.Set(0f, 180f, 0f);
                    }
                    // This prefab's Obstacle must have at least four animators; all of them run at
                    // startSpeed.
                    for (int j = 0; j < 4; j++)
                    {
                        lastObstacleScript.animators[j].speed = startSpeed;
                    }
                    break;
                case 1:
                    lastObstacle = Instantiate(obstacles[1], transform.position, Quaternion.identity);
                    lastObstacleScript = lastObstacle.GetComponent<Obstacle>();
                    lastObstacleScript.realParent = lastObstacle;
                    // The flip is applied to the collectables here, and through tempPos to the
                    // rotatable by the setObstacle call after the switch.
                    if (Random.value > 0.5f)
                    {
                        tempPos.Set(180f, 0f, 0f);
                        foreach (GameObject obj in lastObstacleScript.collectables)
                        {
                            obj.transform.eulerAngles = tempPos;
                        }
                    }
                    lastObstacleScript.animators[0].speed = startSpeed;
                    break;
                case 2:
                    realParent = new GameObject();

                    // Pieces in the chain: exactly 1 below level 31, 1 to 3 below 120, 3 to 4
                    // below 180, and 4 to 5 after that, plus a closing piece after the loop.
                    if (level < 31)
                    {
                        obstacleToSpawn = Random.Range(1, 2);
                    }
                    else if (level < 120)
                    {
                        obstacleToSpawn = Random.Range(1, 4);
                    }
                    else if (level < 180)
                    {
                        obstacleToSpawn = Random.Range(3, 5);
                    }
                    else
                    {
                        obstacleToSpawn = Random.Range(4, 6);
                    }
                    for (i = 0; i < obstacleToSpawn; i++)
                    {
                        // Pieces sit 5 units apart and alternate their y rotation by index: 0,
                        // 180, 360, which is the same as 0.
                        offset.Set(0f, 0f, (i * 5));
                        lastObstacle = Instantiate(obstacles[2], transform.position + offset, Quaternion.identity, realParent.transform);
                        lastObstacleScript = lastObstacle.GetComponent<Obstacle>();
                        lastObstacleScript.realParent = realParent;
                        tempPos.Set(0f, i * 180, 0f);
                        setObstacle();
                        // About one piece in ten also gets a diamond halfway to the next piece, at
                        // an integer x from -3 to 2. The diamond carries its own Moving component,
                        // wired to the same movable and variables.
                        if (Random.value > rateOfDiamond)
                        {
                            offset.Set(Random.Range(-3, 3), 0f, i * 5 + 2.5f);
                            lastObstacle = Instantiate(diamondObstacle, transform.position + offset, Quaternion.identity);
                            lastObstacle.AddComponent<Moving>();
                            lastObstacle.GetComponent<Moving>().variables = variables;
                            lastObstacle.GetComponent<Moving>().movable = movable;
                        }
                        lastObstacleScript.animators[0].speed = startSpeed;
                    }

                    // After the loop i equals obstacleToSpawn, so the closing piece lands 5 units
                    // past the last one. Its rotation continues the alternation by parity and is
                    // applied by setObstacle after the switch. Example: 3 pieces at z 0, 5 and 10
                    // with y 0, 180 and 360 close with a piece at z 15 with y 180.
                    offset.Set(0f, 0f, (i * 5));
                    lastObstacle = Instantiate(obstacles[2], transform.position + offset, Quaternion.identity, realParent.transform);
                    lastObstacleScript = lastObstacle.GetComponent<Obstacle>();
                    lastObstacleScript.realParent = realParent;
                    lastObstacleScript.animators[0].speed = startSpeed;

                    tempPos.Set(0f, i % 2 == 0 ? 0f : 180f, 0f);
                    break;
                case 3:
                    realParent = new GameObject();
                    // Chain length is 2 below level 31, 3 to 4 below 120, 4 to 5 below 180, and 5
                    // to 8 after that; pieces are 4 units apart.
                    if (level < 31)
                    {
                        obstacleToSpawn = Random.Range(2, 3);
                    }
                    else if (level < 120)
                    {
                        obstacleToSpawn = Random.Range(3, 5);
                    }
                    else if (level < 180)
                    {
                        obstacleToSpawn = Random.Range(4, 6);
                    }
                    else
                    {
                        obstacleToSpawn = Random.Range(5, 9);
                    }
                    // Prefab index 3 to 5; the update at the end of the loop keeps neighbouring
                    // pieces from using the same prefab.
                    nextObstacle = Random.Range(3, 6);
                    for (i = 0; i < obstacleToSpawn; i++)
                    {
                        offset.Set(0f, 0f, i * 4);
                        lastObstacle = Instantiate(obstacles[nextObstacle], transform.position + offset, Quaternion.identity, realParent.transform);
                        lastObstacleScript = lastObstacle.GetComponent<Obstacle>();
                        lastObstacleScript.realParent = realParent;
                        if (Random.value > 0.5f)
                        {
                            tempPos.Set(0f, 180f, 0f);
                        }
                        lastObstacleScript.rotatable.transform.eulerAngles = tempPos;
                        setObstacle();
                        if (Random.value > rateOfDiamond)
                        {
                            lastObstacleScript.collectables[0].SetActive(true);
                        }
                        temp = Random.Range(3, 6);
                        // A repeated draw is shifted: a repeated 5 becomes 4, and any other repeat
                        // goes up by one, so 3 becomes 4 and 4 becomes 5.
                        nextObstacle = nextObstacle == temp ? nextObstacle == 5 ? temp - 1 : temp + 1 : temp;
                    }
                    break;
                case 4:
                    // Single piece from prefabs 6 to 9, turned 180 degrees about y half the time.
                    lastObstacle = Instantiate(obstacles[Random.Range(6, 10)], transform.position, Quaternion.identity);
                    lastObstacleScript = lastObstacle.GetComponent<Obstacle>();
                    lastObstacleScript.realParent = lastObstacle;
                    if (Random.value > 0.5f)
                    {
                        tempPos.Set(0f, 180f, 0f);
                    }
                    break;
                case 5:
                    // Rows of three obstacles[10] pieces sit at x -3, 0 and 3, with rows 6 units
                    // apart. The piece in column nextObstacle has its rotatable disabled, leaving
                    // one open column per row, and only that piece may show a collectable.
                    realParent = new GameObject();
                    if (level < 31)
                    {
                        obstacleToSpawn = Random.Range(2, 3);
                    }
                    else if (level < 120)
                    {
                        obstacleToSpawn = Random.Range(3, 5);
                    }
                    else if (level < 180)
                    {
                        obstacleToSpawn = Random.Range(4, 6);
                    }
                    else
                    {
                        obstacleToSpawn = Random.Range(5, 9);
                    }
                    nextObstacle = Random.Range(0, 3);
                    for (i = 0; i < obstacleToSpawn; i++)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            offset.Set(-3 + j * 3, 0f, i * 6);
                            lastObstacle = Instantiate(obstacles[10], transform.position + offset, Quaternion.identity, realParent.transform);
                            lastObstacleScript = lastObstacle.GetComponent<Obstacle>();
                            lastObstacleScript.realParent = realParent;
                            setObstacle();
                            if (j == nextObstacle)
                            {
                                lastObstacleScript.rotatable.SetActive(false);
                                if (Random.value > rateOfDiamond)
                                {
                                    lastObstacleScript.collectables[0].SetActive(true);
                                }
                            }
                        }
                        temp = Random.Range(0, 3);
                        // Same no-repeat rule over columns 0 to 2: a repeated 2 moves to 1, and
                        // any other repeat goes up by one, so the open column changes on every
                        // row.
                        nextObstacle = nextObstacle == temp ? nextObstacle == 2 ? temp - 1 : temp + 1 : temp;
                    }
                    break;
                case 6:
                    realParent = new GameObject();
                    if (level < 31)
                    {
                        obstacleToSpawn = Random.Range(1, 2);
                    }
                    else if (level < 120)
                    {
                        obstacleToSpawn = Random.Range(2, 3);
                    }
                    else if (level < 180)
                    {
                        obstacleToSpawn = Random.Range(3, 4);
                    }
                    else
                    {
                        obstacleToSpawn = Random.Range(3, 5);
                    }
                    // Prefabs 11 to 13 sit 10 units apart, with the same no-repeat rule, under
                    // which a repeated 13 becomes 12. Each collectable on a piece shows with about
                    // a one-in-ten chance.
                    nextObstacle = Random.Range(11, 14);
                    for (i = 0; i < obstacleToSpawn; i++)
                    {
                        if (Random.value > 0.5f)
                        {
                            tempPos.Set(0f, 180f, 0f);
                        }
                        offset.Set(0f, 0f, i * 10);
                        lastObstacle = Instantiate(obstacles[nextObstacle], transform.position + offset, Quaternion.identity, realParent.transform);
                        lastObstacleScript = lastObstacle.GetComponent<Obstacle>();
                        lastObstacleScript.realParent = realParent;
                        setObstacle();
                        foreach (GameObject obj in lastObstacleScript.collectables)
                        {
                            if (Random.value > rateOfDiamond)
                            {
                                obj.SetActive(true);
                            }
                        }
                        temp = Random.Range(11, 14);

                        nextObstacle = nextObstacle == temp ? nextObstacle == 13 ? temp - 1 : temp + 1 : temp;
                    }
                    break;
                case 7:
                    realParent = new GameObject();
                    // Levels 120 and above share one range here: 4 to 6 pieces.
                    if (level < 31)
                    {
                        obstacleToSpawn = Random.Range(2, 4);
                    }
                    else if (level < 120)
                    {
                        obstacleToSpawn = Random.Range(3, 6);
                    }
                    else
                    {
                        obstacleToSpawn = Random.Range(4, 7);
                    }
                    for (i = 0; i < obstacleToSpawn; i++)
                    {
                        // Pieces 5 units apart alternate their x rotation by 180 degrees. Each
                        // piece shows its first collectable half the time, and two animators per
                        // piece run at startSpeed.
                        tempPos.Set(i * 180f, 0f, 0f);
                        offset.Set(0f, 0f, i * 5);
                        lastObstacle = Instantiate(obstacles[14], transform.position + offset, Quaternion.identity, realParent.transform);
                        lastObstacleScript = lastObstacle.GetComponent<Obstacle>();
                        lastObstacleScript.realParent = realParent;
                        setObstacle();
                        if (Random.value > 0.5f)
                        {
                            lastObstacleScript.collectables[0].SetActive(true);
                        }
                        for (int j = 0; j < 2; j++)
                        {
                            lastObstacleScript.animators[j].speed = startSpeed;
                        }
                    }
                    break;
            }
            // Applies tempPos and the shared references to the last piece created; for
            // single-piece layouts this is the only wiring call.
            setObstacle();
            // Layout 5 has already chosen its collectables per open column, so this pass is
            // skipped for it. For other group layouts, the pass touches only the last piece.
            if (randNumber != 5)
            {
                foreach (GameObject obj in lastObstacleScript.collectables)
                {
                    if (Random.value > rateOfDiamond)
                    {
                        obj.SetActive(true);
                    }
                }
            }
            obstacleCount--;
        }
        else
        {
            // With no groups left the level ends: the counter moves to the next level and a finish
            // line is placed at the spawner.
            level++;
            finishObject = Instantiate(finishLine, transform.position, Quaternion.identity);
            finishObject.GetComponent<Moving>().movable = movable;
            finishObject.GetComponent<Moving>().variables = variables;
            // The global state is saved and then reseeded from elapsed real time, so the
            // red-to-blue swap of the six finish collectables differs between runs. The state is
            // restored afterward so the level-seeded sequence carries on unchanged. Each slot
            // turns blue with a chance of about one in four.
            Random.State tempState = Random.state;
            Random.InitState((int)Time.realtimeSinceStartup);
            for (int j = 0; j < 6; j++)
            {
                if (Random.value > 0.75f)
                {
                    finishObject.GetComponent<LevelFinish>().collectablesRed[j].SetActive(false);
                    finishObject.GetComponent<LevelFinish>().collectablesBlue[j].SetActive(true);
                }
            }
            Random.state = tempState;
            finishObject.GetComponent<LevelFinish>().levelLable.SetText("Level " + level);
            // Pushes the finish 3 units forward in z.
            finishObject.transform.position += new Vector3(0f, 0f, 3f);
            // No Obstacle is made for the finish, so the previous obstacle's start marker is moved
            // to 11.8 units past the finish start. Start and Update then space the next group from
            // there.
            lastObstacleScript.startOfObstacle.transform.position = finishObject.GetComponent<LevelFinish>().startOfFinish.transform.position + new Vector3(0f, 0f, 11.8f);
            // Reseeds with the new level and draws its group count; every count is at least 4, so
            // the next call spawns a layout.
            initializeLevel(level);
        }
    }
    /// <summary>
    /// Hands the shared movable, scoring and variables objects to the last Obstacle and applies
    /// tempPos as its rotatable's euler angles. tempPos must already hold the piece's rotation when
    /// this is called.
    /// </summary>
    private void setObstacle()
    {
        lastObstacleScript.movable = movable;
        lastObstacleScript.scoring = scoring;
        lastObstacleScript.variables = variables;
        lastObstacleScript.rotatable.transform.eulerAngles = tempPos;
    }
    /// <summary>
    /// initializeLevel always leaves at least 4 groups, so the first spawnObstacle creates an
    /// Obstacle and lastObstacleScript is set before the loop reads it.
    /// </summary>
    void Start()
    {
        level = InfoClass.getMaxLevel();
        initializeLevel(level);
        spawnObstacle();
        Vector3 temp = transform.position;
        // Each pass moves the spawner 10 units past the last start marker and spawns again, until
        // the spawner reaches z 260.
        while (transform.position.z < 260f)
        {
            temp = transform.position;
            temp.z = lastObstacleScript.startOfObstacle.transform.position.z + 10f;
            transform.position = temp;
            spawnObstacle();
        }
    }
    void Update()
    {
        // Update never moves the spawner, so this fires only once the last start marker has moved
        // more than 10 units below the spawner's z.
        if (transform.position.z - lastObstacleScript.startOfObstacle.transform.position.z > 10f)//10 is a distance between each obstacle
        {
            spawnObstacle();
        }
    }
}
