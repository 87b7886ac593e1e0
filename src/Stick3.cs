/*
 * Block with Weight 30 that paints child Box05 by its tag.
 */
using UnityEngine;


public class Stick3 : Block
{
    private void Start()
    {
        Weight = 30;
    }

    public override void ApplyMaterial()
    {
        transform.FindChild("Box05").renderer.material = GetMaterial();
    }
}
