/*
 * Block with Weight 160 that paints child Box01 by its tag.
 */
using UnityEngine;

public class Block4x4x1 : Block
{
    private void Start()
    {
        Weight = 160;
    }

    public override void ApplyMaterial()
    {
        transform.Find("Box01").renderer.material = GetMaterial();
    }
}
