/*
 * Block piece weighing 60, set in Start; ApplyMaterial paints the nested Group01/Box01 mesh.
 */
using UnityEngine;
                               

public class Trapezoid4 : Block 
{
	public Trapezoid4() 
	{
	}

	void Start()
	{
        Weight = 60;
	}

    public override void ApplyMaterial()
    {
        transform.Find("Group01/Box01").renderer.material = GetMaterial();
    }
}
