/*
 * Adds a swinging column to the pooled smash-wall particle effect. On each spawn the column goes
 * back to the rotation recorded on its first spawn, then turns 100 degrees about z over the
 * effect's lifetime.
 */
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.GameLib.GameplaySystems.Components
{
	public class SmashWallParticleEffect : SpawneableParticleEffect
	{
		[SerializeField]
		Transform _smashColumn;

		/// <summary>
		/// Null until the first spawn. After that it holds the column's starting rotation, so a
		/// reused instance starts from the same pose instead of adding another 100 degrees to the
		/// last one.
		/// </summary>
		Quaternion? _smashColumnOrRot = null;
		Tweener _tween;

		public override void OnSpawn()
		{
			base.OnSpawn();

			if (_smashColumnOrRot == null) _smashColumnOrRot = _smashColumn.localRotation;
			else _smashColumn.localRotation = _smashColumnOrRot.Value;
			// The third Prop argument makes the target relative. base.OnSpawn has just set
			// duration to the longest emitter lifetime, so the swing ends as the despawn fires.
			_tween = Holoville.HOTween.HOTween.To(_smashColumn, duration, new TweenParms().Prop("localRotation", new Vector3(0, 0, 100), true).Ease(EaseType.EaseOutQuint));
		}

		public override void Destroy()
		{
			// The tween is killed before base.Destroy so it stops driving a transform that is
			// being torn down.
			if (_tween != null) {
				_tween.Kill();
				_tween = null;
			}

			base.Destroy();
		}
	}
}
