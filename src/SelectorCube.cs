using UnityEngine;

/// <summary>
/// The background picker cube of the options screen: shows one of Items on its face. Options turns
/// it a quarter at each click and then calls SelectNextItem; the index is saved as
/// "BackgroundIndex" (SkyboxType).
/// </summary>
public class SelectorCube : MonoBehaviour
{
	#region Fields
	private Texture2D[] _items = new Texture2D[0];
	private int _currentItemIndex;
	private Renderer _face;
	#endregion Fields

	#region Properties
	/// <summary>
	/// The pictures to choose from, in index order.
	/// </summary>
	public Texture2D[] Items
	{
		set
		{
			_items = value ?? new Texture2D[0];
			CurrentItemIndex = _currentItemIndex;
		}
	}

	/// <summary>
	/// Index of the item on the face. An index outside Items selects the first item.
	/// </summary>
	public int CurrentItemIndex
	{
		get { return _currentItemIndex; }
		set
		{
			_currentItemIndex = value >= 0 && value < _items.Length ? value : 0;
			ShowItem();
		}
	}
	#endregion Properties

	#region Public
	/// <summary>
	/// Shows the next item, after the last one the first again.
	/// </summary>
	public void SelectNextItem()
	{
		if (_items.Length == 0)
		{
			return;
		}
		CurrentItemIndex = (_currentItemIndex + 1) % _items.Length;
	}
	#endregion Public

	#region Non-Public
	/// <summary>
	/// The face is the renderer the ColliderButton on this object also uses (its own or its first
	/// child's).
	/// </summary>
	private void ShowItem()
	{
		if (_items.Length == 0)
		{
			return;
		}
		if (_face == null)
		{
			_face = GetComponentInChildren<Renderer>();
		}
		if (_face != null && _face.material != null)
		{
			_face.material.mainTexture = _items[_currentItemIndex];
		}
	}
	#endregion Non-Public

	#region MonoBehaviour Messages
	/// <summary>
	/// The ColliderButton swaps the face's material on hover, so the picture is put back on
	/// whichever material is showing.
	/// </summary>
	private void LateUpdate()
	{
		ShowItem();
	}
	#endregion MonoBehaviour Messages
}
