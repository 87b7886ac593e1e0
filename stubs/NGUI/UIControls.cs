// Stand-in for NGUI: the click receivers (UIEventListener, UICheckbox) and the button, panel and
// camera classes the scripts name. Clicks arrive as the OnClick message, as NGUI's UICamera sends it.
using System;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	// Handlers are attached at run time, never copied from a prefab.
	[NonSerialized] public VoidDelegate onClick;

	/// <summary>
	/// The listener on the object, added first if there is none.
	/// </summary>
	public static UIEventListener Get(GameObject go)
	{
		var listener = go.GetComponent<UIEventListener>();
		if (listener == null)
		{
			listener = go.AddComponent<UIEventListener>();
		}
		return listener;
	}

	protected virtual void OnClick()
	{
		if (onClick != null)
		{
			onClick(gameObject);
		}
	}
}

public class UICheckbox : MonoBehaviour
{
	[SerializeField] private bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set { mChecked = value; }
	}

	protected virtual void OnClick()
	{
		if (enabled)
		{
			isChecked = !isChecked;
		}
	}
}

public class UIButtonColor : MonoBehaviour
{
}

public class UIButton : UIButtonColor
{
}

public class UIImageButton : MonoBehaviour
{
}

public class UIPanel : MonoBehaviour
{
}

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// The object that receives the events that hit no widget.
	/// </summary>
	public static GameObject fallThrough;
}
