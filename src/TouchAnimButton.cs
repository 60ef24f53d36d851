/*
 * Press animation for a clickable object. ButtonPressed is set when a press starts here and
 * cleared when the pointer leaves or is released. Moving back over the object during the same
 * press sets it again, because beganOnObject stays true until mouse up.
 */
using UnityEngine;

public class TouchAnimButton : MonoBehaviour
{
    private Animator animator;
    bool beganOnObject;
    void Start()
    {
        animator = GetComponent<Animator>();
    }
    public void OnMouseDown()
    {
        animator.SetBool("ButtonPressed", true);
        beganOnObject = true;
    }
    public void OnMouseExit()
    {
        animator.SetBool("ButtonPressed", false);
    }
    public void OnMouseEnter()
    {
        // Only a press that started on this object re-highlights it on entry. Entering while a
        // press started elsewhere does nothing.
        if (beganOnObject)
        {
            animator.SetBool("ButtonPressed", true);
        }
    }
    public void OnMouseUp()
    {
        animator.SetBool("ButtonPressed", false);
        beganOnObject = false;
    }
}
