/*
 * Exposes inspector references for a level's finish section as public fields: its start marker, a
 * world-space level label, and the red and blue collectable objects.
 */
using UnityEngine;
using TMPro;

public class LevelFinish : MonoBehaviour
{
    public GameObject startOfFinish;
    public TextMeshPro levelLable;
    public GameObject[] collectablesRed;
    public GameObject[] collectablesBlue;

    private void OnDestroy()
    {
        
    }
}
