/*
 * Scrolls an obstacle toward negative z at the shared obstacle speed each frame, and destroys it
 * once its start marker trails the movable object by more than 12.8 units, or 22.8 after a
 * continue.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour
{
    public GameObject variables, movable, scoring, startOfObstacle, rotatable;
    private Variables vars;
    private Vector3 offset;
    public GameObject[] collectables;
    public Animator[] animators;
    public GameObject realParent;
    float dist;

    void Start()
    {
        vars = variables.GetComponent<Variables>();
    }

    void Update()
    {
        offset.Set(0f, 0f, vars.speedOfObstacles * Time.deltaTime);
        transform.position -= offset;

        dist = InfoClass.getContinued() ? 22.8f : 12.8f;
        if (movable.transform.position.z - startOfObstacle.transform.position.z > dist)
        {
            Destroy(gameObject);
        }
    }
}
