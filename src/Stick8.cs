/*
 * Block with Weight 80 that paints its own renderer by tag.
 */
using UnityEngine;


public class Stick8 : Block
{
    private void Start()
    {
        Weight = 80;
    }

    public override void ApplyMaterial()
    {
        renderer.material = GetMaterial();
    }
}
