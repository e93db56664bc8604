using System;
using UnityEngine;

/// <summary>
/// A prefab referenced by its Resources path (under Prefabs/Effect/ unless the path already names
/// the folder), loaded on first use.
/// </summary>
[Serializable]
public class EffectResource
{
	public string path = string.Empty;

	[NonSerialized]
	private GameObject loaded;

	public EffectResource()
	{
	}

	public EffectResource(GameObject prefab)
	{
		loaded = prefab;
	}

	/// <summary>
	/// The prefab, or null when the path is empty or names nothing.
	/// </summary>
	public GameObject GetValue()
	{
		if (loaded == null && !string.IsNullOrEmpty(path))
		{
			string fullPath = (path.IndexOf("/Effect/") > 0) ? path : ("Prefabs/Effect/" + path);
			loaded = Resources.Load(fullPath) as GameObject;
		}
		return loaded;
	}
}
