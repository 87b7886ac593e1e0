/*
 * Block with Weight 60 that paints child Pyramid01 by its tag.
 */
using UnityEngine;


public class Pyramid3x3x2 : Block
{
    private void Start()
    {
        Weight = 60;
    }

    public override void ApplyMaterial()
    {
        transform.FindChild("Pyramid01").renderer.material = GetMaterial();
    }
}
