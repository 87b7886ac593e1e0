/*
 * Block with Weight 90 that paints its own renderer by tag.
 */
using UnityEngine;


public class Stick9 : Block
{
    private void Start()
    {
        Weight = 90;
    }

    public override void ApplyMaterial()
    {
        renderer.material = GetMaterial();
    }
}
