/*
 * Block with Weight 40 that paints child Box01 by tag.
 */
using UnityEngine;

public class Stick4 : Block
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
