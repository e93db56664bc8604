using System;
using UnityEngine;

/// <summary>
/// One effect of a skill's EventEffectPlayer: the prefab (effect, loaded on first use), where it
/// is shown on a fighter (posType, or the given bone) and how long it stays (playTime).
/// </summary>
[Serializable]
public class EffectAndPos
{
	public EffectResource effect = new EffectResource();

	public eEffectFirePos posType = eEffectFirePos.center;

	/// <summary>
	/// Bone the effect is shown on; null places it by posType.
	/// </summary>
	public Transform bone;

	/// <summary>
	/// Seconds the effect stays (0 keeps it for its own length).
	/// </summary>
	public float playTime = 1f;

	/// <summary>
	/// The effect's prefab.
	/// </summary>
	public GameObject preResource
	{
		get
		{
			return effect.GetValue();
		}
	}

	/// <summary>
	/// Where the effect appears on target.
	/// </summary>
	public Vector3 GetPosition(CharObj target)
	{
		if (bone != null)
		{
			return bone.position;
		}
		switch (posType)
		{
		case eEffectFirePos.top:
			return target.headBone.position;
		case eEffectFirePos.center:
			return target.centerBone.position;
		}
		return target.transform.position;
	}
}
