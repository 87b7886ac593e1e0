/*
 * Block piece weighing 90, set in Start; ApplyMaterial paints its direct Box01 child.
 */
using UnityEngine;
                              

public class Trapezoid6 : Block 
{
	public Trapezoid6() 
	{
	}

	void Start() 
	{
        Weight = 90;
	}

    public override void ApplyMaterial()
    {
        transform.Find("Box01").renderer.material = GetMaterial();
    }
}
