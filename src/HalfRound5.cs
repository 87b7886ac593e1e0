/*
 * Block with Weight 390 that paints its own renderer by tag.
 */
using UnityEngine;

public class HalfRound5 : Block
{
    private void Start()
    {
        Weight = 390;
    }

    public override void ApplyMaterial()
    {
        renderer.material = GetMaterial();
    }
}
