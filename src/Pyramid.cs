/*
 * Block with Weight 15 that paints child Pyramid01 by its tag.
 */
using UnityEngine;

public class Pyramid : Block
{
    private void Start()
    {
        Weight = 15;
    }

    public override void ApplyMaterial()
    {
        transform.FindChild("Pyramid01").renderer.material = GetMaterial();
    }
}
