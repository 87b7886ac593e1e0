/*
 * Level-select cube. Redraw sets its number and draws it as locked, uncompleted or showing its
 * earned crystals. Rotate then spins a playable cube or shakes a locked one, and a Stars value of
 * -1 marks a cube that cannot be opened.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelCube : MonoBehaviour
{
	public int Stars { get; set; }
	public int Level { get; set; }

	TextMesh _textMesh; 

	public void Redraw(int levelN, int stars)
	{
		Level = levelN;
		Stars = stars;

		// Common stuff
		Transform text = transform.Find("Text");
		// The mesh is cached here and later cleared in DoRotate, so Redraw must run before Rotate.
		_textMesh = text.GetComponent<TextMesh>();
		_textMesh.text = levelN.ToString();
		text.renderer.material.color = new Color(28f/255f, 0f, 128f/255f);

		// "Silence" in not purchased lite pack level
		var frontCube = transform.Find("Front").gameObject;

		var sixCrysalPack = TransformExtensions.FindChildRecursively(transform, "6CrystalsPack").gameObject;
		var threeCrysalPack = TransformExtensions.FindChildRecursively(transform, "3CrystalsPack").gameObject;

		// Without the full version, levels past the lite count of the current pack are locked;
		// setting Stars to -1 makes Rotate shake instead of spin.
		if(!FullOrLite.IsFull && levelN > Common.LevelsCountDictLite[Common.CurrentLevelPack])
		{
			frontCube.renderer.enabled = true;
			text.localPosition = new Vector3(text.localPosition.x, -0.1315699f, text.localPosition.z);
			
			sixCrysalPack.SetActiveRecursively(false);
			threeCrysalPack.SetActiveRecursively(false);
			transform.FindChild("Box02").renderer.material.color = new Color(28f/255f, 0f, 128f/255f);
			Stars = -1;

			return;
		}

		// Silence at not completed level
		if(stars == -1)
		{
			// An uncompleted level shows the front cover and keeps its Stars of -1, so it cannot
			// rotate either.
			frontCube.renderer.enabled = true;
			text.localPosition = new Vector3(text.localPosition.x, -0.1315699f, text.localPosition.z);
			
			sixCrysalPack.SetActiveRecursively(false);
			threeCrysalPack.SetActiveRecursively(false);
			return;
		}

		// Common stuff
		frontCube.renderer.enabled = false;
		text.localPosition = new Vector3(text.localPosition.x, 0.2361679f, text.localPosition.z);

		// Drawing
		IEnumerable<Transform> crystals;
		IEnumerable<Transform> silhouettes;

		// Complex packs use the six-crystal layout and others the three-crystal one; the unused
		// layout is switched off.
		if(Common.IsComplexLevelPack)
		{
			threeCrysalPack.SetActiveRecursively(false);
			crystals =
				TransformExtensions.FindChildsRecursively(sixCrysalPack.transform, "CrystalIcon%").OrderBy(c => c.name);
			silhouettes = TransformExtensions.FindChildsRecursively(sixCrysalPack.transform, "Silhouette%");
		}
		else
		{
			sixCrysalPack.SetActiveRecursively(false);
			crystals =
				TransformExtensions.FindChildsRecursively(threeCrysalPack.transform, "CrystalIcon%").OrderBy(c => c.name);
			silhouettes = TransformExtensions.FindChildsRecursively(threeCrysalPack.transform, "Silhouette%");
		}

		foreach(Transform crystal in crystals)
		{
			crystal.gameObject.SetActiveRecursively(false);
		}

		// Crystals are sorted by name so the first icons light up in order, and stars must not
		// exceed their count. For example, 2 stars of 3 lights icons 0 and 1 and hides their
		// silhouettes.
		for(int i = 0; i < stars; i++)
		{
			crystals.ElementAt(i).gameObject.SetActiveRecursively(true);
			silhouettes.ElementAt(i).gameObject.SetActiveRecursively(false);
		}
	} 

	public bool Rotate()
	{
		if(Stars > -1)
		{
			StartCoroutine(DoRotate());
			return true;
		}
		iTween.ShakePosition(gameObject, new Vector3(0.1f, 0.1f), 0.7f);
		return false;
	}

	IEnumerator DoRotate()
	{
		iTween.MoveTo(gameObject, new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z), 0.1f);
		yield return new WaitForSeconds(0.15f);
		_textMesh.text = string.Empty;
		iTween.RotateTo(gameObject, iTween.Hash("rotation", new Vector3(0, 360, 0), "islocal", true, "time", 0.5f));
		yield return new WaitForSeconds(0.4f);
		// The drop is measured from the lifted position, which returns the cube to its starting
		// height.
		iTween.MoveTo(gameObject, new Vector3(transform.position.x, transform.position.y - 0.2f, transform.position.z), 0.1f);
	}

	void OnDisable()
	{
		// Stops this object's tweens when it is disabled.
		iTween.Stop(gameObject);
	}
}
