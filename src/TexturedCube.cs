/*
 * Dresses a cube built from named child planes, one per side plus a locked face, when it wakes.
 * Each plane and the inner CubeMesh get their materials, and the text child is tinted blue.
 * SetMaterial maps each Side to a direct child with a fixed name and sets that child's material
 * and local scale. The locked face gets a thinner x scale than the others, 0.06 against 0.08.
 * Value and Price are carried for outside use.
 */
using UnityEngine;

public class TexturedCube : MonoBehaviour
{
	public enum Side
	{
		Face,
		Back,
		Left,
		Right,
		Top,
		Bottom,
		FaceLocked
	}

	public Material Back;
	public Material Bottom;
	public Material Face;
	public Material FaceLocked;
	public Material Left;
	public Material Right;
	public Material Top;
	public Material Cube;

	public TextMesh Price;

	public int Value { get; set; }

	private void Awake()
	{
		SetMaterial(Side.Face, Face);
		SetMaterial(Side.FaceLocked, FaceLocked, new Vector3(0.06f, 1f, 0.08f));
		SetMaterial(Side.Back, Back);
		SetMaterial(Side.Left, Left);
		SetMaterial(Side.Right, Right);
		SetMaterial(Side.Top, Top);
		SetMaterial(Side.Bottom, Bottom);
		transform.FindChild("CubeMesh").GetComponent<Renderer>().material = Cube;
		transform.FindChildRecursively("Text").renderer.material.color = new Color(51f / 255, 89f / 255, 215f / 255);
	}

	public void SetMaterial(Side side, Material material)
	{
		SetMaterial(side, material, new Vector3(0.08f, 1f, 0.08f));
	}

	public void SetMaterial(Side side, Material material, Vector3 scale)
	{
		// Every Side member has a case below, so each maps to its own plane name.
		var plane = string.Empty;
		switch (side)
		{
			case Side.Face:
				plane = "FacePlane";
				break;
			case Side.Back:
				plane = "BackPlane";
				break;
			case Side.Left:
				plane = "LeftPlane";
				break;
			case Side.Right:
				plane = "RightPlane";
				break;
			case Side.Top:
				plane = "TopPlane";
				break;
			case Side.Bottom:
				plane = "BottomPlane";
				break;
			case Side.FaceLocked:
				plane = "FaceLockedPlane";
				break;
		}

		// FindChild looks only at direct children, so the planes must sit right under this
		// transform with these exact names.
		transform.FindChild(plane).GetComponent<Renderer>().material = material;
		transform.FindChild(plane).transform.localScale = scale;
	}
}
