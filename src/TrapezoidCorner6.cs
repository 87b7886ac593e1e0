/*
 * Corner block piece weighing 90, set in Start; ApplyMaterial paints its Box01 child.
 */
using UnityEngine;
                                

public class TrapezoidCorner6 : Block 
{
	public TrapezoidCorner6() 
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
