/*
 * Block with Weight 240 that paints its own renderer by tag.
 */
using UnityEngine;

public class Block4x3x2 : Block
{
    private void Start()
    {
        Weight = 240;
    }

    public override void ApplyMaterial()
    {
        renderer.material = GetMaterial();
    }
}
