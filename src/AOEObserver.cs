using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the area effects (lasting bullets) in the field, each with the remove action that ends
/// it, so a skill or the end of a round can clear them. A new area effect alerts the other side's
/// fighters (ReceiveAlertToAoE), a clear tells them (ReceiveAllClearedAoE).
/// </summary>
public class AOEObserver
{
	private class Entry
	{
		public int key;

		public BulletBase.removeAction action;

		public CharObj owner;
	}

	private static AOEObserver s_Instance;

	private readonly List<Entry> entries = new List<Entry>();

	public static AOEObserver Instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = new AOEObserver();
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// Number of area effects in the field.
	/// </summary>
	public int Count
	{
		get
		{
			return entries.Count;
		}
	}

	/// <summary>
	/// Registers an area effect under key (BulletObserverEnum.BulletObserver); a null action has
	/// nothing to end and is not kept.
	/// </summary>
	public void FillNewAOE(int key, BulletBase.removeAction action)
	{
		if (action == null)
		{
			return;
		}
		Entry entry = new Entry();
		entry.key = key;
		entry.action = action;
		entry.owner = FindOwner(action);
		entries.Add(entry);
		if (entry.owner != null)
		{
			Notify(!entry.owner.IsPlayer(), "ReceiveAlertToAoE");
		}
	}

	/// <summary>
	/// Ends every area effect (end of a round or of the battle).
	/// </summary>
	public void RemoveAll()
	{
		List<Entry> removed = new List<Entry>(entries);
		entries.Clear();
		for (int i = 0; i < removed.Count; i++)
		{
			Invoke(removed[i]);
		}
		if (removed.Count > 0)
		{
			Notify(true, "ReceiveAllClearedAoE");
			Notify(false, "ReceiveAllClearedAoE");
		}
	}

	/// <summary>
	/// Ends, each with ratio percent chance, the area effects of the side opposite to isPlayer
	/// (the clearing fighter's side); tells that fighter's side when none of them is left.
	/// </summary>
	public void RemoveAll(bool isPlayer, float ratio)
	{
		for (int i = entries.Count - 1; i >= 0; i--)
		{
			if (i >= entries.Count)
			{
				continue;
			}
			Entry entry = entries[i];
			if (entry.owner == null || entry.owner.IsPlayer() == isPlayer)
			{
				continue;
			}
			if (ratio < 100f && ratio < UnityEngine.Random.Range(0f, 100f))
			{
				continue;
			}
			entries.RemoveAt(i);
			Invoke(entry);
		}
		for (int i = 0; i < entries.Count; i++)
		{
			if (entries[i].owner != null && entries[i].owner.IsPlayer() != isPlayer)
			{
				return;
			}
		}
		Notify(isPlayer, "ReceiveAllClearedAoE");
	}

	private static void Invoke(Entry entry)
	{
		try
		{
			entry.action();
		}
		catch (Exception e)
		{
			DBG.LogWarning("AOE remove failed: " + e.Message);
		}
	}

	private static CharObj FindOwner(BulletBase.removeAction action)
	{
		object target = action.Target;
		CharObj owner = target as CharObj;
		if (owner != null)
		{
			return owner;
		}
		BulletBase bullet = target as BulletBase;
		if (bullet != null)
		{
			return bullet.attacker;
		}
		Component component = target as Component;
		if (component != null)
		{
			return component.GetComponentInParent<CharObj>();
		}
		return null;
	}

	/// <summary>
	/// Sends message to the living fighters of the player's side (toPlayer) or the monsters'.
	/// </summary>
	private static void Notify(bool toPlayer, string message)
	{
		if (BattleMgr.s_Instance == null)
		{
			return;
		}
		CharObj[] list = toPlayer ? BattleMgr.s_Instance.m_HeroCharList : BattleMgr.s_Instance.m_EnemyCharList;
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Length; i++)
		{
			if (CharObj.IsActiveChar(list[i]))
			{
				list[i].SendMessage(message, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
