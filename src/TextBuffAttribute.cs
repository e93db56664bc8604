using System;
using UnityEngine;

/// <summary>
/// A buff that shows itself as floating text over its carrier instead of an effect.
/// </summary>
[Serializable]
public class TextBuffAttribute : iBuffAttribute
{
	/// <summary>
	/// The carrier's HUD, where the text appears.
	/// </summary>
	protected HudMgr myHud;

	/// <summary>
	/// Text OnDrawBuff shows.
	/// </summary>
	protected string buffText = string.Empty;

	public TextBuffAttribute(ProtoSkill skill, CharObj caster, CharObj effectTarget)
		: base(skill, caster, effectTarget)
	{
		if (effectTarget != null)
		{
			myHud = effectTarget.myHud;
		}
	}

	/// <summary>
	/// Shows buffText over the carrier.
	/// </summary>
	protected virtual GameObject OnDrawBuff()
	{
		if (myHud != null && !string.IsNullOrEmpty(buffText))
		{
			myHud.AddText(buffText, Color.white, 0f, 0f, 0f);
		}
		return null;
	}
}
