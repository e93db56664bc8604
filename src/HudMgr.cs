using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD over one fighter: its HP bar and the floating texts (damage, heals, mana, skill names,
/// points, status words). It follows the fighter's HUD point. Every floating text also goes to
/// the battle log.
/// </summary>
public class HudMgr : MonoBehaviour
{
	/// <summary>
	/// The fighter the HUD belongs to.
	/// </summary>
	public CharObj charObj;

	/// <summary>
	/// The HP bar (its fill shows the HP ratio); optional.
	/// </summary>
	public Image hpBar;

	/// <summary>
	/// The text with the fighter's point multiplier (point monsters); optional.
	/// </summary>
	public Text myMultiplyPointText;

	/// <summary>
	/// Height above the fighter's head bone when it has no HUD point.
	/// </summary>
	public float headOffset = 0.5f;

	private float hpRatio = 1f;

	private bool alive = true;

	private readonly Dictionary<string, string> tagTexts = new Dictionary<string, string>();

	/// <summary>
	/// HP ratio shown (0..1).
	/// </summary>
	public float HpRatio
	{
		get
		{
			return hpRatio;
		}
	}

	/// <summary>
	/// False once the fighter is gone: the HUD hides.
	/// </summary>
	public bool Alive
	{
		get
		{
			return alive;
		}
		set
		{
			alive = value;
			if (!alive)
			{
				gameObject.SetActive(false);
			}
		}
	}

	private void LateUpdate()
	{
		if (charObj == null)
		{
			return;
		}
		Transform point = (charObj.hudPoint != null) ? charObj.hudPoint : null;
		if (point != null)
		{
			transform.position = point.position;
		}
		else
		{
			transform.position = charObj.transform.position + Vector3.up * headOffset;
		}
	}

	/// <summary>
	/// Shows the HP ratio (0..1) on the bar.
	/// </summary>
	public void SetPoint(float ratio)
	{
		hpRatio = Mathf.Clamp01(ratio);
		if (hpBar != null)
		{
			hpBar.fillAmount = hpRatio;
		}
	}

	/// <summary>
	/// A status word (resist, dodge, immune...).
	/// </summary>
	public void AddText(string text, Color color, float delay = 0f, float offsetX = 0f, float offsetY = 0f)
	{
		Show("text", text);
	}

	public void AddDamageText(string text, Color color, float delay = 0f, float offsetX = 0f, float offsetY = 0f)
	{
		Show("damage", text);
	}

	public void AddHealText(string text, Color color, float delay = 0f, float offsetX = 0f, float offsetY = 0f)
	{
		Show("heal", text);
	}

	/// <summary>
	/// A critical skill hit: the damage and the bonus part.
	/// </summary>
	public void AddSkillCirtDmgText(float damage, float addDamage, Color color, float delay = 0f, float offsetX = 0f, float offsetY = 0f)
	{
		string text = Mathf.Abs(Mathf.RoundToInt(damage)).ToString();
		if (addDamage < 0f)
		{
			text = text + "+" + Mathf.Abs(Mathf.RoundToInt(addDamage));
		}
		Show("critical", text);
	}

	public void AddManaText(float mana, Color color, float delay = 0f, float offsetX = 0f, float offsetY = 0f)
	{
		Show("mana", ((mana > 0f) ? "+" : string.Empty) + Mathf.RoundToInt(mana));
	}

	/// <summary>
	/// The name of a skill the fighter uses.
	/// </summary>
	public void AddSkillText(string text, Color color, float delay = 0f, float offsetX = 0f, float offsetY = 0f)
	{
		Show("skill", text);
	}

	public void AddPointText(string text, Color color, float delay = 0f, float offsetX = 0f, float offsetY = 0f)
	{
		Show("point", text);
	}

	/// <summary>
	/// Shows the fighter's point multiplier.
	/// </summary>
	public void AddMulPointText(int mulPoint)
	{
		if (myMultiplyPointText != null)
		{
			myMultiplyPointText.text = "x" + mulPoint;
			myMultiplyPointText.gameObject.SetActive(mulPoint > 1);
		}
		Show("multiplier", "x" + mulPoint);
	}

	/// <summary>
	/// Keeps a labelled text over the fighter (for example a stored amount) until it is removed.
	/// </summary>
	public void SetTagText(string tag, string text)
	{
		tagTexts[tag] = text;
	}

	public void RemoveTagText(string tag)
	{
		tagTexts.Remove(tag);
	}

	/// <summary>
	/// The labelled text, or null.
	/// </summary>
	public string GetTagText(string tag)
	{
		string text;
		tagTexts.TryGetValue(tag, out text);
		return text;
	}

	private void Show(string kind, string text)
	{
		string owner = (charObj != null) ? charObj.name : name;
		DBG.Log(string.Format("[Hud] {0} {1}: {2}", owner, kind, text));
	}
}
