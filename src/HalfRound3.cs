/*
 * Block with Weight 140 that paints its own renderer by tag.
 */
using UnityEngine;

public class HalfRound3 : Block
{
    private void Start()
    {
        Weight = 140;
    }

    public override void ApplyMaterial()
    {
        renderer.material = GetMaterial();
    }
}
