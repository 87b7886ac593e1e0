/*
 * Block with Weight 30 that paints child Box01 by its tag.
 */
using UnityEngine;


public class Roof3x2x1 : Block
{
    private void Start()
    {
        Weight = 30;
    }

    public override void ApplyMaterial()
    {
        transform.Find("Box01").renderer.material = GetMaterial();
    }
}
