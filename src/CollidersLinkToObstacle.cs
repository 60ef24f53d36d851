/*
 * Gives a collider's object an inspector-set link back to the Obstacle it belongs to.
 */
using UnityEngine;

public class CollidersLinkToObstacle : MonoBehaviour
{
    public Obstacle obstacle;
}
