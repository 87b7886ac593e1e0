/*
 * Block with Weight 20 that paints child Box05 by its tag.
 */
using UnityEngine;


public class Stick2 : Block
{
    private void Start()
    {
        Weight = 20;
    }

    public override void ApplyMaterial()
    {
        transform.FindChild("Box05").renderer.material = GetMaterial();
    }
}
