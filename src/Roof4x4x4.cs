/*
 * Block with Weight 320 that paints child Box01 by its tag.
 */
using UnityEngine;


public class Roof4x4x4 : Block
{
    private void Start()
    {
        Weight = 320;
    }

    public override void ApplyMaterial()
    {
        transform.Find("Box01").renderer.material = GetMaterial();
    }
}
