using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a fighter's animation clips, which it loads at run time from Resources (one clip per
/// AnimState name under the fighter's animation folder). It keeps the playing clip's time, runs
/// it at AnimationSpeed, and sends the clip's animation events to the fighter's scripts as the
/// time passes them (a clip without events of its own gets the hit event of its kind: the attack
/// clips send OnAttack, the skill clips OnSkillAuto1/2/3, OnSkillActive and OnSkillFinal, at
/// half their length).
/// </summary>
public class RuntimeAnimAdder : MonoBehaviour
{
	private struct ClipEvent
	{
		public float time;

		public string functionName;

		public int intParameter;
	}

	/// <summary>
	/// Resources folder of the clips; empty uses the fighter's aniPath, then
	/// "Animations/" + the object's name.
	/// </summary>
	public string clipPath = string.Empty;

	/// <summary>
	/// Billboard effect of the fighter (handed over by CharObj); hidden while the fighter lies
	/// dead.
	/// </summary>
	public GameObject billboardEff;

	/// <summary>
	/// Clip length used for a clip that reports none.
	/// </summary>
	public const float DefaultClipLength = 1f;

	private readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();

	private readonly Dictionary<string, List<ClipEvent>> clipEvents = new Dictionary<string, List<ClipEvent>>();

	private string _currentAnimation = string.Empty;

	private float playTime;

	private float speed = 1f;

	private bool looping;

	/// <summary>
	/// Name of the clip playing (empty before the first Play).
	/// </summary>
	public string currentAnimation
	{
		get
		{
			return _currentAnimation;
		}
	}

	/// <summary>
	/// Loads one clip per AnimState name from the fighter's animation folder and returns the
	/// names of the clips found.
	/// </summary>
	public List<string> AddClipsFromResources()
	{
		string path = ResolvePath();
		List<string> names = new List<string>();
		foreach (AnimState state in Enum.GetValues(typeof(AnimState)))
		{
			if (state == AnimState.none || state == AnimState.None || state == AnimState.Idle || state == AnimState.Wait)
			{
				continue;
			}
			string name = EnumNames.GetName(state);
			if (clips.ContainsKey(name))
			{
				names.Add(name);
				continue;
			}
			AnimationClip clip = Resources.Load<AnimationClip>(path + "/" + name);
			if (clip == null)
			{
				continue;
			}
			clips[name] = clip;
			names.Add(name);
		}
		return names;
	}

	/// <summary>
	/// Whether a clip of that name was loaded.
	/// </summary>
	public bool IsAnimClip(string name)
	{
		return !string.IsNullOrEmpty(name) && clips.ContainsKey(name);
	}

	public AnimationClip GetClip(string name)
	{
		AnimationClip clip;
		clips.TryGetValue(name, out clip);
		return clip;
	}

	/// <summary>
	/// Length of the clip in seconds (0 for an unknown clip).
	/// </summary>
	public float GetClipPlayTime(string name)
	{
		if (!IsAnimClip(name))
		{
			return 0f;
		}
		return ClipLength(name);
	}

	/// <summary>
	/// Sets the play speed of the animation (0 holds it still).
	/// </summary>
	public void AnimationSpeed(float animSpeed)
	{
		speed = animSpeed;
	}

	/// <summary>
	/// Plays the clip from its start (fadeLength is the cross-fade time, which does not change
	/// timing) and returns the seconds it takes at the current speed. Without restart a clip that
	/// is already playing goes on.
	/// </summary>
	public float Play(string name, float fadeLength = 0.05f, bool restart = true)
	{
		if (!restart && name == _currentAnimation)
		{
			return RemainingTime();
		}
		StartClip(name, 0f);
		return PlayLength(name);
	}

	/// <summary>
	/// Plays the clip at once, without a cross-fade.
	/// </summary>
	public float PlayNow(string name, float fadeLength = 0f)
	{
		StartClip(name, 0f);
		return PlayLength(name);
	}

	/// <summary>
	/// Plays the clip from normalizedTime (0..1) and returns the share of it still to play.
	/// </summary>
	public float PlayJump(string name, float normalizedTime)
	{
		normalizedTime = Mathf.Clamp01(normalizedTime);
		StartClip(name, normalizedTime * ClipLength(name));
		return 1f - normalizedTime;
	}

	private void Update()
	{
		if (string.IsNullOrEmpty(_currentAnimation) || speed <= 0f)
		{
			return;
		}
		float length = ClipLength(_currentAnimation);
		float from = playTime;
		float to = playTime + Time.deltaTime * speed;
		if (from >= length && !looping)
		{
			return;
		}
		string playing = _currentAnimation;
		FireEvents(playing, from, Mathf.Min(to, length));
		if (playing != _currentAnimation)
		{
			// An event started another clip.
			return;
		}
		if (to >= length && looping)
		{
			to -= length;
			FireEvents(playing, -1f, to);
		}
		playTime = to;
	}

	private void StartClip(string name, float startTime)
	{
		_currentAnimation = name;
		playTime = startTime;
		looping = IsLoopingState(name);
		if (billboardEff != null)
		{
			billboardEff.SetActive(name != EnumNames.GetName(AnimState.die));
		}
		if (startTime <= 0f)
		{
			// Events at the very start of the clip fire when it starts.
			FireEvents(name, -1f, 0f);
		}
	}

	/// <summary>
	/// Sends the events of the clip whose time lies in (from, to].
	/// </summary>
	private void FireEvents(string name, float from, float to)
	{
		List<ClipEvent> events = GetEvents(name);
		for (int i = 0; i < events.Count; i++)
		{
			ClipEvent clipEvent = events[i];
			if (clipEvent.time > from && clipEvent.time <= to)
			{
				SendMessage(clipEvent.functionName, clipEvent.intParameter, SendMessageOptions.DontRequireReceiver);
				if (name != _currentAnimation)
				{
					return;
				}
			}
		}
	}

	private List<ClipEvent> GetEvents(string name)
	{
		List<ClipEvent> events;
		if (clipEvents.TryGetValue(name, out events))
		{
			return events;
		}
		events = new List<ClipEvent>();
		string hitEvent = DefaultHitEvent(name);
		if (hitEvent != null)
		{
			ClipEvent clipEvent = default(ClipEvent);
			clipEvent.time = ClipLength(name) * 0.5f;
			clipEvent.functionName = hitEvent;
			clipEvent.intParameter = 0;
			events.Add(clipEvent);
		}
		clipEvents[name] = events;
		return events;
	}

	/// <summary>
	/// The hit event a clip of that kind sends, or null.
	/// </summary>
	private static string DefaultHitEvent(string name)
	{
		AnimState state;
		if (!Enum.TryParse(name, out state))
		{
			return null;
		}
		switch (state)
		{
		case AnimState.attack:
		case AnimState.attack_active:
		case AnimState.attack1:
		case AnimState.attack2:
		case AnimState.attack3:
			return "OnAttack";
		case AnimState.skill_auto1:
			return "OnSkillAuto1";
		case AnimState.skill_auto2:
			return "OnSkillAuto2";
		case AnimState.skill_auto3:
			return "OnSkillAuto3";
		case AnimState.skill_active:
			return "OnSkillActive";
		case AnimState.skill_final:
			return "OnSkillFinal";
		}
		return null;
	}

	private static bool IsLoopingState(string name)
	{
		AnimState state;
		if (!Enum.TryParse(name, out state))
		{
			return false;
		}
		switch (state)
		{
		case AnimState.stand:
		case AnimState.stand_active:
		case AnimState.stand_pose:
		case AnimState.run:
		case AnimState.run_active:
		case AnimState.stun:
			return true;
		}
		return false;
	}

	private float ClipLength(string name)
	{
		AnimationClip clip = GetClip(name);
		if (clip == null || clip.length <= 0f)
		{
			return DefaultClipLength;
		}
		return clip.length;
	}

	private float PlayLength(string name)
	{
		return ClipLength(name) / ((speed > 0f) ? speed : 1f);
	}

	private float RemainingTime()
	{
		return Mathf.Max(ClipLength(_currentAnimation) - playTime, 0f) / ((speed > 0f) ? speed : 1f);
	}

	private string ResolvePath()
	{
		if (!string.IsNullOrEmpty(clipPath))
		{
			return clipPath;
		}
		CharObj charObj = GetComponent<CharObj>();
		if (charObj != null && !string.IsNullOrEmpty(charObj.aniPath))
		{
			return charObj.aniPath;
		}
		return "Animations/" + gameObject.name.Replace("(Clone)", string.Empty).Trim();
	}
}
