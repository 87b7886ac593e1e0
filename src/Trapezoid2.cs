/*
 * Block with Weight 30 that paints Group01/Box01 by its tag.
 */
using UnityEngine;


public class Trapezoid2 : Block
{
    private void Start()
    {
        Weight = 30;
    }

    public override void ApplyMaterial()
    {
        transform.Find("Group01/Box01").renderer.material = GetMaterial();
    }
}
