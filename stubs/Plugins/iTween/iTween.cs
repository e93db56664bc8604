// Stand-in for the iTween tweening library (global namespace): MoveTo, RotateTo, ScaleTo and
// ShakePosition with the argument keys the game passes, driven frame by frame through the Unity
// stand-in. Like iTween, each tween is a component on the target that removes itself when done,
// and a new tween of the same kind replaces a running one on that object.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A running tween on its GameObject. Arguments (keys are case-insensitive): "position" /
/// "rotation" (euler angles) / "scale" / "amount" (Vector3, or a Transform for the first three),
/// "time" (seconds, default 1), "delay", "islocal", "easetype" (EaseType or its name) and
/// "ignoretimescale" (real time instead of scaled time).
/// </summary>
public class iTween : MonoBehaviour
{
	/// <summary>Easing curves, as in iTween.</summary>
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInQuart,
		easeOutQuart,
		easeInOutQuart,
		easeInQuint,
		easeOutQuint,
		easeInOutQuint,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeInCirc,
		easeOutCirc,
		easeInOutCirc,
		linear,
		spring,
		easeInBounce,
		easeOutBounce,
		easeInOutBounce,
		easeInBack,
		easeOutBack,
		easeInOutBack,
		easeInElastic,
		easeOutElastic,
		easeInOutElastic,
		punch,
	}

	enum Kind
	{
		Move,
		Rotate,
		Scale,
		Shake,
	}

	Kind m_kind;
	Vector3 m_from;
	Vector3 m_to;
	float m_time;
	float m_delay;
	float m_elapsed;
	bool m_isLocal;
	bool m_ignoreTimeScale;
	EaseType m_easeType;
	bool m_started;
	bool m_done;
	float m_lastRealtime;

	/// <summary>Builds an argument table from alternating keys and values.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Moves the object to "position" over "time".</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move);
	}

	/// <summary>Rotates the object to the euler angles "rotation" over "time".</summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Rotate);
	}

	/// <summary>Scales the object to "scale" over "time".</summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale);
	}

	/// <summary>
	/// Shakes the object's position randomly within "amount", fading out over "time", then puts
	/// it back where it was.
	/// </summary>
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Shake);
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		if (target == null)
			return;
		// Only the keys named on the class are read here. Other keys that iTween accepts, such as
		// "oncomplete", "looptype", "speed" and the single-axis "x", "y" and "z", are ignored. A
		// caller that relies on them gets no completion callback, no looping, and no per-axis
		// targets.
		Hashtable clean = new Hashtable();
		if (args != null)
			foreach (DictionaryEntry entry in args)
				clean[entry.Key.ToString().ToLowerInvariant()] = entry.Value;

		// A new tween of the same kind takes over from a running one.
		foreach (iTween running in target.GetComponents<iTween>())
			if (!running.m_done && running.m_kind == kind)
				running.Finish(kind == Kind.Shake);

		iTween tween = target.AddComponent<iTween>();
		tween.m_kind = kind;
		tween.m_time = Math.Max(0f, GetFloat(clean, "time", 1f));
		tween.m_delay = Math.Max(0f, GetFloat(clean, "delay", 0f));
		tween.m_isLocal = GetBool(clean, "islocal", false);
		tween.m_ignoreTimeScale = GetBool(clean, "ignoretimescale", false);
		tween.m_easeType = GetEase(clean, kind == Kind.Shake ? EaseType.linear : EaseType.easeOutExpo);
		switch (kind)
		{
			case Kind.Move:
				tween.m_to = GetVector(clean, "position", tween.m_isLocal, Kind.Move, target.transform.localPosition);
				break;
			case Kind.Rotate:
				tween.m_to = GetVector(clean, "rotation", tween.m_isLocal, Kind.Rotate, target.transform.localEulerAngles);
				break;
			case Kind.Scale:
				tween.m_to = GetVector(clean, "scale", true, Kind.Scale, target.transform.localScale);
				break;
			case Kind.Shake:
				tween.m_to = GetVector(clean, "amount", true, Kind.Shake, Vector3.zero);
				break;
		}
		tween.m_lastRealtime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		if (m_done)
			return;
		float now = Time.realtimeSinceStartup;
		float step = m_ignoreTimeScale ? now - m_lastRealtime : Time.deltaTime;
		m_lastRealtime = now;

		if (m_delay > 0f)
		{
			m_delay -= step;
			if (m_delay > 0f)
				return;
			step = -m_delay;
		}

		if (!m_started)
		{
			m_started = true;
			m_from = Current();
			if (m_kind == Kind.Rotate)
			{
				// Turn the short way round, as iTween does.
				m_to = new Vector3(m_from.x + Mathf.DeltaAngle(m_from.x, m_to.x), m_from.y + Mathf.DeltaAngle(m_from.y, m_to.y), m_from.z + Mathf.DeltaAngle(m_from.z, m_to.z));
			}
		}

		m_elapsed += step;
		float percentage = m_time <= 0f ? 1f : Mathf.Clamp01(m_elapsed / m_time);
		Apply(percentage);
		if (percentage >= 1f)
			Finish(false);
	}

	void Apply(float percentage)
	{
		if (m_kind == Kind.Shake)
		{
			if (percentage >= 1f)
			{
				Set(m_from);
				return;
			}
			float fade = 1f - percentage;
			Vector3 offset = new Vector3(
				UnityEngine.Random.Range(-m_to.x, m_to.x) * fade,
				UnityEngine.Random.Range(-m_to.y, m_to.y) * fade,
				UnityEngine.Random.Range(-m_to.z, m_to.z) * fade);
			Set(m_from + offset);
			return;
		}
		float eased = Ease(m_easeType, percentage);
		Set(new Vector3(
			m_from.x + (m_to.x - m_from.x) * eased,
			m_from.y + (m_to.y - m_from.y) * eased,
			m_from.z + (m_to.z - m_from.z) * eased));
	}

	Vector3 Current()
	{
		Transform t = transform;
		switch (m_kind)
		{
			case Kind.Move:
				return m_isLocal ? t.localPosition : t.position;
			case Kind.Rotate:
				return m_isLocal ? t.localEulerAngles : t.eulerAngles;
			case Kind.Scale:
				return t.localScale;
			default:
				return m_isLocal ? t.localPosition : t.position;
		}
	}

	void Set(Vector3 value)
	{
		Transform t = transform;
		switch (m_kind)
		{
			case Kind.Move:
			case Kind.Shake:
				if (m_isLocal)
					t.localPosition = value;
				else
					t.position = value;
				break;
			case Kind.Rotate:
				if (m_isLocal)
					t.localEulerAngles = value;
				else
					t.eulerAngles = value;
				break;
			case Kind.Scale:
				t.localScale = value;
				break;
		}
	}

	/// <summary>Ends the tween; a replaced shake puts the object back first.</summary>
	void Finish(bool restore)
	{
		if (m_done)
			return;
		if (restore && m_started)
			Set(m_from);
		m_done = true;
		Destroy(this);
	}

	static float GetFloat(Hashtable args, string key, float fallback)
	{
		object value = args[key];
		if (value == null)
			return fallback;
		return Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	static bool GetBool(Hashtable args, string key, bool fallback)
	{
		object value = args[key];
		if (value == null)
			return fallback;
		return Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	static EaseType GetEase(Hashtable args, EaseType fallback)
	{
		object value = args["easetype"];
		if (value is EaseType)
			return (EaseType)value;
		string name = value as string;
		EaseType parsed;
		if (name != null && Enum.TryParse(name, true, out parsed))
			return parsed;
		return fallback;
	}

	static Vector3 GetVector(Hashtable args, string key, bool isLocal, Kind kind, Vector3 fallback)
	{
		object value = args[key];
		if (value is Vector3)
			return (Vector3)value;
		Transform other = value as Transform;
		if (other != null)
		{
			switch (kind)
			{
				case Kind.Move:
					return isLocal ? other.localPosition : other.position;
				case Kind.Rotate:
					return isLocal ? other.localEulerAngles : other.eulerAngles;
				default:
					return other.localScale;
			}
		}
		return fallback;
	}

	/// <summary>The easing curves (t from 0 to 1, result 0 to 1 apart from overshoots).</summary>
	static float Ease(EaseType type, float t)
	{
		const float pi = (float)Math.PI;
		switch (type)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return -t * (t - 2f);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: { float u = t - 1f; return u * u * u + 1f; }
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
			case EaseType.easeInQuart: return t * t * t * t;
			case EaseType.easeOutQuart: { float u = t - 1f; return 1f - u * u * u * u; }
			case EaseType.easeInOutQuart: { if (t < 0.5f) return 8f * t * t * t * t; float u = t - 1f; return 1f - 8f * u * u * u * u; }
			case EaseType.easeInQuint: return t * t * t * t * t;
			case EaseType.easeOutQuint: { float u = t - 1f; return 1f + u * u * u * u * u; }
			case EaseType.easeInOutQuint: { if (t < 0.5f) return 16f * t * t * t * t * t; float u = t - 1f; return 1f + 16f * u * u * u * u * u; }
			case EaseType.easeInSine: return 1f - (float)Math.Cos(t * pi / 2f);
			case EaseType.easeOutSine: return (float)Math.Sin(t * pi / 2f);
			case EaseType.easeInOutSine: return -0.5f * ((float)Math.Cos(pi * t) - 1f);
			case EaseType.easeInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
			case EaseType.easeInOutExpo:
				if (t <= 0f || t >= 1f) return t;
				return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
			case EaseType.easeInCirc: return 1f - (float)Math.Sqrt(1f - t * t);
			case EaseType.easeOutCirc: { float u = t - 1f; return (float)Math.Sqrt(1f - u * u); }
			case EaseType.easeInOutCirc:
				return t < 0.5f ? 0.5f * (1f - (float)Math.Sqrt(1f - 4f * t * t)) : 0.5f * ((float)Math.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f);
			case EaseType.spring:
				return (float)((Math.Sin(t * pi * (0.2f + 2.5f * t * t * t)) * Math.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t)));
			case EaseType.easeInBounce: return 1f - Bounce(1f - t);
			case EaseType.easeOutBounce: return Bounce(t);
			case EaseType.easeInOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2f * t)) * 0.5f : Bounce(2f * t - 1f) * 0.5f + 0.5f;
			case EaseType.easeInBack: { const float s = 1.70158f; return t * t * ((s + 1f) * t - s); }
			case EaseType.easeOutBack: { const float s = 1.70158f; float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
			case EaseType.easeInOutBack:
			{
				const float s = 1.70158f * 1.525f;
				if (t < 0.5f) { float u = 2f * t; return 0.5f * (u * u * ((s + 1f) * u - s)); }
				float v = 2f * t - 2f;
				return 0.5f * (v * v * ((s + 1f) * v + s) + 2f);
			}
			case EaseType.easeInElastic:
				if (t <= 0f || t >= 1f) return t;
				return -(float)(Math.Pow(2, 10 * (t - 1f)) * Math.Sin((t - 1.075f) * 2f * pi / 0.3f));
			case EaseType.easeOutElastic:
				if (t <= 0f || t >= 1f) return t;
				return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075f) * 2f * pi / 0.3f)) + 1f;
			case EaseType.easeInOutElastic:
				if (t <= 0f || t >= 1f) return t;
				if (t < 0.5f) return -0.5f * (float)(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125f) * pi / 4.5f));
				return (float)(Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125f) * pi / 4.5f)) * 0.5f + 1f;
			case EaseType.punch:
				// Goes out and comes back: ends where it started.
				if (t <= 0f || t >= 1f) return 0f;
				return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075f) * 2f * pi / 0.3f));
			default:
				return t;
		}
	}

	static float Bounce(float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
