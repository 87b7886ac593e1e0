// Stand-in for NGUI: layout helpers (NGUITools, NGUIMath, UITable, UIAnchor). Sizes come from each
// widget's localScale times its relativeSize, placed by its pivot, as NGUI measured widgets.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// An instance of the prefab under the parent, with the prefab's local position, rotation and
	/// scale and the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = (GameObject)Object.Instantiate(prefab);
		if (parent != null)
		{
			var t = go.transform;
			var source = prefab.transform;
			t.parent = parent.transform;
			t.localPosition = source.localPosition;
			t.localRotation = source.localRotation;
			t.localScale = source.localScale;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>
	/// Activates or deactivates the object with its whole hierarchy.
	/// </summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
		{
			go.SetActiveRecursively(state);
		}
	}
}

public static class NGUIMath
{
	/// <summary>
	/// The box around the active widgets under trans (trans's own included), in trans's local
	/// space. Empty: a zero box at the origin.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		var widgets = trans.GetComponentsInChildren<UIWidget>();
		var found = false;
		var min = Vector3.zero;
		var max = Vector3.zero;
		foreach (var widget in widgets)
		{
			if (widget == null || !widget.enabled)
			{
				continue;
			}
			var size = widget.relativeSize;
			var offset = widget.pivotOffset;
			var left = offset.x * size.x;
			var bottom = offset.y * size.y;
			var corners = new[]
			{
				new Vector3(left, bottom, 0f),
				new Vector3(left + size.x, bottom, 0f),
				new Vector3(left, bottom + size.y, 0f),
				new Vector3(left + size.x, bottom + size.y, 0f),
			};
			var wt = widget.cachedTransform;
			foreach (var corner in corners)
			{
				var p = trans.InverseTransformPoint(wt.TransformPoint(corner));
				if (!found)
				{
					min = p;
					max = p;
					found = true;
				}
				else
				{
					min = Vector3.Min(min, p);
					max = Vector3.Max(max, p);
				}
			}
		}
		if (!found)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		var bounds = new Bounds((min + max) * 0.5f, Vector3.zero);
		bounds.SetMinMax(min, max);
		return bounds;
	}
}

/// <summary>
/// Lays its active children out in one column, in name order, top to bottom: each child's box
/// starts at x = 0 and the first one's top is at y = 0.
/// </summary>
public class UITable : MonoBehaviour
{
	public void Reposition()
	{
		var children = new List<Transform>();
		foreach (Transform child in transform)
		{
			if (child.gameObject.active)
			{
				children.Add(child);
			}
		}
		children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		var y = 0f;
		foreach (var child in children)
		{
			var b = NGUIMath.CalculateRelativeWidgetBounds(child);
			var scale = child.localScale;
			var minX = b.min.x * scale.x;
			var maxY = b.max.y * scale.y;
			var height = b.size.y * scale.y;
			child.localPosition = new Vector3(-minX, y - maxY, child.localPosition.z);
			y -= height;
		}
	}
}

/// <summary>
/// Keeps an offset from its screen anchor as a fraction of the screen; the screen placement itself
/// is left to the scene (nothing is drawn here).
/// </summary>
public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset = Vector2.zero;
}
