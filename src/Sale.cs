using UnityEngine;

// ReSharper disable RedundantBaseQualifier

[RequireComponent(typeof(Renderer), typeof(TextMesh))]
public class Sale : MonoBehaviour
{
    // ReSharper disable UnusedMember.Local

    private void Awake()
    {
        // Copies the material so only this renderer turns red.
        base.renderer.material = new Material(base.renderer.material) {color = Color.red};
    }

    // ReSharper restore UnusedMember.Local
}
