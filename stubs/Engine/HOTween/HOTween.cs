// Stand-in for the HOTween tween engine (Holoville.HOTween): tweens a property or field by name, advanced once a frame,
// with eases, delay, loops, pause, ids, time-scale independent updates and callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum UpdateType { Update, LateUpdate, TimeScaleIndependentUpdate }
	public enum LoopType { Restart, Yoyo }
	/// <summary>
	/// Only some of HOTween's ease types are defined here.
	/// </summary>
	public enum EaseType
	{
		Linear, EaseInSine, EaseInOutSine, EaseInQuad, EaseOutQuad, EaseInOutQuad, EaseOutCubic,
		EaseInQuart, EaseOutQuart, EaseInOutQuart, EaseInQuint, EaseOutQuint, EaseInOutCirc, EaseOutElastic, EaseOutBack, EaseInOutBack
	}

	public static class HOTween
	{
		internal static readonly List<ABSTweenComponent> Tweens = new List<ABSTweenComponent>();

		/// <summary>
		/// Every tween advances in one late-update pass, including those of the Update type, which
		/// HOTween advances in Update.
		/// </summary>
		static HOTween() { EngineHost.LateUpdaters.Add(Update); }

		/// <summary>
		/// Empty here; HOTween's Init creates the instance that runs its tweens and sets whether
		/// the overwrite manager is allowed.
		/// </summary>
		public static void Init(bool permanentInstance, bool renameInstanceToCountTweens, bool allowOverwriteManager) { }
		/// <summary>
		/// Empty here, so tweens of the same property of a target all keep running; HOTween's
		/// overwrite manager, when enabled, stops the older tween on that property.
		/// </summary>
		public static void EnableOverwriteManager(bool logWarnings = true) { }

		public static Tweener To(object target, float duration, TweenParms parms) { return Add(new Tweener(target, duration, parms, false)); }
		public static Tweener From(object target, float duration, TweenParms parms) { return Add(new Tweener(target, duration, parms, true)); }

		static Tweener Add(Tweener t)
		{
			Tweens.Add(t);
			t.Startup();
			return t;
		}
		internal static void Register(ABSTweenComponent t) { if (!Tweens.Contains(t)) Tweens.Add(t); }

		public static int Kill(int intId) { return Kill(t => t.intId == intId); }
		public static int Kill(object target) { return Kill(t => t.HasTarget(target)); }
		static int Kill(Func<ABSTweenComponent, bool> match)
		{
			ABSTweenComponent[] found = Tweens.Where(match).ToArray();
			foreach (ABSTweenComponent t in found) t.Kill();
			return found.Length;
		}

		public static int Complete(int intId) { return Complete(t => t.intId == intId); }
		public static int Complete(object target) { return Complete(t => t.HasTarget(target)); }
		static int Complete(Func<ABSTweenComponent, bool> match)
		{
			ABSTweenComponent[] found = Tweens.Where(match).ToArray();
			foreach (ABSTweenComponent t in found) t.Complete();
			return found.Length;
		}

		static void Update()
		{
			foreach (ABSTweenComponent t in Tweens.ToArray()) {
				if (t.destroyed) continue;
				try {
					t.Update(t.updateType == UpdateType.TimeScaleIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
				} catch (Exception e) {
					Debug.LogException(e); // As a failing tween does: logged, and killed
					t.Kill();
				}
			}
			Tweens.RemoveAll(t => t.destroyed);
		}

		/// <summary>The eased position (0 to 1, or past it for elastic and back eases) at the given time.</summary>
		internal static float Ease(EaseType ease, AnimationCurve curve, float t, float d, float amplitude, float period)
		{
			if (d <= 0) return 1;
			if (curve != null) return curve.Evaluate(Mathf.Clamp01(t / d));
			float x = Mathf.Clamp01(t / d);
			const float back = 1.70158f;
			switch (ease) {
				case EaseType.EaseInSine: return 1 - Mathf.Cos(x * Mathf.PI / 2);
				case EaseType.EaseInOutSine: return -(Mathf.Cos(Mathf.PI * x) - 1) / 2;
				case EaseType.EaseInQuad: return x * x;
				case EaseType.EaseOutQuad: return 1 - (1 - x) * (1 - x);
				case EaseType.EaseInOutQuad: return InOut(x, 2);
				case EaseType.EaseOutCubic: return 1 - Mathf.Pow(1 - x, 3);
				case EaseType.EaseInQuart: return Mathf.Pow(x, 4);
				case EaseType.EaseOutQuart: return 1 - Mathf.Pow(1 - x, 4);
				case EaseType.EaseInOutQuart: return InOut(x, 4);
				case EaseType.EaseInQuint: return Mathf.Pow(x, 5);
				case EaseType.EaseOutQuint: return 1 - Mathf.Pow(1 - x, 5);
				case EaseType.EaseInOutCirc: return x < 0.5f ? (1 - Mathf.Sqrt(1 - 4 * x * x)) / 2 : (Mathf.Sqrt(1 - (-2 * x + 2) * (-2 * x + 2)) + 1) / 2;
				case EaseType.EaseOutElastic: return Elastic(x, amplitude, period);
				case EaseType.EaseOutBack: return 1 + (x - 1) * (x - 1) * ((back + 1) * (x - 1) + back);
				case EaseType.EaseInOutBack: return x < 0.5f ? 2 * x * x * ((back * 1.525f + 1) * 2 * x - back * 1.525f) : 1 + 2 * (x - 1) * (x - 1) * ((back * 1.525f + 1) * 2 * (x - 1) + back * 1.525f);
				default: return x;
			}
		}
		static float InOut(float x, float p) { return x < 0.5f ? Mathf.Pow(2 * x, p) / 2 : 1 - Mathf.Pow(-2 * x + 2, p) / 2; }
		static float Elastic(float x, float amplitude, float period)
		{
			if (x <= 0 || x >= 1) return Mathf.Clamp01(x);
			float p = period > 0 ? period : 0.3f, a = Mathf.Max(amplitude, 1);
			float s = p / (2 * Mathf.PI) * Mathf.Asin(1 / a);
			return a * Mathf.Pow(2, -10 * x) * Mathf.Sin((x - s) * (2 * Mathf.PI) / p) + 1;
		}
	}

	/// <summary>Settings shared by tweens and sequences.</summary>
	public abstract class ABSTweenComponentParms<T> where T : ABSTweenComponentParms<T>
	{
		internal int intId = -1, loops = 1;
		internal float delay;
		internal bool autoKill = true, paused;
		internal LoopType loopType;
		internal UpdateType updateType;
		internal TweenDelegate.TweenCallback onUpdate, onComplete, onRewinded, onPlay;

		public T IntId(int p_intId) { intId = p_intId; return (T)this; }
		public T Delay(float p_delay) { delay = p_delay; return (T)this; }
		public T AutoKill(bool p_active) { autoKill = p_active; return (T)this; }
		public T Pause() { paused = true; return (T)this; }
		public T Pause(bool p_pause) { paused = p_pause; return (T)this; }
		public T Loops(int p_loops) { return Loops(p_loops, LoopType.Restart); }
		public T Loops(int p_loops, LoopType p_loopType) { loops = p_loops; loopType = p_loopType; return (T)this; }
		public T UpdateType(UpdateType p_updateType) { updateType = p_updateType; return (T)this; }
		public T OnUpdate(TweenDelegate.TweenCallback f) { onUpdate = f; return (T)this; }
		public T OnComplete(TweenDelegate.TweenCallback f) { onComplete = f; return (T)this; }
		public T OnRewinded(TweenDelegate.TweenCallback f) { onRewinded = f; return (T)this; }
		public T OnPlay(TweenDelegate.TweenCallback f) { onPlay = f; return (T)this; }
	}

	public class TweenParms : ABSTweenComponentParms<TweenParms>
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal readonly List<bool> relatives = new List<bool>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal AnimationCurve easeCurve;
		internal float amplitude, period;

		public TweenParms Prop(string p_propName, object p_endVal) { return Prop(p_propName, p_endVal, false); }
		public TweenParms Prop(string p_propName, object p_endVal, bool p_isRelative)
		{
			props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
			relatives.Add(p_isRelative);
			return this;
		}
		public TweenParms Ease(EaseType p_easeType) { ease = p_easeType; return this; }
		public TweenParms Ease(EaseType p_easeType, float p_amplitude, float p_period = 0) { ease = p_easeType; amplitude = p_amplitude; period = p_period; return this; }
		public TweenParms Ease(AnimationCurve p_animationCurve) { easeCurve = p_animationCurve; return this; }
	}
}
