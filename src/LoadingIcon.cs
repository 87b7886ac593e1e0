/*
 * Shows a spinning loading icon. The Animate setter shows the icon and starts a coroutine that
 * turns it 30 degrees every 0.2 seconds, or hides it and stops that coroutine. Repeated values are
 * ignored.
 */
using System.Collections;
using UnityEngine;

public class LoadingIcon : MonoBehaviour 
{
    private bool _animationState;

    void Awake()
    {
        // Hidden until Animate is first set to true.
        gameObject.SetActiveRecursively(false);
    }

    public bool Animate
    {
        set
        {
            // The guard stops a second true from starting another rotation coroutine.
            if (_animationState == value)
                return;

            _animationState = value;
            gameObject.SetActiveRecursively(value);
            if (value)
                StartCoroutine(AnimateLoadingIcon());
            else
                StopAllCoroutines();
        }
    }

    private IEnumerator AnimateLoadingIcon()
    {
        _animationState = true;
        while (_animationState)
        {
            transform.Rotate(0, 0, -30);
            yield return new WaitForSeconds(0.2f);
        }
    }
}
