using System;
using UnityEngine;

/// <summary>
/// Base of every buff and debuff that sits in a fighter's buffAttrList. A buff is built from the
/// skill that casts it (its values land in buffData), runs through the states notset, Effected,
/// Release and Destroy as CharObj feeds it UpdateTimeDelta each frame, and leaves the list in
/// DeleteBuff. The calculation hooks (iAttackCalculate, iArmorCalculate...) are the subclasses'.
/// Every buff can be checked with BuffCastChecker.IsDeniedCastBuff; debuffs also implement
/// iDebuff.
/// </summary>
[Serializable]
public class iBuffAttribute : iBuff
{
	/// <summary>
	/// notset until the first update, Effected while it works, Release once it has to end (the
	/// next update calls ReleaseBuff), Destroy once released (the next update calls DeleteBuff).
	/// </summary>
	public enum eBuffState
	{
		notset,
		Effected,
		Release,
		Destroy
	}

	/// <summary>
	/// Values of the casting skill; null for a buff built without a skill, which then runs on the
	/// lifeTime its class sets.
	/// </summary>
	public BuffData buffData;

	/// <summary>
	/// The fighter that carries the buff.
	/// </summary>
	public CharObj effectedTarget;

	/// <summary>
	/// The fighter that cast the buff (it may be the carrier itself, or null).
	/// </summary>
	public CharObj Caster;

	/// <summary>
	/// Seconds left. A buff whose lifeTime is above zero when it starts runs out when it reaches
	/// zero; a buff that starts at zero or below does not run out by time.
	/// </summary>
	public float lifeTime;

	/// <summary>
	/// An infinite buff never runs out by time, whatever lifeTime says.
	/// </summary>
	public bool infinite;

	/// <summary>
	/// Set to have the buff released and removed at its next update.
	/// </summary>
	public bool forceDestroy;

	public eBuffState stateSign = eBuffState.notset;

	/// <summary>
	/// Called once when the buff leaves its carrier's list.
	/// </summary>
	public Action onDeleteDelegate;

	/// <summary>
	/// The skill that cast the buff (null for a buff built without one).
	/// </summary>
	protected ProtoSkill buffSkill;

	private bool _isPermanent;

	private bool _started;

	private bool _timed;

	private bool _deleted;

	private int m_iBuffIndex;

	public iBuffAttribute(ProtoSkill skill, CharObj caster, CharObj effectTarget)
	{
		buffSkill = skill;
		Caster = caster;
		effectedTarget = effectTarget;
		if (skill != null)
		{
			buffData = new BuffData(skill, caster);
			lifeTime = buffData.time;
		}
	}

	/// <summary>
	/// A permanent buff survives the end of a round (CharObj releases the others then). It is the
	/// buffData's mb_Permanent when the buff has data.
	/// </summary>
	public bool isPermanent
	{
		get
		{
			if (buffData != null)
			{
				return buffData.mb_Permanent;
			}
			return _isPermanent;
		}
		set
		{
			_isPermanent = value;
			if (buffData != null)
			{
				buffData.mb_Permanent = value;
			}
		}
	}

	/// <summary>
	/// True while the buff works: from its creation until it is released.
	/// </summary>
	public bool IsEffected
	{
		get
		{
			return stateSign == eBuffState.notset || stateSign == eBuffState.Effected;
		}
	}

	/// <summary>
	/// A debuff is a buff that implements iDebuff or whose data is of the Bad type.
	/// </summary>
	public bool isDebuff
	{
		get
		{
			if (this is iDebuff)
			{
				return true;
			}
			return buffData != null && buffData.mb_IsDeBuff;
		}
	}

	/// <summary>
	/// Order in which the carrier applies buffs of one kind (ascending); subclasses that need
	/// another order declare their own.
	/// </summary>
	public int BuffIndex
	{
		get
		{
			return m_iBuffIndex;
		}
	}

	/// <summary>
	/// Counts lifeTime down and moves the buff through its states. Nothing moves while a final
	/// skill cut-in is playing.
	/// </summary>
	public virtual void UpdateTimeDelta(float timeDelta)
	{
		if (forceDestroy)
		{
			ForceDeleteBuff();
			return;
		}
		if (BattleMgr.s_Instance != null && BattleMgr.s_Instance.m_iFinalSkillTime > 0f)
		{
			return;
		}
		if (!_started)
		{
			_started = true;
			_timed = lifeTime > 0f;
		}
		bool counts = _timed && !infinite;
		if (counts)
		{
			lifeTime -= timeDelta;
		}
		switch (stateSign)
		{
		case eBuffState.notset:
			stateSign = eBuffState.Effected;
			OnEffected();
			break;
		case eBuffState.Release:
			ReleaseBuff();
			return;
		case eBuffState.Destroy:
			DeleteBuff();
			return;
		}
		if (counts && lifeTime <= 0f)
		{
			stateSign = eBuffState.Release;
		}
	}

	/// <summary>
	/// Ends the buff's work; it leaves the list at the next update. Subclasses undo their effect
	/// here or in DeleteBuff.
	/// </summary>
	public virtual void ReleaseBuff()
	{
		if (stateSign == eBuffState.Destroy)
		{
			return;
		}
		stateSign = eBuffState.Destroy;
	}

	/// <summary>
	/// Takes the buff off its carrier and calls onDeleteDelegate; runs once.
	/// </summary>
	public virtual void DeleteBuff()
	{
		if (_deleted)
		{
			return;
		}
		_deleted = true;
		stateSign = eBuffState.Destroy;
		if (effectedTarget != null)
		{
			effectedTarget.DeleteBuffAttr(this);
			if (buffData != null)
			{
				effectedTarget.BuffDataList.Remove(buffData);
			}
		}
		if (onDeleteDelegate != null)
		{
			Action action = onDeleteDelegate;
			onDeleteDelegate = null;
			action();
		}
	}

	/// <summary>
	/// Releases and removes the buff at once.
	/// </summary>
	public void ForceDeleteBuff()
	{
		forceDestroy = false;
		ReleaseBuff();
		DeleteBuff();
	}

	/// <summary>
	/// Called on the first update: the buff's data joins the carrier's BuffDataList (what a clear
	/// picks from) and the carrier's set-buff listeners are told.
	/// </summary>
	protected virtual void OnEffected()
	{
		if (effectedTarget == null || buffData == null)
		{
			return;
		}
		if (!effectedTarget.BuffDataList.Contains(buffData))
		{
			effectedTarget.BuffDataList.Add(buffData);
		}
		if (effectedTarget.setOnBuffNotifyAction != null)
		{
			effectedTarget.setOnBuffNotifyAction(effectedTarget, buffData);
		}
	}

	/// <summary>
	/// Whether an effect of level effectLv gets through a resistance of level resistLv (see
	/// CharObj.IsSkillActivate).
	/// </summary>
	protected static bool IsSkillActivate(float resistLv, float effectLv)
	{
		return CharObj.IsSkillActivate(resistLv, effectLv);
	}

	protected static UnityEngine.Object Instantiate(UnityEngine.Object original, Vector3 position, Quaternion rotation)
	{
		return UnityEngine.Object.Instantiate(original, position, rotation);
	}

	protected static UnityEngine.Object Instantiate(UnityEngine.Object original)
	{
		return UnityEngine.Object.Instantiate(original);
	}

	protected static void DestroyObject(UnityEngine.Object obj, float t = 0f)
	{
		UnityEngine.Object.Destroy(obj, t);
	}

	protected static void Destroy(UnityEngine.Object obj, float t = 0f)
	{
		UnityEngine.Object.Destroy(obj, t);
	}
}
