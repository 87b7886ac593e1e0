/*
 * Block with Weight 120 that paints child Box01 by its tag.
 */
using UnityEngine;

public class Block6x2x1 : Block
{
    private void Start()
    {
        Weight = 120;
    }

    public override void ApplyMaterial()
    {
        transform.Find("Box01").renderer.material = GetMaterial();
    }
}
