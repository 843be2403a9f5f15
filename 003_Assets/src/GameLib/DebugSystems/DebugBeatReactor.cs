/*
 * Scales its own object up to double size on every music beat and eases it back over a quarter
 * second. Start builds one reusable tween sequence and subscribes to the music event. Each Beat
 * restarts the sequence, and Destroy unsubscribes and kills it.
 */
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Events;
using Holoville.GameLib.SoundSystems.Components;
using Holoville.HOTween;
using UnityEngine;

namespace Holoville.GameLib.DebugSystems
{
	using HOTween = Holoville.HOTween.HOTween;

	/// <summary>
	/// Makes the object containing this script pulse with the beat of the music
	/// </summary>
	public class DebugBeatReactor: ABSDestroyableMonoBehaviour
	{
		#region PRIVATE METHODS AND FIELDS ///////////////////////////////////////////////////////////
		
		private Sequence _tween;
		
		private void Start()
		{
			// AutoKill(false) keeps the sequence alive after it finishes, so Restart can replay it
			// on every beat, and it runs independently of the time scale.
			_tween = new Sequence(new SequenceParms().UpdateType(UpdateType.TimeScaleIndependentUpdate).AutoKill(false));
			// The zero-duration tween jumps straight to twice the scale captured here (1 becomes
			// 2), and the next tween eases back to that captured value.
			_tween.Append(HOTween.To(_trans, 0, new TweenParms().Prop("localScale", _trans.localScale * 2)));
			_tween.Append(HOTween.To(_trans, 0.25f, new TweenParms().Prop("localScale", _trans.localScale).Ease(EaseType.EaseInOutQuad)));
			
			MusicPlayer.MusicEvent += MusicEventHandler;
		}
		
		public override void Destroy ()
		{
			if (destroyed) {
				return;
			}
		
			MusicPlayer.MusicEvent -= MusicEventHandler;
			
			if (_tween != null) {
				_tween.Kill();
				_tween = null;
			}
		
			base.Destroy();
		}
		
		#endregion
		#region EVENT HANDLERS ///////////////////////////////////////////////////////////

		private void MusicEventHandler(MusicEventArgs e)
		{
			switch (e.type) {
			case MusicEventArgs.EType.Beat:
				_tween.Restart();
				break;
			}
		}
		
		#endregion
		#region GETTERS AND SETTERS ///////////////////////////////////////////////////////////

		private Transform _fooTrans;
		private Transform _trans {
			get  {
				if (_fooTrans == null) {
					_fooTrans = transform;
				}
				return _fooTrans;
			}
		}
		
		#endregion
	}
}
