/*
 * Block with Weight 80 that paints child Box01 by its tag.
 */
using UnityEngine;

public class Block2x2x2 : Block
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
