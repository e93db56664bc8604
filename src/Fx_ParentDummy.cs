using System;
using UnityEngine;

/// <summary>
/// Keeps an effect on the fighter it belongs to: each frame it moves to ParentDummy (and takes
/// its rotation when needRotation), unless bFixedPosition keeps it where it started. With a
/// LifeTime above zero it destroys the effect when the time is up; with bDeadDestroy it destroys
/// it when ParentObj dies. Reset clears all of this (pooled effects are reset, not destroyed).
/// </summary>
public class Fx_ParentDummy : MonoBehaviour
{
	public Transform ParentDummy;

	public CharObj ParentObj;

	public bool needRotation = true;

	public bool bDeadDestroy = true;

	public bool bFixedPosition;

	private float lifeTime;

	private float leftTime;

	/// <summary>
	/// Seconds until the effect is destroyed; zero or below keeps it.
	/// </summary>
	public float LifeTime
	{
		get
		{
			return lifeTime;
		}
		set
		{
			lifeTime = value;
			leftTime = value;
		}
	}

	/// <summary>
	/// Forgets the parent and the timers.
	/// </summary>
	public void Reset()
	{
		ParentDummy = null;
		ParentObj = null;
		needRotation = true;
		bDeadDestroy = true;
		bFixedPosition = false;
		lifeTime = 0f;
		leftTime = 0f;
	}

	private void LateUpdate()
	{
		if (ParentDummy != null && !bFixedPosition)
		{
			transform.position = ParentDummy.position;
			if (needRotation)
			{
				transform.rotation = ParentDummy.rotation;
			}
		}
		if (bDeadDestroy && ParentObj != null && ParentObj.IsDead() && GetComponent<ReUseVFX>() == null)
		{
			Destroy(gameObject);
			return;
		}
		if (lifeTime > 0f)
		{
			leftTime -= Time.deltaTime;
			if (leftTime <= 0f)
			{
				lifeTime = 0f;
				Destroy(gameObject);
			}
		}
	}
}
