/*
 * Block piece weighing 100, set in Start; ApplyMaterial paints its direct Box01 child.
 */
using UnityEngine;
                                      

public class Trapezoid6x2 : Block 
{
	public Trapezoid6x2() 
	{
	}

	void Start() 
	{
        Weight = 100;
	}

    public override void ApplyMaterial()
    {
        transform.Find("Box01").renderer.material = GetMaterial();
    }
}
