// Stand-in for the HOTween v1 tween library (namespaces Holoville.HOTween, .Core, .Plugins):
// tweens change a named field or property of the target over the engine's frames.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	/// <summary>
	/// Only six of HOTween's ease types exist in this stub; EaseValue treats Linear and any other
	/// value as linear.
	/// </summary>
	public enum EaseType { Linear, EaseInExpo, EaseOutExpo, EaseInOutCirc, EaseInBack, EaseOutBack }

	public enum LoopType { Restart, Yoyo, YoyoInverse }

	public enum TweenType { To, From }

	public class TweenEvent
	{
		public Tweener tween;
		public object[] parms;
	}

	public class TweenParms
	{
		internal List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType ease = EaseType.EaseOutExpo;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal string id;
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
		internal object[] onCompleteParms;

		public TweenParms Prop(string name, object endValue)
		{
			props.Add(new KeyValuePair<string, object>(name, endValue));
			return this;
		}

		public TweenParms Ease(EaseType e)
		{
			ease = e;
			return this;
		}

		public TweenParms Delay(float seconds)
		{
			delay = seconds;
			return this;
		}

		// count -1 loops until the tween is killed.
		public TweenParms Loops(int count, LoopType type)
		{
			loops = count;
			loopType = type;
			return this;
		}

		public TweenParms Id(string name)
		{
			id = name;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback callback)
		{
			onComplete = callback;
			return this;
		}
	}

	// The second OnComplete form is an extension, so that a `delegate { }` (which fits both delegate
	// types) is not ambiguous: it binds to the instance method, `(TweenEvent e) => ...` comes here.
	public static class TweenParmsOnComplete
	{
		public static TweenParms OnComplete(this TweenParms p, TweenDelegate.TweenCallbackWParms callback, params object[] parms)
		{
			p.onCompleteWParms = callback;
			p.onCompleteParms = parms;
			return p;
		}
	}

	public class Tweener
	{
		public bool isComplete;
		internal object target;
		float duration;
		TweenParms parms;
		float elapsed;
		bool started;
		MemberInfo[] members;
		object[] starts;
		object[] ends;

		internal Tweener(object target, TweenType type, float duration, TweenParms parms)
		{
			this.target = target;
			Setup(type, duration, parms);
		}

		void Setup(TweenType type, float duration, TweenParms parms)
		{
			this.duration = duration;
			this.parms = parms;
			elapsed = 0;
			started = false;
			isComplete = false;
			int count = parms.props.Count;
			members = new MemberInfo[count];
			starts = new object[count];
			ends = new object[count];
			for (int i = 0; i < count; i++)
			{
				System.Type t = target.GetType();
				const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
				members[i] = (MemberInfo)t.GetProperty(parms.props[i].Key, flags) ?? t.GetField(parms.props[i].Key, flags);
				if (members[i] == null)
					throw new ArgumentException("HOTween: " + t.Name + " has no field or property " + parms.props[i].Key);
				ends[i] = parms.props[i].Value;
			}
			if (type == TweenType.From)
			{
				// The given values are the start: the current ones become the end, the start is shown at once.
				for (int i = 0; i < count; i++)
				{
					starts[i] = ends[i];
					ends[i] = Get(i);
					Set(i, starts[i]);
				}
				started = true;
			}
		}

		public void Kill()
		{
			HOTween.tweens.Remove(this);
		}

		public void ResetAndChangeParms(TweenType type, float newDuration, TweenParms newParms)
		{
			Setup(type, newDuration, newParms);
			HOTween.Add(this);
		}

		object Get(int i)
		{
			PropertyInfo p = members[i] as PropertyInfo;
			return p != null ? p.GetValue(target) : ((FieldInfo)members[i]).GetValue(target);
		}

		void Set(int i, object value)
		{
			PropertyInfo p = members[i] as PropertyInfo;
			if (p != null)
				p.SetValue(target, value);
			else
				((FieldInfo)members[i]).SetValue(target, value);
		}

		// Advances the tween; true when it has ended.
		internal bool Step(float dt)
		{
			elapsed += dt;
			if (elapsed < parms.delay)
				return false;
			if (!started)
			{
				for (int i = 0; i < starts.Length; i++)
					starts[i] = Get(i);
				started = true;
			}
			float time = duration > 0 ? (elapsed - parms.delay) / duration : float.MaxValue;
			bool yoyo = parms.loopType != LoopType.Restart;
			bool done = parms.loops >= 0 && time >= Math.Max(parms.loops, 1);
			float pos;
			if (done)
				pos = yoyo && parms.loops % 2 == 0 ? 0 : 1;
			else
			{
				int loop = (int)time;
				float frac = time - loop;
				if (yoyo && loop % 2 == 1)
					pos = parms.loopType == LoopType.Yoyo ? EaseValue(1 - frac) : 1 - EaseValue(frac);
				else
					pos = EaseValue(frac);
			}
			for (int i = 0; i < starts.Length; i++)
				Set(i, Lerp(starts[i], ends[i], pos));
			return done;
		}

		internal void Complete()
		{
			isComplete = true;
			if (parms.onComplete != null)
				parms.onComplete();
			if (parms.onCompleteWParms != null)
				parms.onCompleteWParms(new TweenEvent { tween = this, parms = parms.onCompleteParms });
		}

		float EaseValue(float t)
		{
			const float s = 1.70158f;
			switch (parms.ease)
			{
				case EaseType.EaseInExpo: return t <= 0 ? 0 : Mathf.Pow(2, 10 * (t - 1));
				case EaseType.EaseOutExpo: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
				case EaseType.EaseInOutCirc:
					return t < 0.5f ? (1 - Mathf.Sqrt(1 - 4 * t * t)) / 2 : (Mathf.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1) / 2;
				case EaseType.EaseInBack: return t * t * ((s + 1) * t - s);
				case EaseType.EaseOutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
				default: return t;
			}
		}

		static object Lerp(object a, object b, float t)
		{
			if (a is float fa)
				return fa + (Convert.ToSingle(b) - fa) * t;
			if (a is Vector3 v3)
				return v3 + ((Vector3)b - v3) * t;
			if (a is Vector2 v2)
				return v2 + ((Vector2)b - v2) * t;
			if (a is Color ca)
			{
				Color cb = (Color)b;
				return new Color(ca.r + (cb.r - ca.r) * t, ca.g + (cb.g - ca.g) * t, ca.b + (cb.b - ca.b) * t, ca.a + (cb.a - ca.a) * t);
			}
			if (a is Quaternion qa)
			{
				Quaternion qb = (Quaternion)b;
				// Normalised linear interpolation along the shorter arc.
				float sign = qa.x * qb.x + qa.y * qb.y + qa.z * qb.z + qa.w * qb.w < 0 ? -1 : 1;
				float x = qa.x + (sign * qb.x - qa.x) * t, y = qa.y + (sign * qb.y - qa.y) * t;
				float z = qa.z + (sign * qb.z - qa.z) * t, w = qa.w + (sign * qb.w - qa.w) * t;
				float len = Mathf.Sqrt(x * x + y * y + z * z + w * w);
				return new Quaternion(x / len, y / len, z / len, w / len);
			}
			// Vector4, Rect, int and string values are not interpolated in this stub: they keep
			// their start value and jump to the end value when the tween ends, whereas HOTween
			// tweens them through its plugins.
			return t >= 1 ? b : a;
		}
	}

	public static class HOTween
	{
		internal static List<Tweener> tweens = new List<Tweener>();
		static int generation;

		static HOTween()
		{
			StandIns.FrameHook.frame += Update;
		}

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			return Add(new Tweener(target, TweenType.To, duration, parms));
		}

		public static Tweener From(object target, float duration, TweenParms parms)
		{
			return Add(new Tweener(target, TweenType.From, duration, parms));
		}

		// Kills a tweener, or every tween of a target, without calling OnComplete.
		public static int Kill(object targetOrTweener)
		{
			return tweens.RemoveAll(t => t == targetOrTweener || ReferenceEquals(t.target, targetOrTweener));
		}

		/// <summary>
		/// includeNestedTweens is ignored in this stub, which has no sequences; in HOTween it also
		/// returns tweens nested inside Sequences.
		/// </summary>
		public static List<Tweener> GetTweenersByTarget(object target, bool includeNestedTweens)
		{
			return tweens.FindAll(t => ReferenceEquals(t.target, target));
		}

		internal static Tweener Add(Tweener t)
		{
			int g = StandIns.FrameHook.Ensure();
			if (g != generation)
			{
				// The driver was made again (the engine was reset): tweens of the old scene are gone.
				tweens.Clear();
				generation = g;
			}
			if (!tweens.Contains(t))
				tweens.Add(t);
			return t;
		}

		static void Update()
		{
			foreach (Tweener t in tweens.ToArray())
			{
				if (!tweens.Contains(t))
					continue;
				UnityEngine.Object o = t.target as UnityEngine.Object;
				if ((object)o != null && o == null)
				{
					// Target destroyed: the tween ends silently.
					tweens.Remove(t);
					continue;
				}
				if (t.Step(Time.deltaTime))
				{
					tweens.Remove(t);
					t.Complete();
				}
			}
		}
	}
}

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}
}

namespace Holoville.HOTween.Plugins
{
}
