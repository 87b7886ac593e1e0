/*
 * Block with Weight 90 that paints child Box01 by its tag.
 */
using UnityEngine;

public class Block3x3x1 : Block
{
    private void Start()
    {
        Weight = 90;
    }
    
    public override void ApplyMaterial()
    {
        transform.Find("Box01").renderer.material = GetMaterial();
    }
}
