/*
 * Block with Weight 280 that paints child Cylinder01 by its tag.
 */
using UnityEngine;

public class HalfRound3x2 : Block
{
    private void Start()
    {
        Weight = 280;
    }
    
    public override void ApplyMaterial()
    {
        transform.Find("Cylinder01").renderer.material = GetMaterial();
    }
}
