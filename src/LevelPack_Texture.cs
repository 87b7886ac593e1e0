using System;
using UnityEngine;

/// <summary>
/// One level pack cube of the pack carousel (SelectLevelPack.LevelPacks), as set in the inspector.
/// </summary>
[Serializable]
public class LevelPack_Texture
{
	/// <summary>
	/// The pack the cube opens.
	/// </summary>
	public LevelPack LevelPack;

	/// <summary>
	/// Picture on the cube's front and sides.
	/// </summary>
	public Texture2D Texture;

	/// <summary>
	/// Caption written on the cube.
	/// </summary>
	public string Text;

	/// <summary>
	/// Picture on the cube's back, shown while it flips open.
	/// </summary>
	public Texture2D BackgroundTexture;
}
