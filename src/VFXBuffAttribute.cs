using System;
using UnityEngine;

/// <summary>
/// A buff with a visual: OnDrawBuff shows the live effect (VfxResource, or the prefab at
/// "Prefabs/Effect/" + VFXPath) on the carrier, at liveVfxBone when one is set; releasing the
/// buff takes the live effect away and shows the release effect (deadlyVfxResource or
/// deadlyVfxPath) when there is one.
/// </summary>
[Serializable]
public class VFXBuffAttribute : iBuffAttribute
{
	/// <summary>
	/// The live effect on screen (the pooled object's GameObject when it came from the pool).
	/// </summary>
	public GameObject liveVfx;

	/// <summary>
	/// The pooled handle of liveVfx, or null when the effect was instantiated directly.
	/// </summary>
	public ReUseVFX liveReuseVfx;

	/// <summary>
	/// Seconds the live effect stays; zero or below keeps it until the buff is released.
	/// </summary>
	public float vfxLifeTime;

	public GameObject VfxResource;

	/// <summary>
	/// Path under Prefabs/Effect/ used when VfxResource is not set.
	/// </summary>
	public string VFXPath = string.Empty;

	/// <summary>
	/// Bone the effect sits on and follows; null means the carrier's root.
	/// </summary>
	public Transform liveVfxBone;

	public Quaternion liveVfxRot = Quaternion.identity;

	/// <summary>
	/// Whether the effect turns with the carrier.
	/// </summary>
	public bool isNeedRotation = true;

	/// <summary>
	/// Places the effect at the bone's world position instead of the bone's offset on the
	/// carrier's model.
	/// </summary>
	public bool isShowOnWorldPos;

	/// <summary>
	/// Keeps the effect where it was shown instead of following the carrier.
	/// </summary>
	public bool isFixedPostion;

	public GameObject deadlyVfx;

	public GameObject deadlyVfxResource;

	public string deadlyVfxPath = string.Empty;

	/// <summary>
	/// Seconds the release effect stays; zero or below keeps it.
	/// </summary>
	public float deadlyVfxLifeTime = 2f;

	public VFXBuffAttribute(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
	}

	/// <summary>
	/// Shows the live effect on the carrier and returns it (null when there is no effect to
	/// show).
	/// </summary>
	protected virtual GameObject OnDrawBuff()
	{
		if (effectedTarget == null)
		{
			return null;
		}
		if (VfxResource == null && !string.IsNullOrEmpty(VFXPath))
		{
			VfxResource = Resources.Load("Prefabs/Effect/" + VFXPath) as GameObject;
		}
		if (deadlyVfxResource == null && !string.IsNullOrEmpty(deadlyVfxPath))
		{
			deadlyVfxResource = Resources.Load("Prefabs/Effect/" + deadlyVfxPath) as GameObject;
		}
		if (VfxResource == null)
		{
			return null;
		}
		Vector3 position = VfxPosition();
		Fx_ParentDummy dummy = null;
		if (BattleMgr.s_Instance != null && BattleMgr.s_Instance.pool != null)
		{
			if (liveVfxBone != null)
			{
				liveReuseVfx = BattleMgr.s_Instance.pool.Get(VfxResource, effectedTarget, liveVfxBone, true, vfxLifeTime);
			}
			else
			{
				liveReuseVfx = BattleMgr.s_Instance.pool.Get(VfxResource, effectedTarget, true, vfxLifeTime);
			}
		}
		if (liveReuseVfx != null)
		{
			liveVfx = liveReuseVfx.gameObject;
			liveVfx.transform.position = position;
			liveVfx.transform.rotation = liveVfxRot;
			dummy = liveReuseVfx.fxParentDummy;
		}
		else
		{
			liveVfx = UnityEngine.Object.Instantiate(VfxResource, position, liveVfxRot) as GameObject;
			if (liveVfx == null)
			{
				return null;
			}
			dummy = liveVfx.GetComponent<Fx_ParentDummy>();
			if (dummy == null)
			{
				dummy = liveVfx.AddComponent<Fx_ParentDummy>();
			}
			dummy.Reset();
			if (vfxLifeTime > 0f)
			{
				dummy.LifeTime = vfxLifeTime;
			}
		}
		if (dummy != null)
		{
			dummy.ParentDummy = (liveVfxBone != null) ? liveVfxBone : effectedTarget.transform;
			dummy.ParentObj = effectedTarget;
			dummy.needRotation = isNeedRotation;
			dummy.bFixedPosition = isFixedPostion;
			dummy.bDeadDestroy = true;
		}
		return liveVfx;
	}

	/// <summary>
	/// Shows the release effect where the carrier stands.
	/// </summary>
	protected void DrawReleaseVFX()
	{
		if (effectedTarget == null)
		{
			return;
		}
		if (deadlyVfxResource == null && !string.IsNullOrEmpty(deadlyVfxPath))
		{
			deadlyVfxResource = Resources.Load("Prefabs/Effect/" + deadlyVfxPath) as GameObject;
		}
		if (deadlyVfxResource == null)
		{
			return;
		}
		deadlyVfx = UnityEngine.Object.Instantiate(deadlyVfxResource, VfxPosition(), liveVfxRot) as GameObject;
		if (deadlyVfx != null && deadlyVfxLifeTime > 0f)
		{
			UnityEngine.Object.Destroy(deadlyVfx, deadlyVfxLifeTime);
		}
	}

	/// <summary>
	/// Takes the live effect away: a pooled one goes back to the pool, another is destroyed.
	/// </summary>
	protected void RemoveLiveVfx()
	{
		if (liveReuseVfx != null)
		{
			// A pooled effect with its own time goes back by itself (and may already serve
			// another owner), so only a kept one is handed back here.
			if (vfxLifeTime <= 0f && liveReuseVfx.gameObject.activeSelf)
			{
				liveReuseVfx.Release();
			}
		}
		else if (liveVfx != null)
		{
			UnityEngine.Object.Destroy(liveVfx);
		}
		liveReuseVfx = null;
		liveVfx = null;
	}

	public override void ReleaseBuff()
	{
		if (stateSign == eBuffState.Destroy)
		{
			return;
		}
		if ((deadlyVfxResource != null || !string.IsNullOrEmpty(deadlyVfxPath)) && deadlyVfx == null)
		{
			DrawReleaseVFX();
		}
		RemoveLiveVfx();
		base.ReleaseBuff();
	}

	private Vector3 VfxPosition()
	{
		// The effect's Fx_ParentDummy keeps it on the bone afterwards, so the bone's world position
		// is where it starts in either placement mode.
		if (liveVfxBone != null)
		{
			return liveVfxBone.position;
		}
		return effectedTarget.transform.position;
	}
}
