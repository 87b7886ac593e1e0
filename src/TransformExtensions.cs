/*
 * Runs depth-first searches over a Transform's descendants. FindComponentRecursively checks the
 * node itself first, then each child subtree in order. FindChildRecursively tests each child's
 * name before descending into it, so an earlier branch wins over a later one.
 * FindChildsRecursively collects every descendant matching a pattern with % wildcards at either
 * end, and the worker handles the levels below the direct children. Each returns null or an empty
 * array when nothing matches, and each throws on a null parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class TransformExtensions
{
	public static T FindComponentRecursively<T>(this Transform parent) where T : Component
	{
		if (parent == null)
			throw new ArgumentNullException("parent");

		if (parent.GetComponent<T>() != null)
			return parent.GetComponent<T>();

		for (var i = 0; i < parent.childCount; ++i)
		{
			var child = FindComponentRecursively<T>(parent.GetChild(i));
			if (child != null)
				return child;
		}
		return null;
	}

	public static Transform FindChildRecursively(this Transform parent, string name)
	{
		if (parent == null)
			throw new ArgumentNullException("parent");

		for (var i = 0; i < parent.childCount; i++)
		{
			if (parent.GetChild(i).name == name)
				return parent.GetChild(i);
			var t = FindChildRecursively(parent.GetChild(i), name);
			if (t != null)
				return t;
		}
		return null;
	}

	public static Transform[] FindChildsRecursively(this Transform parent, string name)
	{
		if (parent == null)
			throw new ArgumentNullException("parent");

		var result = new List<Transform>();

		SearchType searchType;
		// "%Tail" matches names ending in Tail, "Head%" names starting with Head, and "%Mid%"
		// names containing Mid. Any other % is removed, and the rest must match exactly, so "A%B"
		// matches only "AB".
		if (name.EndsWith("%") && name.StartsWith("%"))
			searchType = SearchType.Both;
		else if (name.EndsWith("%"))
			searchType = SearchType.Start;
		else if (name.StartsWith("%"))
			searchType = SearchType.End;
		else
			searchType = SearchType.None;
		name = name.Replace("%", string.Empty);

		for (var i = 0; i < parent.childCount; i++)
		{
			switch (searchType)
			{
				case SearchType.Both:
					if (parent.GetChild(i).name.Contains(name))
						result.Add(parent.GetChild(i));
					break;
				case SearchType.Start:
					if (parent.GetChild(i).name.StartsWith(name))
						result.Add(parent.GetChild(i));
					break;
				case SearchType.End:
					if (parent.GetChild(i).name.EndsWith(name))
						result.Add(parent.GetChild(i));
					break;
				default:
					if (parent.GetChild(i).name == name)
						result.Add(parent.GetChild(i));
					break;
			}
			// Matching and descent are independent, so a matching child's own descendants are
			// still searched and nested matches all appear, each parent before its children.
			FindChildsRecursivelyWorker(parent.GetChild(i), name, result, searchType);
		}
		return result.ToArray();
	}

	private static void FindChildsRecursivelyWorker(Transform parent, string name, ICollection<Transform> result, SearchType searchType)
	{
		for (var i = 0; i < parent.childCount; i++)
		{
			switch (searchType)
			{
				case SearchType.Both:
					if (parent.GetChild(i).name.Contains(name))
						result.Add(parent.GetChild(i));
					break;
				case SearchType.Start:
					if (parent.GetChild(i).name.StartsWith(name))
						result.Add(parent.GetChild(i));
					break;
				case SearchType.End:
					if (parent.GetChild(i).name.EndsWith(name))
						result.Add(parent.GetChild(i));
					break;
				default:
					if (parent.GetChild(i).name == name)
						result.Add(parent.GetChild(i));
					break;
			}
			FindChildsRecursivelyWorker(parent.GetChild(i), name, result, searchType);
		}
	}

	private enum SearchType
	{
		None,
		Start,
		End,
		Both
	}
}
