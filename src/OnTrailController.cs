using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Weapon trails of a fighter: it signs in with the CharObj on the same object
/// (SignInController), which turns the trails off when an action breaks off.
/// </summary>
public class OnTrailController : MonoBehaviour
{
	/// <summary>
	/// The trail objects.
	/// </summary>
	public List<GameObject> trailList = new List<GameObject>();

	private void Start()
	{
		CharObj charObj = GetComponent<CharObj>();
		if (charObj == null)
		{
			charObj = GetComponentInParent<CharObj>();
		}
		if (charObj != null)
		{
			charObj.SignInController(this);
		}
	}

	/// <summary>
	/// Animation event: shows trail idx.
	/// </summary>
	public void OnTrailVFX(int idx)
	{
		if (idx >= 0 && idx < trailList.Count && trailList[idx] != null)
		{
			trailList[idx].SetActive(true);
		}
	}

	/// <summary>
	/// Hides every trail (the index is the animation event's parameter).
	/// </summary>
	public void OffTrailVFX(int idx = 0)
	{
		for (int i = 0; i < trailList.Count; i++)
		{
			if (trailList[i] != null)
			{
				trailList[i].SetActive(false);
			}
		}
	}
}
