using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Draws a fading trail behind the player: index 0 follows the player, newer points sit at low
/// indices and the oldest at the end, and each point after the first has a matching spawn time.
/// </summary>
public class LineScript : MonoBehaviour
{
    public GameObject player, variables;

    public float lifetime; // The duration of each line segment
    public float minVertexDist; // The minimum distance between each line renderer vertex
    private Vector3 diff;

    private Queue<float> spawnTimes = new Queue<float>();
    private LineRenderer line;
    private List<Vector3> points;

    void Start()
    {
        // Initiate variables and set the initial world space line position
        line = GetComponent<LineRenderer>();
        line.useWorldSpace = true;
        points = new List<Vector3>() { transform.position };
        line.SetPositions(points.ToArray());
    }

    void AddPoint(Vector3 pos)
    {
        // Add the current position after the first point and push current time into spawnTimes
        points.Insert(1,pos);
        spawnTimes.Enqueue(Time.time);
    }

    void RemovePoint()
    {
        spawnTimes.Dequeue();
        points.RemoveAt(points.Count - 1);
    }

    void Update()
    {
        // Points expire oldest first, so the queue front and the last list entry always belong to
        // the same point.
        while (spawnTimes.Count > 0 && spawnTimes.Peek() + lifetime < Time.time)
        {
            RemovePoint();
        }

        // The world does not move forward; the ball stays put and obstacles scroll toward -z, so
        // trail points are shifted by the same amount to stay fixed to the scenery.
        diff.Set(0.0f,0.0f,-variables.GetComponent<Variables>().speedOfObstacles * Time.deltaTime);
        for (int i=1; i<points.Count; i++)
        {
             points[i] += diff;
        }       

        // A new vertex is added only once the player is far enough from the newest point, which
        // keeps the vertex count bounded by lifetime and speed.
        if (points.Count < 2 || Vector3.Distance(transform.position, points[1]) > minVertexDist)
        {
            AddPoint(transform.position);
        }

        // Always move the first point to the player's current position
        points[0] = transform.position;
        line.positionCount = points.Count;
        line.SetPositions(points.ToArray());
    }
}
