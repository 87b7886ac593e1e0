/*
 * Block with Weight 40 that paints child Pyramid01 by its tag.
 */
using UnityEngine;


public class PyramidCutted3x3x2 : Block
{
    private void Start()
    {
        Weight = 40;
    }

    public override void ApplyMaterial()
    {
        transform.Find("Pyramid01").renderer.material = GetMaterial();
    }
}
