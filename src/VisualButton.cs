/*
 * Base for clickable buttons: a subclass calls InternalUpdate every frame, and a click is raised
 * when the button is enabled and, over the subclass's IsHit area, the left mouse button is
 * released or a touch ends. Unity's mouse callbacks reach the subclass's hover and press hooks
 * only while the button is enabled, so a disabled button ignores hover and press.
 */
using System;
using UnityEngine;

public abstract class VisualButton : MonoBehaviour
{
    private bool _enabled = true;

    public virtual event EventHandler Clicked;

    public bool Enabled { get { return _enabled; } set { _enabled = value; } }

    protected virtual void InternalUpdate()
    {
        if (IsClicked())
        {
            OnClicked();
        }
    }

    private bool IsClicked()
    {
        if (!Enabled)
        {
            return false;
        }

        // A mouse release in this frame decides the result alone; touches are checked only when
        // there is none.
        if (Input.GetMouseButtonUp(0))
        {
            return IsHit(Input.mousePosition);
        }

        if (Input.touchCount > 0)
        {
            foreach (var touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Ended && IsHit(touch.position))
                {
                    return true;
                }
            }
        }

        return false;
    }

    protected void OnClicked()
    {
        var handler = Clicked;
        if (handler != null)
        {
            // Listeners get this button as the sender and null event args.
            handler(this, null);
        }
    }

    protected abstract bool IsHit(Vector3 position);

    protected abstract void DoMouseEnter();

    protected abstract void DoMouseExit();

    protected abstract void DoMouseDown();

    protected abstract void DoMouseUp();

    public static T GetButtonByName<T>(string name) where T : VisualButton
    {
        // A missing object and a missing component both throw the same ArgumentException.
        var btnObj = GameObject.Find(name);

        if (btnObj == null)
        {
            throw new ArgumentException(name + " object is missing!");
        }

        var btn = btnObj.GetComponent<T>();

        if (btn == null)
        {
            throw new ArgumentException(name + " object is missing!");
        }

        return btn;
    }

    private void OnMouseEnter()
    {
        if (!Enabled)
        {
            return;
        }

        DoMouseEnter();
    }

    private void OnMouseExit()
    {
        if (!Enabled)
        {
            return;
        }

        DoMouseExit();
    }

    private void OnMouseDown()
    {
        if (!Enabled)
        {
            return;
        }

        DoMouseDown();
    }

    private void OnMouseUpAsButton()
    {
        if (!Enabled)
        {
            return;
        }

        DoMouseUp();
    }
}
