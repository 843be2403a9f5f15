// Stand-in for HOTween's Sequence: tweens and intervals placed on one timeline, played, reversed, looped and killed together.
// A new sequence starts paused.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class SequenceParms : ABSTweenComponentParms<SequenceParms> { }

	public class Sequence : ABSTweenComponent
	{
		class Item
		{
			public float start;
			public ABSTweenComponent tween;
		}

		readonly List<Item> _items = new List<Item>();
		float _duration;

		public override float duration { get { return _duration; } }

		public Sequence() : this(new SequenceParms()) { }
		public Sequence(SequenceParms p)
		{
			Setup(p);
			isPaused = true;
			HOTween.Register(this);
		}

		public float Append(ABSTweenComponent tween) { return Insert(_duration, tween); }
		public float AppendInterval(float interval)
		{
			_duration += interval;
			return _duration;
		}
		public float Insert(float time, ABSTweenComponent tween)
		{
			HOTween.Tweens.Remove(tween);
			tween.autoKill = false;
			tween.isPaused = false;
			_items.Add(new Item { start = time, tween = tween });
			if (time + tween.fullDuration > _duration) _duration = time + tween.fullDuration;
			return _duration;
		}

		internal override bool HasTarget(object target)
		{
			foreach (Item i in _items) if (i.tween.HasTarget(target)) return true;
			return false;
		}

		protected override void ApplyAt(float time, bool forward)
		{
			foreach (Item i in _items) {
				if (time < i.start && !i.tween._started) continue;
				i.tween.GoTo(time - i.start);
			}
		}
	}
}
