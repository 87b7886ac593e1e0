/*
 * Block with Weight 60 that paints Group01/Box01 by its tag.
 */
using UnityEngine;

public class Block3x2x1:Block 
{
    private void Start()
    {
        Weight = 60;
    }

    public override void ApplyMaterial()
    {
        transform.Find("Group01/Box01").renderer.material = GetMaterial();
    }
}
