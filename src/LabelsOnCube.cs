/*
 * When the object wakes, swaps the shader on every child TextMesh's material for the assigned one.
 */
using System.Linq;
using UnityEngine;

public class LabelsOnCube : MonoBehaviour 
{
	public Shader OnesideTextShader;
	
	void Awake()
	{
		foreach(Renderer renderer in transform.GetComponentsInChildren<TextMesh>().Select(m => m.renderer))
		{
			renderer.material.shader = OnesideTextShader;
		}
	}
}
