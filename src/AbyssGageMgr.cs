using System.Collections;
using UnityEngine;

/// <summary>
/// The fury gauge of an abyss or raid boss (obj): while the battle plays it fills over the fury
/// time, rageIncRatio times as fast; when full the boss flies into a rage, its mana fills up for
/// its breath, and the gauge starts again. PlayRuneBreak shows the boss shrugging off the
/// players' touch attack: the boss' touch gauge is whole again.
/// </summary>
public class AbyssGageMgr : MonoBehaviour
{
	/// <summary>
	/// The boss the gauge belongs to.
	/// </summary>
	public CharObj obj;

	/// <summary>
	/// How much faster than normal the gauge fills.
	/// </summary>
	public float rageIncRatio = 1f;

	/// <summary>
	/// The gauge's fill image; optional.
	/// </summary>
	public UnityEngine.UI.Image gageImage;

	/// <summary>
	/// Seconds the rune break shows.
	/// </summary>
	public float runeBreakTime = 1f;

	private float furyTime;

	private float gage;

	/// <summary>
	/// The gauge's fill (0..1).
	/// </summary>
	public float Gage
	{
		get
		{
			return gage;
		}
	}

	/// <summary>
	/// Starts the gauge empty; it fills in furyTime seconds (0 leaves it off).
	/// </summary>
	public void InitGage(float time)
	{
		furyTime = time;
		gage = 0f;
		rageIncRatio = 1f;
		Show();
	}

	public IEnumerator PlayRuneBreak()
	{
		if (obj != null)
		{
			obj.iAbyssTouchGage = obj.iAbyssInitTouchGage;
			DBG.Log("[Battle] " + obj.name + " breaks the rune");
		}
		yield return new WaitForSeconds(runeBreakTime);
	}

	private void Update()
	{
		if (furyTime <= 0f || obj == null || obj.IsDead() || BattleMgr.s_Instance == null || !BattleMgr.s_Instance.IsPlaying())
		{
			return;
		}
		if (BattleMgr.s_Instance.m_iFinalSkillTime > 0f)
		{
			return;
		}
		gage += Time.deltaTime * rageIncRatio / furyTime;
		if (gage >= 1f)
		{
			gage = 0f;
			DBG.Log("[Battle] " + obj.name + " flies into a rage");
			obj.ManaPoint = obj.MaxManaPoint;
		}
		Show();
	}

	private void Show()
	{
		if (gageImage != null)
		{
			gageImage.fillAmount = gage;
		}
	}
}
