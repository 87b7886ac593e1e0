// Stand-in for NGUI: the widget classes (UIWidget, UILabel, UISprite). Nothing is drawn; a widget
// keeps its colour, pivot and text, and reports a size (localScale times relativeSize) for layout.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	// Serialized fields so that Instantiate copies them, as Unity copies a prefab's inspector values.
	[SerializeField] private Color mColor = Color.white;
	[SerializeField] private Pivot mPivot = Pivot.Center;

	private Transform mTrans;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set
		{
			var c = mColor;
			c.a = value;
			mColor = c;
		}
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null)
			{
				mTrans = transform;
			}
			return mTrans;
		}
	}

	/// <summary>
	/// The widget's size in its own units; the transform's localScale turns it into parent units.
	/// A plain widget is one unit square, so its localScale is its size.
	/// </summary>
	public virtual Vector2 relativeSize
	{
		get { return Vector2.one; }
	}

	/// <summary>
	/// The lower-left corner of the widget's rectangle relative to its transform position, in
	/// units of its size: (0, 0) for a bottom-left pivot, (-0.5, -0.5) centred, (-1, -1) top-right.
	/// </summary>
	internal Vector2 pivotOffset
	{
		get
		{
			float x;
			float y;
			switch (mPivot)
			{
				case Pivot.TopLeft:
				case Pivot.Left:
				case Pivot.BottomLeft:
					x = 0f;
					break;
				case Pivot.TopRight:
				case Pivot.Right:
				case Pivot.BottomRight:
					x = -1f;
					break;
				default:
					x = -0.5f;
					break;
			}
			switch (mPivot)
			{
				case Pivot.TopLeft:
				case Pivot.Top:
				case Pivot.TopRight:
					y = -1f;
					break;
				case Pivot.BottomLeft:
				case Pivot.Bottom:
				case Pivot.BottomRight:
					y = 0f;
					break;
				default:
					y = -0.5f;
					break;
			}
			return new Vector2(x, y);
		}
	}
}

public class UILabel : UIWidget
{
	[SerializeField] private string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	/// <summary>
	/// The text's size in units of the font height (the label's localScale is the font size): an
	/// average glyph is taken as half as wide as it is high, one unit per line.
	/// </summary>
	public override Vector2 relativeSize
	{
		get
		{
			if (string.IsNullOrEmpty(mText))
			{
				return Vector2.zero;
			}
			var lines = mText.Split('\n');
			var longest = 0;
			foreach (var line in lines)
			{
				longest = Math.Max(longest, line.Length);
			}
			return new Vector2(longest * 0.5f, lines.Length);
		}
	}
}

public class UISprite : UIWidget
{
}
