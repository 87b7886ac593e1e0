/*
 * Block with Weight 250 that paints its own renderer by tag.
 */
using UnityEngine;

public class HalfRound4 : Block
{
    private void Start()
    {
        Weight = 250;
    }
    
    public override void ApplyMaterial()
    {
        renderer.material = GetMaterial();
    }
}
