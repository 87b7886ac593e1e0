/*
 * Block piece weighing 30, set in Start; ApplyMaterial paints its direct Box01 child.
 */
using UnityEngine;
                            

public class Trapezoid4x1 : Block 
{
	public Trapezoid4x1() 
	{
	}

	void Start() 
	{
        Weight = 30;
	}

    public override void ApplyMaterial()
    {
        transform.Find("Box01").renderer.material = GetMaterial();
    }
}
