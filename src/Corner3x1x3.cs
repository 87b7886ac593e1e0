/*
 * Block with Weight 45 that paints child Box01 by its tag.
 */
using UnityEngine;

public class Corner3x1x3 : Block
{
    private void Start()
    {
        Weight = 45;
    }

    public override void ApplyMaterial()
    {
        transform.Find("Box01").renderer.material = GetMaterial();
    }
}
