/*
 * Block with Weight 40 that paints child Box01 by its tag.
 */
using UnityEngine;

public class Block2x2x1 : Block
{ 
    private void Start()
    {
        Weight = 40;
    }

    public override void ApplyMaterial()
    {
        transform.Find("Box01").renderer.material = GetMaterial();
    }
}
