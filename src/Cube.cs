/*
 * Block with Weight 10 that paints child Box02 by its tag.
 */
using UnityEngine;

public class Cube : Block
{
    private void Start()
    {
        Weight = 10;
    }

    public override void ApplyMaterial()
    {
        transform.FindChild("Box02").renderer.material = GetMaterial();
    }
}
