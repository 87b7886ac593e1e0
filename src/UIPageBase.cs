/*
 * A base for pages that appear by enabling the component, which makes Unity call their OnGUI, and
 * close by disabling it. Closing raises Closed once and then drops every subscriber, so each
 * showing needs new subscriptions.
 */
using System;
using UnityEngine;

public class UIPageBase : MonoBehaviour
{
    protected UIPage Parent;

    public event Action<UIPageBase, object> Closed;

    public virtual void Init(UIPage parent)
    {
        if (parent == null)
            throw new System.ArgumentNullException("parent");

        // Once set, Parent keeps its first value, even though GetUIPage calls Init on every
        // lookup.
        if (Parent == null)
        {
            Parent = parent;
        }
    }

    public void Show()
    {
        enabled = true;
    }

    public virtual void Close()
    {
        Close(null);
    }

    public virtual void Close(object e)
    {
        enabled = false;

        OnClosed(e);
        Closed = null;
    }

    protected void PlayClickSound()
    {
        Audio.Click(true);
    }

    protected virtual void OnClosed(object e)
    {
        var handler = Closed;
        if (handler != null)
        {
            Closed(this, e);
        }
    }
}
