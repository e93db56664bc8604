/*
 * Keeps per-key stacks of inactive effect instances for battles, plus camera helpers for shaking,
 * the victory pose and cycling the view, and a flag for showing the finish. Get looks up the stack
 * for an effect key, creates and fills it on first use through Resist and Allock, then pops an
 * instance and attaches it to its owner. Each instance holds ReleaseObject as its release
 * callback, which deactivates it and pushes it back onto the stack for its key. Prefabs are cached
 * in a second map, so each key is loaded from Resources or supplied by the caller only once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Locus.NetMessage;

public partial class BattleMgr : MonoBehaviour
{
	private enum eCameraMoveType
	{
		Stop,
		Wait,
		Move
	}

	public class VFXPool
	{
		private short count;

		/// <summary>
		/// Maps an effect key to its stack of idle instances; a key is only present after Resist
		/// has run for it.
		/// </summary>
		private Dictionary<string, Stack<ReUseVFX>> container;

		/// <summary>
		/// Prefab cache, keyed by load path or by prefab name, so later allocations for the same
		/// key skip Resources.Load.
		/// </summary>
		private Dictionary<string, GameObject> resources;

		public VFXPool()
		{
			this.container = new Dictionary<string, Stack<ReUseVFX>>();
			this.resources = new Dictionary<string, GameObject>();
		}

		/// <summary>
		/// Creates the stack for a new key and seeds it with one instance; Dictionary.Add throws on
		/// a duplicate, so callers only reach this when the key is absent.
		/// </summary>
		private void Resist(string key, CharObj owner, bool _withDead, float time)
		{
			Stack<ReUseVFX> stack = new Stack<ReUseVFX>();
			this.container.Add(key, stack);
			this.Allock(stack, key, owner, _withDead, time);
		}

		/// <summary>
		/// Caches the given prefab under its name before allocating, so Allock finds it in the
		/// cache and never tries to load by that name.
		/// </summary>
		private void Resist(GameObject preResource, CharObj owner, bool _withDead, float time)
		{
			Stack<ReUseVFX> stack = new Stack<ReUseVFX>();
			this.container.Add(preResource.name, stack);
			if (!this.resources.ContainsKey(preResource.name))
			{
				this.resources.Add(preResource.name, preResource);
			}
			this.Allock(stack, preResource.name, owner, _withDead, time);
		}

		private void Resist(GameObject preResource, CharObj owner, Transform bone, bool _withDead, float time)
		{
			Stack<ReUseVFX> stack = new Stack<ReUseVFX>();
			this.container.Add(preResource.name, stack);
			if (!this.resources.ContainsKey(preResource.name))
			{
				this.resources.Add(preResource.name, preResource);
			}
			this.Allock(stack, preResource.name, owner, bone, _withDead, time);
		}

		private void Resist(string key, CharObj owner, Transform bone, bool _withDead, float time)
		{
			Stack<ReUseVFX> stack = new Stack<ReUseVFX>();
			this.container.Add(key, stack);
			this.Allock(stack, key, owner, bone, _withDead, time);
		}

		/// <summary>
		/// Builds one inactive instance and pushes it; if no prefab can be found it returns without
		/// pushing, which Get detects by the stack still being empty.
		/// </summary>
		private void Allock(Stack<ReUseVFX> pool, string pathKey, CharObj owner, bool withDead, float time)
		{
			GameObject vfxPrefab = null;
			if (this.resources.ContainsKey(pathKey))
			{
				this.resources.TryGetValue(pathKey, out vfxPrefab);
			}
			else
			{
				// Keys containing "/Effect/" after the start are treated as full paths:
				// "Prefabs/Effect/Hit" is loaded as is, while "Hit" or "/Effect/Hit" (match at
				// index 0) become "Prefabs/Effect/Hit" or "Prefabs/Effect//Effect/Hit".
				if (pathKey.IndexOf("/Effect/") > 0)
				{
					vfxPrefab = (Resources.Load("" + pathKey) as GameObject);
				}
				else
				{
					vfxPrefab = (Resources.Load("Prefabs/Effect/" + pathKey) as GameObject);
				}
				if (vfxPrefab == null)
				{
					DBG.LogError("Not found VFX resource prefab: " + pathKey);
					return;
				}
				this.resources.Add(pathKey, vfxPrefab);
			}
			if (vfxPrefab == null)
			{
				DBG.Log("Not found resource prefab : " + pathKey);
				return;
			}
			GameObject vfxObject = null;
			if (owner != null)
			{
				vfxObject = (UnityEngine.Object.Instantiate(vfxPrefab, owner.transform.position, owner.transform.rotation) as GameObject);
			}
			else
			{
				vfxObject = (UnityEngine.Object.Instantiate(vfxPrefab, Vector3.zero, Quaternion.identity) as GameObject);
			}
			vfxObject.transform.localScale = Vector3.one;
			if (owner != null)
			{
				Fx_ParentDummy fx_ParentDummy = vfxObject.GetComponent<Fx_ParentDummy>();
				if (fx_ParentDummy == null)
				{
					fx_ParentDummy = vfxObject.AddComponent<Fx_ParentDummy>();
				}
			}
			// The key lets ReleaseObject find the matching stack, and the callback returns the
			// instance to this pool.
			ReUseVFX reUseVFX = vfxObject.AddComponent<ReUseVFX>();
			reUseVFX.key = pathKey;
			reUseVFX.withDead = withDead;
			reUseVFX.releaseAction = new Action<ReUseVFX>(this.ReleaseObject);
			// Instances stay inactive while pooled; Get activates them when handed out.
			vfxObject.SetActive(false);
			pool.Push(reUseVFX);
		}

		private void Allock(Stack<ReUseVFX> pool, string pathKey, CharObj owner, Transform bone, bool withDead, float time)
		{
			GameObject vfxPrefab = null;
			if (this.resources.ContainsKey(pathKey))
			{
				this.resources.TryGetValue(pathKey, out vfxPrefab);
			}
			else
			{
				if (pathKey.IndexOf("/Effect/") > 0)
				{
					vfxPrefab = (Resources.Load("" + pathKey) as GameObject);
				}
				else
				{
					vfxPrefab = (Resources.Load("Prefabs/Effect/" + pathKey) as GameObject);
				}
				if (vfxPrefab == null)
				{
					DBG.LogError("Not found VFX resource prefab");
					return;
				}
				this.resources.Add(pathKey, vfxPrefab);
			}
			if (vfxPrefab == null)
			{
				DBG.Log("Not found resource prefab : " + pathKey);
				return;
			}
			// Unlike the owner overload, this one spawns at the bone's position with no rotation.
			GameObject vfxObject = UnityEngine.Object.Instantiate(vfxPrefab, bone.position, Quaternion.identity) as GameObject;
			vfxObject.transform.localScale = Vector3.one;
			if (owner != null)
			{
				Fx_ParentDummy fx_ParentDummy = vfxObject.GetComponent<Fx_ParentDummy>();
				if (fx_ParentDummy == null)
				{
					fx_ParentDummy = vfxObject.AddComponent<Fx_ParentDummy>();
				}
			}
			ReUseVFX reUseVFX = vfxObject.AddComponent<ReUseVFX>();
			reUseVFX.key = pathKey;
			reUseVFX.withDead = withDead;
			reUseVFX.releaseAction = new Action<ReUseVFX>(this.ReleaseObject);
			vfxObject.SetActive(false);
			pool.Push(reUseVFX);
		}

		/// <summary>
		/// Preloads a prefab by its exact path, with no prefix added, so a later Get with the same
		/// string finds it in the cache; returns false when the load fails.
		/// </summary>
		public bool UseRequest(string vfxPath)
		{
			if (!this.resources.ContainsKey(vfxPath))
			{
				GameObject gameObject = Resources.Load(vfxPath) as GameObject;
				if (gameObject == null)
				{
					DBG.LogError("Not found VFX resource prefab: " + vfxPath);
					return false;
				}
				this.resources.Add(vfxPath, gameObject);
			}
			return true;
		}

		public ReUseVFX Get(string vfxName, CharObj owner, bool withDead, float time = 1f)
		{
			Stack<ReUseVFX> stack = null;
			if (!this.container.ContainsKey(vfxName))
			{
				this.Resist(vfxName, owner, withDead, time);
			}
			this.container.TryGetValue(vfxName, out stack);
			if (stack != null)
			{
				// An empty stack means every instance is in use, so one more is created on demand.
				if (stack.Count <= 0)
				{
					this.Allock(stack, vfxName, owner, withDead, time);
				}
				// Still empty means the prefab could not be loaded; removing the key lets the next
				// call try again instead of reusing an empty stack.
				if (stack.Count <= 0)
				{
					this.container.Remove(vfxName);
					return null;
				}
				ReUseVFX reUseVFX = stack.Pop();
				if (reUseVFX == null)
				{
					DBG.LogError("ReUseVFX1 Error : " + owner.name + " : " + vfxName);
				}
				reUseVFX.gameObject.SetActive(true);
				if (owner != null)
				{
					reUseVFX.ChangeOwner(owner, null);
				}
				// Time is set after activation and owner assignment on each handout, since pooled
				// instances keep values from their last use.
				reUseVFX.Time = time;
				return reUseVFX;
			}
			return null;
		}

		/// <summary>
		/// Same flow as the string overload, but the key is the prefab's name and the prefab comes
		/// from the caller.
		/// </summary>
		public ReUseVFX Get(GameObject preResource, CharObj owner, bool withDead, float time = 1f)
		{
			Stack<ReUseVFX> stack = null;
			if (!this.container.ContainsKey(preResource.name))
			{
				this.Resist(preResource, owner, withDead, time);
			}
			this.container.TryGetValue(preResource.name, out stack);
			if (stack != null)
			{
				if (stack.Count <= 0)
				{
					this.Allock(stack, preResource.name, owner, withDead, time);
				}
				ReUseVFX reUseVFX = stack.Pop();
				if (reUseVFX == null)
				{
					DBG.LogError("ReUseVFX2 Error : " + owner.name + " : " + preResource.name);
				}
				reUseVFX.gameObject.SetActive(true);
				if (owner != null)
				{
					reUseVFX.ChangeOwner(owner, null);
				}
				reUseVFX.Time = time;
				return reUseVFX;
			}
			return null;
		}

		public ReUseVFX Get(GameObject preResource, CharObj owner, Transform bone, bool withDead, float time = 1f)
		{
			Stack<ReUseVFX> stack = null;
			if (!this.container.ContainsKey(preResource.name))
			{
				this.Resist(preResource, owner, bone, withDead, time);
			}
			this.container.TryGetValue(preResource.name, out stack);
			if (stack != null)
			{
				if (stack.Count <= 0)
				{
					this.Allock(stack, preResource.name, owner, bone, withDead, time);
				}
				// If the popped entry is null, a fresh instance is built and popped in its place.
				ReUseVFX reUseVFX = stack.Pop();
				if (reUseVFX == null)
				{
					this.Allock(stack, preResource.name, owner, bone, withDead, time);
					reUseVFX = stack.Pop();
				}
				if (reUseVFX == null)
				{
					DBG.LogError("ReUseVFX3 Error : " + owner.name + " : " + preResource.name);
				}
				reUseVFX.gameObject.SetActive(true);
				if (owner != null)
				{
					// Passing the bone lets the effect follow that transform rather than the
					// owner's root.
					reUseVFX.ChangeOwner(owner, bone);
				}
				reUseVFX.Time = time;
				return reUseVFX;
			}
			return null;
		}

		/// <summary>
		/// Called through releaseAction; expects the instance's key to still be in the container.
		/// </summary>
		public void ReleaseObject(ReUseVFX finishObject)
		{
			if (finishObject.gameObject.activeInHierarchy)
			{
				finishObject.gameObject.SetActive(false);
			}
			Stack<ReUseVFX> stack = this.container[finishObject.key];
			// The Contains check keeps a repeated release from putting the same instance in the
			// stack twice.
			if (!stack.Contains(finishObject))
			{
				stack.Push(finishObject);
			}
		}

		/// <summary>
		/// Empties both maps, so later Get calls reload prefabs and build new stacks.
		/// </summary>
		public void Destroy()
		{
			this.container.Clear();
			this.resources.Clear();
		}
	}

	public void ShakeCamera(bool bMax)
	{
		// Shaking is skipped when the player's shake setting is off and in dragon battles.
		if (!EpicTales.s_Instance.m_bCameraShake)
		{
			return;
		}
		if (EpicTales.s_Instance != null && IsDragonBattle())
		{
			return;
		}
		// Strong shake moves up to 0.7 units for 0.5 s, light shake 0.5 units for 0.2 s; both
		// ignore time scale so they still play while the game is slowed.
		if (bMax)
		{
			iTween.ShakePosition(Camera.main.gameObject, iTween.Hash(new object[]
			{
				"amount",
				Vector3.one * 0.7f,
				"time",
				0.5f,
				"ignoretimescale",
				true
			}));
		}
		else
		{
			iTween.ShakePosition(Camera.main.gameObject, iTween.Hash(new object[]
			{
				"amount",
				Vector3.one * 0.5f,
				"time",
				0.2f,
				"ignoretimescale",
				true
			}));
		}
	}

	public Renderer GetRendBg()
	{
		return this.rendBg;
	}

	public void SetVictoryBg()
	{
		// Arena and HeroStory stages keep their normal background and camera at victory.
		if (EpicTales.s_Instance.stageInfo.stageType != eStageType.Arena && EpicTales.s_Instance.stageInfo.stageType != eStageType.HeroStory)
		{
			this.rendBg.gameObject.SetActive(false);
			// Swaps the battle background for a child effect object of the camera and moves the
			// camera to its victory position and rotation.
			Camera.main.gameObject.transform.FindChild("Test_Background_Effect").gameObject.SetActive(true);
			Camera.main.gameObject.transform.localPosition = this.cameraVictoryPos;
			Camera.main.gameObject.transform.localRotation = Quaternion.Euler(this.cameraVictoryRot);
		}
	}

	public void ViewChange()
	{
		// Cycles through three views: 0 → 1 → 2 → 0, with 2 going to 3 and wrapping to 0;
		// cameraLocalPos and cameraLocalRot must hold at least three entries.
		this.m_iBattleViewType++;
		if (this.m_iBattleViewType >= 3)
		{
			this.m_iBattleViewType = 0;
		}
		// Saves the choice so the view persists between sessions.
		PlayerPrefsMgr.SaveValue("BattleViewType", this.m_iBattleViewType);
		iTween.MoveTo(Camera.main.gameObject, iTween.Hash(new object[]
		{
			"position",
			this.cameraLocalPos[this.m_iBattleViewType],
			"time",
			0.2f,
			"islocal",
			true,
			"easetype",
			iTween.EaseType.easeInQuad,
			"ignoretimescale",
			true
		}));
		iTween.RotateTo(Camera.main.gameObject, iTween.Hash(new object[]
		{
			"rotation",
			this.cameraLocalRot[this.m_iBattleViewType],
			"time",
			0.2f,
			"islocal",
			true,
			"easetype",
			iTween.EaseType.easeInQuad,
			"ignoretimescale",
			true
		}));
	}

	public bool bShowFinish
	{
		get
		{
			// Outside SimulationScene this is always true; inside it, _bShowFinish decides.
			return !SceneDefine.IsScene("SimulationScene") || this._bShowFinish;
		}
	}
}
