/*
 * Block with Weight 60 that paints its own renderer by tag.
 */
using UnityEngine;

public class Stick6 : Block
{
    private void Start()
    {
        Weight = 60;
    }

    public override void ApplyMaterial()
    {
        renderer.material = GetMaterial();
    }
}
