using System.Collections;
using UnityEngine;

/// <summary>
/// A hero that changes form: SetStartChange casts the form's buff (SetBuffAtChangeTime) and runs
/// ChangeState, which swaps the normal model (normalObj, line1Obj) for the changed one (changeObj,
/// line2Obj) for the skill's time (for good when the time is 0), then changes back and releases
/// the form (RelaseBuffAtChangeTime). ChangeCancel ends a change (or a pending revive that a
/// subclass runs in transformEnumerator) at once.
/// </summary>
public class TransformCharObj : CharObj
{
	/// <summary>
	/// Seconds left in the changed form.
	/// </summary>
	protected float _changeTime;

	/// <summary>
	/// The running change (or revive) coroutine.
	/// </summary>
	protected IEnumerator transformEnumerator;

	private bool transforming;

	/// <summary>
	/// Whether the hero is in its changed form.
	/// </summary>
	public bool IsTransformed
	{
		get
		{
			return transforming;
		}
	}

	/// <summary>
	/// Changes form for the skill's time.
	/// </summary>
	public void SetStartChange(ProtoSkill skill)
	{
		if (transformEnumerator != null)
		{
			StopCoroutine(transformEnumerator);
		}
		transforming = true;
		SetBuffAtChangeTime(skill);
		float time = (skill != null && skill.skillinfo != null) ? skill.skillinfo.time : 0f;
		DBG.Log(string.Format("[Battle] {0} changes form ({1:0.#}s)", name, time));
		transformEnumerator = ChangeState(time);
		StartCoroutine(transformEnumerator);
	}

	/// <summary>
	/// Ends the change (or a pending revive) at once and releases the form.
	/// </summary>
	public void ChangeCancel()
	{
		if (transformEnumerator == null || (!transforming && !IsReviveTarget))
		{
			return;
		}
		StopCoroutine(transformEnumerator);
		transformEnumerator = null;
		transforming = false;
		_changeTime = 0f;
		ShowNormalForm();
		RelaseBuffAtChangeTime();
	}

	/// <summary>
	/// Shows the changed form for changeTime seconds of play (until death or a cancel when it is
	/// 0), then the normal form again.
	/// </summary>
	protected virtual IEnumerator ChangeState(float changeTime = 0f)
	{
		ShowChangedForm();
		_changeTime = changeTime;
		if (_changeTime <= 0f)
		{
			while (!IsDead())
			{
				yield return null;
			}
		}
		while (_changeTime > 0f)
		{
			if (IsDead())
			{
				break;
			}
			if (BattleMgr.s_Instance != null && BattleMgr.s_Instance.IsPlaying())
			{
				_changeTime -= Time.deltaTime;
			}
			yield return null;
		}
		_changeTime = 0f;
		transforming = false;
		transformEnumerator = null;
		ShowNormalForm();
		RelaseBuffAtChangeTime();
	}

	/// <summary>
	/// Casts the changed form's buff.
	/// </summary>
	protected virtual void SetBuffAtChangeTime(ProtoSkill skill)
	{
	}

	/// <summary>
	/// Releases what the changed form gave.
	/// </summary>
	protected virtual void RelaseBuffAtChangeTime()
	{
	}

	protected void ShowChangedForm()
	{
		SetFormActive(normalObj, false);
		SetFormActive(line1Obj, false);
		SetFormActive(changeObj, true);
		SetFormActive(line2Obj, true);
	}

	protected void ShowNormalForm()
	{
		SetFormActive(normalObj, true);
		SetFormActive(line1Obj, true);
		SetFormActive(changeObj, false);
		SetFormActive(line2Obj, false);
		if (shakeTrans != null)
		{
			shakeTrans.localScale = originScale;
		}
	}

	private static void SetFormActive(GameObject form, bool active)
	{
		if (form != null)
		{
			form.SetActive(active);
		}
	}
}
