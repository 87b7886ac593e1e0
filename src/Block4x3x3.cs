/*
 * Block with Weight 360 that paints its own renderer by tag.
 */
using UnityEngine;

public class Block4x3x3 : Block
{
    private void Start()
    {
        Weight = 360;
    }

    public override void ApplyMaterial()
    {
        renderer.material = GetMaterial();
    }
}
