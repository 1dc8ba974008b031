/*
 * Sets the Animator bool "HIT" from mouse input, so the button shows as pressed only while a press
 * is held and the pointer is over it.
 */
using UnityEngine;

public class ButtonAnimation : MonoBehaviour {
    
    Animator anim;

    private bool _mouseDown;

    // Use this for initialization
    void Start()
    {
        anim = this.GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update () {
		
	}

    void OnDisable()
    {
        // Clears the held flag, so that a release missed while the object was disabled does not
        // light the button on a later enter.
        _mouseDown = false;
    }
    void OnMouseDown()
    {
        _mouseDown = true;
        anim.SetBool("HIT", true);

    }

    void OnMouseEnter()
    {
        // Exit clears HIT but keeps _mouseDown, so coming back while the press is still held shows
        // the pressed state again.
        if(_mouseDown)
        {
            anim.SetBool("HIT", true);
        }
    }

    void OnMouseExit()
    {
        anim.SetBool("HIT", false);
    }

    void OnMouseUp()
    {
        _mouseDown = false;
        anim.SetBool("HIT", false);

    }
}
