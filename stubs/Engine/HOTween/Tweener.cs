// Stand-in for HOTween's tween components: the timeline (delay, loops, yoyo, pause, complete, kill) and the Tweener,
// which moves the target's properties or fields, read by name, from their start to their end values.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;

using UnityEngine;

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
		public delegate void TweenCallbackWParms(TweenEvent p_callbackData);
	}

	public class TweenEvent
	{
		/// <summary>
		/// Only the parms are carried; HOTween's TweenEvent also gives the tween that raised the
		/// callback.
		/// </summary>
		public readonly object[] parms;
		public TweenEvent(object[] parms) { this.parms = parms; }
	}
}

namespace Holoville.HOTween
{
	/// <summary>
	/// Only OnComplete exists here; HOTween's CallbackType also has OnStart, OnUpdate, OnPlay,
	/// OnRewinded and more, each settable through ApplyCallback.
	/// </summary>
	public enum CallbackType { OnComplete }

	public abstract class ABSTweenComponent
	{
		internal float delay, _elapsed, _delayElapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal bool autoKill, destroyed, _started;
		internal TweenDelegate.TweenCallback onUpdate, onComplete, onRewinded, onPlay;

		public int intId = -1;
		public UpdateType updateType { get; internal set; }
		public bool isPaused { get; internal set; }
		public bool isComplete { get; internal set; }
		public bool isReversed { get; internal set; }
		public abstract float duration { get; }
		public float fullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }
		public float elapsed { get { return _elapsed; } }

		internal void Setup<T>(ABSTweenComponentParms<T> p) where T : ABSTweenComponentParms<T>
		{
			intId = p.intId;
			delay = p.delay;
			loops = p.loops;
			loopType = p.loopType;
			autoKill = p.autoKill;
			isPaused = p.paused;
			updateType = p.updateType;
			onUpdate = p.onUpdate;
			onComplete = p.onComplete;
			onRewinded = p.onRewinded;
			onPlay = p.onPlay;
		}

		internal abstract bool HasTarget(object target);
		/// <summary>Places the targets at the given time of one loop.</summary>
		protected abstract void ApplyAt(float time, bool forward);
		protected virtual void OnStartup() { }

		internal void Update(float dt)
		{
			if (isPaused || destroyed || isComplete && !isReversed) return;
			if (_delayElapsed < delay) {
				_delayElapsed += dt;
				if (_delayElapsed < delay) return;
				dt = _delayElapsed - delay;
			}
			if (!_started) {
				_started = true;
				OnStartup();
			}
			GoTo(_elapsed + (isReversed ? -dt : dt));
		}

		void Apply()
		{
			float d = duration;
			int loop = d <= 0 ? 0 : (int)(_elapsed / d);
			float t = _elapsed - loop * d;
			if (loops >= 0 && loop >= loops) {
				loop = loops - 1;
				t = d;
			}
			bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
			ApplyAt(back ? d - t : t, !back);
		}

		public bool GoTo(float time)
		{
			if (!_started) {
				_started = true;
				OnStartup();
			}
			_elapsed = Math.Max(0, Math.Min(time, fullDuration));
			Apply();
			if (onUpdate != null) onUpdate();
			bool wasComplete = isComplete;
			if (!isReversed && _elapsed >= fullDuration) {
				isComplete = true;
				if (wasComplete) return true;
				if (onComplete != null) onComplete();
				if (autoKill) Kill();
			} else if (isReversed && _elapsed <= 0) {
				isComplete = false;
				if (isPaused) return false;
				isPaused = true;
				if (onRewinded != null) onRewinded();
			} else isComplete = false;
			return isComplete;
		}

		public void ApplyCallback(CallbackType type, TweenDelegate.TweenCallback callback)
		{
			if (type == CallbackType.OnComplete) onComplete = callback;
		}
		public void ApplyCallback(CallbackType type, TweenDelegate.TweenCallbackWParms callback, params object[] parms)
		{
			ApplyCallback(type, callback == null ? null : (TweenDelegate.TweenCallback)(() => callback(new TweenEvent(parms))));
		}

		public void Play()
		{
			if (isPaused && onPlay != null) onPlay();
			isPaused = false;
			HOTween.Register(this);
		}
		public void PlayForward()
		{
			isReversed = false;
			Play();
		}
		public void PlayBackwards()
		{
			isReversed = true;
			Play();
		}
		public void Pause() { isPaused = true; }
		public void Restart()
		{
			isReversed = false;
			isComplete = false;
			_delayElapsed = 0;
			GoTo(0);
			Play();
		}
		public void Rewind()
		{
			isComplete = false;
			isPaused = true;
			_delayElapsed = 0;
			GoTo(0);
			if (onRewinded != null) onRewinded();
		}
		public void Complete()
		{
			if (loops < 0 || destroyed) return;
			isReversed = false;
			GoTo(fullDuration);
		}
		public void Kill()
		{
			destroyed = true;
			HOTween.Tweens.Remove(this);
		}
	}

	public class Tweener : ABSTweenComponent
	{
		class PropTween
		{
			public MemberInfo member;
			public object start, end, given;
			public bool relative;
			public Holoville.HOTween.Plugins.Core.ABSTweenPlugin plugin;
		}

		readonly float _duration;
		readonly EaseType _ease;
		readonly AnimationCurve _easeCurve;
		readonly float _amplitude, _period;
		readonly bool _isFrom;
		readonly List<PropTween> _props = new List<PropTween>();

		public object target { get; private set; }
		public override float duration { get { return _duration; } }

		internal Tweener(object target, float duration, TweenParms p, bool isFrom)
		{
			this.target = target;
			_duration = duration;
			_isFrom = isFrom;
			_ease = p.ease;
			_easeCurve = p.easeCurve;
			_amplitude = p.amplitude;
			_period = p.period;
			Setup(p);
			for (int i = 0; i < p.props.Count; ++i) {
				Type t = target.GetType();
				MemberInfo m = (MemberInfo)t.GetProperty(p.props[i].Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					?? t.GetField(p.props[i].Key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m == null) throw new ArgumentException("HOTween: " + t.Name + " has no property or field named " + p.props[i].Key);
				var plugin = p.props[i].Value as Holoville.HOTween.Plugins.Core.ABSTweenPlugin;
				_props.Add(new PropTween { member = m, given = plugin != null ? plugin.endVal : p.props[i].Value, relative = plugin != null ? plugin.isRelative : p.relatives[i], plugin = plugin });
			}
		}

		internal void Startup()
		{
			// A From tween jumps to its start values at once
			if (_isFrom) {
				OnStartup();
				_started = true;
				ApplyAt(0, true);
			}
		}

		protected override void OnStartup()
		{
			if (_props.Count > 0 && _props[0].start != null) return;
			foreach (PropTween p in _props) {
				object current = Get(p.member);
				object other = p.plugin != null ? p.plugin.WithAxis(current, p.given, p.relative) : p.relative ? Add(current, p.given) : Convert(p.given, current);
				p.start = _isFrom ? other : current;
				p.end = _isFrom ? current : other;
			}
		}

		internal override bool HasTarget(object t) { return ReferenceEquals(target, t); }

		protected override void ApplyAt(float time, bool forward)
		{
			var unityTarget = target as UnityEngine.Object;
			if (!(unityTarget is null) && unityTarget == null) {
				Kill();
				return;
			}
			float f = HOTween.Ease(_ease, _easeCurve, time, _duration, _amplitude, _period);
			foreach (PropTween p in _props) {
				float pf = p.plugin != null && p.plugin.hasEase ? HOTween.Ease(p.plugin.ease, null, time, _duration, 0, 0) : f;
				Set(p.member, Lerp(p.start, p.end, pf));
			}
		}

		object Get(MemberInfo m) { return m is PropertyInfo ? ((PropertyInfo)m).GetValue(target, null) : ((FieldInfo)m).GetValue(target); }
		void Set(MemberInfo m, object v)
		{
			if (m is PropertyInfo) ((PropertyInfo)m).SetValue(target, v, null);
			else ((FieldInfo)m).SetValue(target, v);
		}

		static object Convert(object v, object like)
		{
			if (like is float) return System.Convert.ToSingle(v);
			if (like is int) return System.Convert.ToInt32(v);
			if (like is Vector3 && v is Vector2) return (Vector3)(Vector2)v;
			if (like is Quaternion && v is Vector3) return Quaternion.Euler((Vector3)v);
			return v;
		}

		static object Add(object a, object b)
		{
			if (a is float) return (float)a + System.Convert.ToSingle(b);
			if (a is int) return (int)a + System.Convert.ToInt32(b);
			if (a is Vector3) return (Vector3)a + (b is Vector2 ? (Vector3)(Vector2)b : (Vector3)b);
			if (a is Vector2) return (Vector2)a + (Vector2)b;
			if (a is Color) return (Color)a + (Color)b;
			if (a is Quaternion) return (Quaternion)a * Quaternion.Euler((Vector3)b);
			throw new ArgumentException("HOTween: can't add to " + a.GetType().Name);
		}

		static object Lerp(object a, object b, float f)
		{
			if (a is float) return (float)a + ((float)b - (float)a) * f;
			if (a is int) return (int)Math.Round((int)a + ((int)b - (int)a) * f);
			if (a is Vector3) return (Vector3)a + ((Vector3)b - (Vector3)a) * f;
			if (a is Vector2) return (Vector2)a + ((Vector2)b - (Vector2)a) * f;
			if (a is Vector4) return (Vector4)a + ((Vector4)b - (Vector4)a) * f;
			if (a is Color) return (Color)a + ((Color)b - (Color)a) * f;
			if (a is Quaternion) return Quaternion.Lerp((Quaternion)a, (Quaternion)b, f);
			if (a is Rect) {
				Rect r0 = (Rect)a, r1 = (Rect)b;
				return new Rect(r0.x + (r1.x - r0.x) * f, r0.y + (r1.y - r0.y) * f, r0.width + (r1.width - r0.width) * f, r0.height + (r1.height - r0.height) * f);
			}
			return f >= 1 ? b : a;
		}
	}
}

namespace Holoville.HOTween.Plugins.Core
{
	public abstract class ABSTweenPlugin
	{
		internal object endVal;
		internal bool isRelative, hasEase;
		internal EaseType ease;
		/// <summary>The whole value with only this plugin's part set to the end value.</summary>
		internal abstract object WithAxis(object current, object end, bool relative);
	}
}

namespace Holoville.HOTween.Plugins
{
	public abstract class PlugVector3Axis : Holoville.HOTween.Plugins.Core.ABSTweenPlugin
	{
		readonly int _axis;
		protected PlugVector3Axis(int axis, float p_endVal, bool p_isRelative)
		{
			_axis = axis;
			endVal = p_endVal;
			isRelative = p_isRelative;
		}
		protected PlugVector3Axis(int axis, float p_endVal, EaseType p_easeType, bool p_isRelative) : this(axis, p_endVal, p_isRelative)
		{
			hasEase = true;
			ease = p_easeType;
		}
		internal override object WithAxis(object current, object end, bool relative)
		{
			Vector3 v = (Vector3)current;
			v[_axis] = (relative ? v[_axis] : 0) + System.Convert.ToSingle(end);
			return v;
		}
	}
	public class PlugVector3X : PlugVector3Axis
	{
		public PlugVector3X(float p_endVal, bool p_isRelative = false) : base(0, p_endVal, p_isRelative) { }
		public PlugVector3X(float p_endVal, EaseType p_easeType, bool p_isRelative = false) : base(0, p_endVal, p_easeType, p_isRelative) { }
	}
	public class PlugVector3Y : PlugVector3Axis
	{
		public PlugVector3Y(float p_endVal, bool p_isRelative = false) : base(1, p_endVal, p_isRelative) { }
		public PlugVector3Y(float p_endVal, EaseType p_easeType, bool p_isRelative = false) : base(1, p_endVal, p_easeType, p_isRelative) { }
	}
	public class PlugVector3Z : PlugVector3Axis
	{
		public PlugVector3Z(float p_endVal, bool p_isRelative = false) : base(2, p_endVal, p_isRelative) { }
		public PlugVector3Z(float p_endVal, EaseType p_easeType, bool p_isRelative = false) : base(2, p_endVal, p_easeType, p_isRelative) { }
	}
}
