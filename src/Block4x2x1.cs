/*
 * Block with Weight 80 that paints child Box01 by its tag.
 */
using UnityEngine;

public class Block4x2x1 : Block
{
    private void Start()
    {
        Weight = 80;
    }

    public override void ApplyMaterial()
    {
        transform.Find("Box01").renderer.material = GetMaterial();
    }
}
