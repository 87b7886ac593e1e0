/*
 * Block piece weighing 135, set in Start; ApplyMaterial paints its direct Box01 child.
 */
using UnityEngine;
                              

public class Trapezoid9 : Block 
{
	public Trapezoid9() 
	{
	}

	void Start() 
	{
        Weight = 135;
	}

    public override void ApplyMaterial()
    {
        transform.Find("Box01").renderer.material = GetMaterial();
    }
}
