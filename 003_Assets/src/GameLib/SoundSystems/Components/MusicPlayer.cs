using Holoville.GameCore;
using Holoville.GameCore.Events;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.GameplaySystems;
using Holoville.GameLib.GameplaySystems.Components;
using Holoville.HOTween;
using UnityEngine;
using Debug=Holoville.HOTools.Debug;

namespace Holoville.GameLib.SoundSystems.Components
{
	using HOTween = Holoville.HOTween.HOTween;

	/// <summary>
	/// Manages the <see cref="AudioSource"/> that plays music
	/// and dispatches <see cref="MusicEvent">MusicEvents</see>
	/// for the <see cref="MusicData">currently playing MusicData</see>.
	/// </summary>
	public class MusicPlayer:MonoBehaviour
	{
		private const float _SpeedfreakPitch = 1.25f;
		/// <summary>
		/// Set in Awake. The static isPlaying reads it, so isPlaying must not be queried before
		/// this component has awoken.
		/// </summary>
		private static MusicPlayer _instance;
		private float _currBeatsXSecond; // Beat duration
		private float _lastBeatTime;
		private Tweener _gameplayPauseTween;
		private Sequence _explosionTween;
		private Sequence _smashWallTween;
		private Sequence _speedIncreaseTween;
		
		private AudioHighPassFilter _gameplayPauseFilter;
		private AudioDistortionFilter _explosionFilter;
		private AudioLowPassFilter _speedIncreaseFilter;
		private AudioChorusFilter _boostFilter;
		private AudioSource _fooSrc;
		
		#region public events
		
		public static event MusicEventDelegate MusicEvent;
		private static void DispatchMusicEvent(MusicEventArgs e) { if (MusicEvent != null) MusicEvent(e); }
		
		#endregion
		
		// ___________________________________________________________GETSET
		
		public AudioSource src { get { if (_fooSrc == null) _fooSrc = audio; return _fooSrc; } }
		
		/// <summary>The currently playing MusicData</summary>
		public static MusicData currMusicData { get; private set; }
		/// <summary>True if music is currently playing</summary>
		public static bool isPlaying { get { return _instance.src.isPlaying; } }
		
		// _______________________________________
		
		void Awake() {
			_instance = this;
		}
		
		// Use this for initialization
		void Start () {
			// Boost
			_boostFilter = GetComponent<AudioChorusFilter>();
			_boostFilter.enabled = false;
			// Gameplay pause
			_gameplayPauseFilter = GetComponent<AudioHighPassFilter>();
			// A From tween: the cutoff starts at 500 and moves to the filter's own value over 0.8
			// s. Unscaled time keeps it running while the pause menu is open. AutoKill off lets it
			// play forward and backward any number of times.
			_gameplayPauseTween = HOTween.From(_gameplayPauseFilter, 0.8f, new TweenParms().Prop("cutoffFrequency", 500).UpdateType(UpdateType.TimeScaleIndependentUpdate).Ease(EaseType.EaseInOutCirc).AutoKill(false).Pause().OnRewinded(delegate { _gameplayPauseFilter.enabled = false; }));
			// Stays off until OpenPauseMenu, and rewinding turns it off again.
			_gameplayPauseFilter.enabled = false;
			// Speed increase
			_speedIncreaseFilter = GetComponent<AudioLowPassFilter>();
			// An instant step, a 0.2 s hold, then a 2 s rise of the cutoff to 10000 Hz: 2.2 s in
			// all, after which the filter is disabled.
			_speedIncreaseTween = new Sequence(new SequenceParms().UpdateType(UpdateType.TimeScaleIndependentUpdate).AutoKill(false).OnRewinded(delegate { _speedIncreaseFilter.enabled = false; }).OnComplete(delegate { _speedIncreaseFilter.enabled = false; }));
			_speedIncreaseTween.Append(HOTween.From(_speedIncreaseFilter, 0f, new TweenParms().Prop("cutoffFrequency", 10000f).Ease(EaseType.EaseInQuad)));
			_speedIncreaseTween.AppendInterval(0.2f);
			_speedIncreaseTween.Append(HOTween.To(_speedIncreaseFilter, 2f, new TweenParms().Prop("cutoffFrequency", 10000f).Ease(EaseType.EaseInQuint)));
			_speedIncreaseFilter.enabled = false;
			// Explosion
			_explosionFilter = GetComponent<AudioDistortionFilter>();
			float srcDuration = 0.8f; // It would be better to calculate this from audiofile, but since this puts a bit too much stress on waves I prefer to hecode this
			float pauseDuration = 1.2f;
			_explosionTween = new Sequence (new SequenceParms().UpdateType(UpdateType.TimeScaleIndependentUpdate).AutoKill(false).OnRewinded(delegate {_explosionFilter.enabled = false; }).OnComplete(delegate {_explosionFilter.enabled = false; }) );
			// Distortion and pitch (down to 0.7) run together for 0.8 s, then both recover over
			// 1.2 s, 2 s in all.
			_explosionTween.Append(HOTween.From(_explosionFilter, srcDuration, new TweenParms().Prop("distortionLevel", 0).Ease(EaseType.EaseOutElastic,1,.1f)));
			_explosionTween.Insert(0, HOTween.To(src, srcDuration, new TweenParms().Prop("pitch", 0.7f).Ease(EaseType.EaseOutElastic,1,.1f)));
			_explosionTween.Append(HOTween.To(_explosionFilter, pauseDuration, new TweenParms().Prop("distortionLevel", 0).Ease(EaseType.Linear)));
			// Inserted at srcDuration so the pitch recovery lines up with the second appended
			// distortion step.
			_explosionTween.Insert(srcDuration, HOTween.To(src, pauseDuration, new TweenParms().Prop("pitch", 1).Ease(EaseType.EaseInQuad)));
			_explosionFilter.enabled = false;
			// SmashWall tween (used instead of _explosionTween, partially
			srcDuration = 0.2f;
			// Same shape as the explosion but shorter: 0.2 s plus 0.3 s.
			pauseDuration = 0.3f;
			_smashWallTween = new Sequence (new SequenceParms().UpdateType(UpdateType.TimeScaleIndependentUpdate).AutoKill(false).OnRewinded(delegate {_explosionFilter.enabled = false; }).OnComplete(delegate {
				_explosionFilter.enabled = false;
				// The pitch tween ends at 1, so the SpeedFreak pitch is put back if that state is
				// still running.
				if (GameplaySystem.gameplayState == GameplayState.Running && GameplaySystem.runningState == RunningState.SpeedFreak) src.pitch = _SpeedfreakPitch;
			}) );
			_smashWallTween.Append(HOTween.From(_explosionFilter, srcDuration, new TweenParms().Prop("distortionLevel", 0).Ease(EaseType.EaseOutElastic,1,.1f)));
			_smashWallTween.Insert(0, HOTween.To(src, srcDuration, new TweenParms().Prop("pitch", 0.7f).Ease(EaseType.EaseOutElastic,1,.1f)));
			_smashWallTween.Append(HOTween.To(_explosionFilter, pauseDuration, new TweenParms().Prop("distortionLevel", 0).Ease(EaseType.Linear)));
			_smashWallTween.Insert(srcDuration, HOTween.To(src, pauseDuration, new TweenParms().Prop("pitch", 1).Ease(EaseType.EaseInQuad)));
			Game.GameEvent += GameEvent;
			GameplaySystem.GameplayEvent += GameplayEventHandler;
			PlayerShip.PlayerShipEvent += PlayerShipEventHandler;
		}
		
		// Update is called once per frame
		void Update() {
			if (!GameCore.Game.hasFocus) return;
			if (isPlaying) {
				// Seconds per beat scaled by playback pitch. At 120 bpm, 0.5 s becomes 0.4 s at
				// pitch 1.25 and about 0.71 s at pitch 0.7.
				float timeBetweenBeats = _currBeatsXSecond / src.pitch;
				float d = Time.realtimeSinceStartup - _lastBeatTime - timeBetweenBeats;
				// d is how far past the due beat the clock is. _lastBeatTime moves forward by
				// exactly one interval per Beat, so after a stall one Beat fires per frame until
				// the schedule catches up.
				if (d >= 0) {
					// Beat (this is called on Update since its immediateness is important, compared to playback, so I don't want the way its timed to be interrupted by how the music is played)
					_lastBeatTime = Time.realtimeSinceStartup - d; // So beats don't get lost or passed by
					DispatchMusicEvent( new MusicEventArgs(MusicEventArgs.EType.Beat) );
				}
			}
			// Track end is found by polling: the source has stopped while a track is still
			// assigned. Without focus outside the editor, a stopped source is not taken as the end
			// of the track.
			if (!Vars.options.soundOn || isPlaying || currMusicData == null || (!Application.isEditor && !Game.hasFocus)) return;
			// Complete
			currMusicData = null;
			DispatchMusicEvent( new MusicEventArgs(MusicEventArgs.EType.TrackComplete) );
		}
		
		// PUBLIC METHODS ____________________________
		
		/// <summary>
		/// Plays the given MusicData in a loop
		/// </summary>
		public void Play(MusicData musicData) {
			currMusicData = musicData;
			// 60 / bpm gives seconds per beat, e.g. 120 bpm gives 0.5 s.
			_currBeatsXSecond = 60f / musicData.bpm;
			_lastBeatTime = Time.realtimeSinceStartup;
			src.clip = musicData.clip;
			src.Play();
			SpectrumAnalyzer.Activate(src);
			DispatchMusicEvent( new MusicEventArgs(MusicEventArgs.EType.TrackStart) );
		}
		
		/// <summary>
		/// Stops the <see cref="MusicPlayer"/> and clears the <see cref="MusicData"/> currently playing
		/// </summary>
		public void Stop() {
			src.Stop();
			currMusicData = null;
		}
		
		/// <summary>
		/// Sets the volume of the <see cref="MusicPlayer"/>
		/// </summary>
		public void SetVolume(float volume) {
			src.volume = volume;
		}
		
		// DELEGATES
		
		private void GameEvent(GameEventArgs e) {
			switch (e.type) {
				case GameEventArgs.EType.LevelWasLoaded:
					src.pitch = 1;
					// Rewinding resets the cutoff, and its callback disables the high-pass filter.
					_gameplayPauseTween.Rewind();
					_boostFilter.enabled = false;
					break;
			}
		}
		
		private void GameplayEventHandler(GameplayEventArgs e) {
			switch (e.type) {
				case GameplayEventArgs.EType.OpenPauseMenu:
					_gameplayPauseFilter.enabled = true;
					_gameplayPauseTween.PlayForward();
					break;
				case GameplayEventArgs.EType.ClosePauseMenu:
					_gameplayPauseTween.PlayBackwards();
					break;
				case GameplayEventArgs.EType.RunningStateChange:
					// Pitch is reset only when leaving SpeedFreak, so other state changes leave
					// running pitch tweens alone.
					if (GameplaySystem.runningState == RunningState.SpeedFreak) src.pitch = _SpeedfreakPitch;
					else if (GameplaySystem.prevRunningState == RunningState.SpeedFreak) src.pitch = 1;
					break;
			}
		}
		
		// Listen to PlayerShip
		private void PlayerShipEventHandler(PlayerShipEventArgs e) {
			switch (e.type) {
				case PlayerShipEventArgs.EType.StateChange:
					if (GameplaySystem.playerShip.state != PlayerShipState.Exploding) return;
					_boostFilter.enabled = false;
					// Both sequences drive the same distortion filter and the pitch, so the other
					// one is completed first to keep them from fighting.
					_smashWallTween.Complete();
					_explosionTween.Restart();
					// Enabled last because the Complete callback turns this filter off.
					_explosionFilter.enabled = true;
					break;
				case PlayerShipEventArgs.EType.BaseSpeedIncrease:
					_speedIncreaseTween.Restart();
					_speedIncreaseFilter.enabled = true;
					break;
				case PlayerShipEventArgs.EType.BoostStart:
					_boostFilter.enabled = true;
					break;
				case PlayerShipEventArgs.EType.BoostStop:
					_boostFilter.enabled = false;
					break;
				// Special anim for smashing wall
				case PlayerShipEventArgs.EType.SmashWall:
					// Same order as for Exploding: complete the other sequence, restart this one,
					// then enable the filter its callback just disabled.
					_explosionTween.Complete();
					_smashWallTween.Restart();
					_explosionFilter.enabled = true;
					break;
			}
		}
	}
}
