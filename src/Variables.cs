using UnityEngine;

/// <summary>
/// Shared course state: the speed at which obstacles scroll toward the ball, and the timing of the
/// current run.
/// </summary>
public class Variables : MonoBehaviour
{
    public float speedOfObstacles = 10f;
    private float runStart;
    private float runTime;

    public void startTime()
    {
        runStart = Time.time;
    }

    public void endTime()
    {
        runTime = Time.time - runStart;
    }
}
