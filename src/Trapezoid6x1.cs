/*
 * Block piece weighing 50, set in Start; ApplyMaterial paints its direct Box01 child.
 */
using UnityEngine;
                              

public class Trapezoid6x1 : Block 
{
	public Trapezoid6x1() 
	{
	}

	void Start() 
	{
        Weight = 50;
	}

    public override void ApplyMaterial()
    {
        transform.Find("Box01").renderer.material = GetMaterial();
    }
}
