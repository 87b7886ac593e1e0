/*
 * Block with Weight 30 that paints child Box02 by its tag.
 */
using UnityEngine;

public class Corner : Block
{
    private void Start()
    {
        Weight = 30;
    }

    public override void ApplyMaterial()
    {
        transform.FindChild("Box02").renderer.material = GetMaterial();
    }
}
