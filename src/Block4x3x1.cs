/*
 * Block with Weight 120 that paints Group01/Box01 by its tag.
 */
using UnityEngine;

public class Block4x3x1 : Block
{
    private void Start()
    {
        Weight = 120;
    }

    public override void ApplyMaterial()
    {
        transform.Find("Group01/Box01").renderer.material = GetMaterial();
    }
}
