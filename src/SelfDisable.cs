/*
 * Deactivates the GameObject it is attached to whenever Suicide is called.
 */
using UnityEngine;

public class SelfDisable : MonoBehaviour
{
    public void Suicide(){
        gameObject.SetActive(false);
    }
}
