/*
 * Block with Weight 240 that paints child Box01 by its tag.
 */
using UnityEngine;

public class Block6x2x2 : Block
{
    private void Start()
    {
        Weight = 240;
    }

    public override void ApplyMaterial()
    {
        transform.Find("Box01").renderer.material = GetMaterial();
    }
}
