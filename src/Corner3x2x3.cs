/*
 * Block with Weight 90 that paints child Box01 by its tag.
 */
using UnityEngine;

public class Corner3x2x3 : Block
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
