/*
 * Block with Weight 160 that paints Group01/Box01 by its tag.
 */
using UnityEngine;

public class Block4x2x2 : Block
{
    private void Start()
    {
        Weight = 160;
    }

    public override void ApplyMaterial()
    {
        transform.Find("Group01/Box01").renderer.material = GetMaterial();
    }
}
