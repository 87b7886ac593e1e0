/*
 * Block with Weight 360 that paints child Box01 by its tag.
 */
using UnityEngine;

public class Block6x6x1 : Block
{
    private void Start()
    {
        Weight = 360;
    }

    public override void ApplyMaterial()
    {
        transform.Find("Box01").renderer.material = GetMaterial();
    }
}
