/*
 * Collider button that tints its first child renderer white when IsChecked and red otherwise, each
 * frame after click polling.
 */
using UnityEngine;

public class ToggleButton : ColliderButton
{
    private Renderer _rend;
        
    void Awake()
    {
        _rend = GetComponentInChildren<Renderer>();
    }

    void Update()
    {
        InternalUpdate();
    }

    protected override void InternalUpdate()
    {
        base.InternalUpdate();

        _rend.material.color = IsChecked ? Color.white : Color.red;
    }

    public bool IsChecked { get; set; }
}
