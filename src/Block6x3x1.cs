/*
 * Block with Weight 180 that paints child Box01 by its tag.
 */
using UnityEngine;

public class Block6x3x1 : Block
{
    private void Start()
    {
        Weight = 180;
    }
    
    public override void ApplyMaterial()
    {
        transform.Find("Box01").renderer.material = GetMaterial();
    }
}
