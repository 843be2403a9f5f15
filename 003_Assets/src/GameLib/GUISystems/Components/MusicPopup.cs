/*
 * Slides a song-title panel in when a track starts, holds it, then slides it back out and hides
 * it. Start records the panel's resting x, hides the object and subscribes to the gameplay and
 * music events. Both handlers call Show, which restarts a single HOTween sequence identified by
 * TweenId.SongPopup. Destroy unsubscribes and kills that sequence.
 */
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems;
using Holoville.GameLib.SoundSystems.Components;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.HO2DToolkit;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.Components
{
	using HOTween = Holoville.HOTween.HOTween;

	/// <summary>
	/// Shows the name of the current track
	/// when a new track starts
	/// </summary>
	public class MusicPopup : ABSDestroyableMonoBehaviour
	{
		#region SERIALIZED FIELDS ///////////////////////////////////////////////////////////
		
		[SerializeField] private GameObject _txtSongGO;

		#endregion

		#region PRIVATE METHODS AND FIELDS ///////////////////////////////////////////////////////////
		
		private int _orX;
		private IHOtk2dTextMesh _txtSong;
		private Transform _trans;
		
		private void Start()
		{
			_trans = transform;
			// The resting x is truncated to an int, so 123.7 becomes 123; the slide-in ends at
			// this value.
			_orX = (int)transform.position.x;
			_txtSong = _txtSongGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			// The subscriptions below still run after this line, and because the events are static
			// the handlers keep receiving them while the object is inactive.
			gameObject.SetActive(false);
			
			GameplaySystem.GameplayEvent += GameplayEventHandler;
			MusicPlayer.MusicEvent += MusicEventHandler;
		}
		
		public override void Destroy ()
		{
			if (destroyed) {
				return;
			}
		
			GameplaySystem.GameplayEvent -= GameplayEventHandler;
			MusicPlayer.MusicEvent -= MusicEventHandler;
			
			HOTween.Kill(TweenId.SongPopup);
		
			base.Destroy();
		}
		
		private void Show(string songName)
		{
			// Killing the previous popup first lets a new track restart the animation from x 0, so
			// two sequences never drive the position at once.
			HOTween.Kill(TweenId.SongPopup);
			_trans.SetPositionX(0);
			gameObject.SetActive(true);
			_txtSong.SetTextMesh(songName);
			
			// The timeline is a 0.7 s slide in, a 2 s hold and a 0.5 s slide out, 3.2 s in total,
			// after which OnComplete hides the panel again.
			Sequence seq = new Sequence(
				new SequenceParms()
					.IntId(TweenId.SongPopup)
					.OnComplete(()=>{gameObject.SetActive(false);})
			);
			// PlugVector3X animates only the x component of the world position, leaving y and z as
			// they are.
			seq.Append(
				HOTween.To(
					_trans, 0.7f,
					new TweenParms()
						.Prop("position", new PlugVector3X(_orX))
						.Ease(EaseType.EaseOutQuart)
				)
			);
			seq.AppendInterval(2f);
			seq.Append(
				HOTween.To(
					_trans, 0.5f,
					new TweenParms()
						.Prop("position", new PlugVector3X(0))
						.Ease(EaseType.EaseInQuad)
				)
			);
			seq.Play();
		}
		
		#endregion
		#region EVENT HANDLERS ///////////////////////////////////////////////////////////

		private void GameplayEventHandler(GameplayEventArgs e)
		{
			switch (e.type) {
			case GameplayEventArgs.EType.StartupInitiated:
				// At gameplay startup the popup shows only if music is already playing.
				if (MusicPlayer.isPlaying) {
					Show(MusicPlayer.currMusicData.clip.name);
				}
				break;
			}
		}

		private void MusicEventHandler(MusicEventArgs e)
		{
			switch (e.type) {
			case MusicEventArgs.EType.TrackStart:
				// TrackStart events during Startup or GameOver are ignored, and the startup case
				// is handled by the gameplay handler instead.
				if (GameplaySystem.gameplayState != GameplayState.GameOver &&
                    GameplaySystem.gameplayState != GameplayState.Startup
				) {
					Show(MusicPlayer.currMusicData.clip.name);
				}
				break;
			}
		}

		#endregion
	}
}
