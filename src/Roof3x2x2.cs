/*
 * Block with Weight 60 that paints child Box02 by its tag.
 */
using UnityEngine;


public class Roof3x2x2 : Block
{
    private void Start()
    {
        Weight = 60;
    }

    public override void ApplyMaterial()
    {
        transform.Find("Box02").renderer.material = GetMaterial();
    }
}
