/*
 * Scrolls this object toward negative z at the shared obstacle speed each frame, and destroys it
 * once it trails the movable object by more than 15 units, or 25 after a continue.
 */
using UnityEngine;

public class Moving : MonoBehaviour
{
    public GameObject variables, movable;
    private Variables vars;
    Vector3 offset;
    float dist;

    void Start()
    {
        vars = variables.GetComponent<Variables>();
    }

    void Update()
    {
        dist = InfoClass.getContinued() ? 25f : 15f;
        
        offset.Set(0f, 0f, vars.speedOfObstacles * Time.deltaTime);
        transform.position -= offset;
        if (movable.transform.position.z - transform.position.z > dist)
        {
            Destroy(gameObject);
        }
    }
}
