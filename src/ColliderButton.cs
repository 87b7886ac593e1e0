/*
 * Turns an object with a collider into a button that brightens on hover and shrinks slightly while
 * pressed. The hit test casts a ray from the main camera through the pointer position and can be
 * limited to a band of screen heights. The renderer, original material and scale are captured
 * lazily on the first pointer callback, so each of the four pointer handlers calls InitStates
 * before it touches them.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ColliderButton : VisualButton
{
    private Material _mouseOverMaterial;
    private Vector3 _mouseDownScale;
    private Material _normalMaterial;
    private Vector3 _normalScale;
    private Renderer _renderer;

    /// <summary>
    /// Screen-space Y band for clicks; it is applied only when both bounds are above zero, and a
    /// pointer exactly on either bound is rejected.
    /// </summary>
    public float MinYClick { get; set; }
    public float MaxYClick { get; set; }

    private void Update()
    {
        InternalUpdate();
    }

    protected override bool IsHit(Vector3 position)
    {
        if (MaxYClick > 0 && MinYClick > 0)
        {
            if (position.y <= MinYClick || position.y >= MaxYClick)
            {
                return false;
            }
        }

        var ray = Camera.main.ScreenPointToRay(position);
        var hits = Physics.RaycastAll(ray, Camera.mainCamera.farClipPlane);
        // RaycastAll gives no ordering guarantee, so the hits are sorted nearest first.
        System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));

        // The first hit carrying a VisualButton decides: a button in front blocks this one.
        foreach (var hit in hits)
        {
            if (hit.collider.GetComponent<VisualButton>())
            {
                if (hit.collider == collider)
                {
                    return true;
                }
                return false;
            }
        }

        return false;
    }

    protected override void DoMouseEnter()
    {
        InitStates();
        _renderer.material = _mouseOverMaterial;
    }

    protected override void DoMouseExit()
    {
        InitStates();
        _renderer.material = _normalMaterial;
        transform.localScale = _normalScale;
    }

    protected override void DoMouseDown()
    {
        InitStates();
        transform.localScale = _mouseDownScale;
    }

    protected override void DoMouseUp()
    {
        InitStates();
        transform.localScale = _normalScale;
    }

    /// <summary>
    /// Runs its body once, since a non-null renderer marks the cached state as filled; the normal
    /// scale is therefore the scale at the first pointer event.
    /// </summary>
    private void InitStates()
    {
        if (_renderer != null)
        {
            return;
        }

        _renderer = gameObject.GetComponentInChildren<Renderer>();
        _normalMaterial = _renderer.material;

        _mouseOverMaterial = new Material(_normalMaterial);
        if (_normalMaterial.HasProperty("_Color"))
        {
            // Halfway toward white, alpha included, e.g. color (0.2, 0.4, 0.6) becomes (0.6, 0.7,
            // 0.8).
            _mouseOverMaterial.color = Color.Lerp(_normalMaterial.color, Color.white, 0.5f);
        }
        else if (_normalMaterial.HasProperty("_Shininess"))
        {
            // Materials with no color but a shininess property get half their shininess instead.
            _mouseOverMaterial.SetFloat("_Shininess",
                                        Mathf.Lerp(_mouseOverMaterial.GetFloat("_Shininess"), 0.0f, 0.5f));
        }

        _normalScale = transform.localScale;
        // Pressed scale is 95% of normal, e.g. 2 becomes 1.9.
        _mouseDownScale = _normalScale * 0.95f;
    }

    void OnDisable()
    {
        // Stops any iTween animation left running on this object when it is disabled.
        iTween.Stop(gameObject);
    }
}
