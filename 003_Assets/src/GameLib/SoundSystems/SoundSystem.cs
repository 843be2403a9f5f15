/*
 * Plays interface sounds and background music, picking music by game state and keeping a history
 * of in-game tracks so the previous one can be replayed. Init must run before any static method,
 * because those act through the stored _instance. Init also subscribes to the game, options,
 * music-player and GUI events that drive the rest. Option changes go through SetSound and
 * SetVolume. Music changes go through PlayMusic, which picks the track, records history and hands
 * the track to the MusicPlayer. The history stack is static and outlives any one instance.
 */
using System.Collections.Generic;
using Holoville.GameCore;
using Holoville.GameCore.Events;
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using Holoville.GameLib.SoundSystems.Components;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.SoundSystems
{
    /// <summary>
    /// Main system that handles sounds.
    /// </summary>
	public class SoundSystem : MonoBehaviour, ISystem
	{
        #region Editable fields

		[SerializeField]
        private AudioSource _soundSource;
		[SerializeField]
        private AudioSource _effectsSource;
        [SerializeField]
        private MusicPlayer _musicPlayer;

        #endregion

		#region Fields

        /// <summary>
        /// Holds in-game tracks already played, most recent on top; PrevSong pops from it.
        /// </summary>
        private static readonly Stack<MusicData> _MusicHistory = new Stack<MusicData>();
        private static SoundSystem _instance;

	    private bool _soundEnabled;
		/// <summary>
		/// Music starts on. When MusicOnOffSwitch turns it off, the music player gets volume 0
		/// while the sound sources keep theirs.
		/// </summary>
		private bool _musicEnabled = true;
		
		private MusicData _currMusicData;

		#endregion

		#region Initialization

		public void Init()
		{
		    _instance = this;
			
			_soundEnabled = Vars.options.soundOn;
			SetVolume(Vars.options.generalVolume);
			
			Game.GameEvent += GameEventHandler;
			GameOptions.GameOptionsEvent += GameOptionsEventHandler;
			MusicPlayer.MusicEvent += MusicEventHandler;
			HOtk2dGUIManager.RollOver += GUIEventHandler;
			HOtk2dGUIManager.Press += GUIEventHandler;
		}

		#endregion
		
		#region Public Methods
		
		public static void MusicOnOffSwitch()
		{
		    _instance._musicEnabled = !_instance._musicEnabled;
		    // Reapplies the current sound volume, so only the music's volume actually changes.
		    _instance.SetVolume(_instance._soundSource.volume);
		}
		
		public static void NextRandomSong()
        {
            _instance.PlayMusic();
        }
		
		public static void PrevSong()
        {
            _instance.PlayMusic(true);
        }

		#endregion

		#region Sound/Music Controls

		private void SetSound(bool doEnable, float volume)
		{
			SetVolume(volume);
			
			// Volume is applied on every call, but playback starts or stops only when the enabled
			// flag actually changes.
			if (_soundEnabled == doEnable) return;
			
			_soundEnabled = doEnable;
			if (doEnable) {
				PlayMusic();
			} else {
				// Cleared so that when sound is enabled again, PlayMusic finds no current track
				// and does not skip restarting the music.
				_currMusicData = null;
				_soundSource.Stop();
				_effectsSource.Stop();
				_musicPlayer.Stop();
			}
		}

		private void SetVolume(float volume)
		{
			// In debug mode the given volume is ignored and the debug volume from options is used
			// for all three outputs.
			if (Vars.options.isDebugMode) {
				_soundSource.volume = _effectsSource.volume = Vars.options.debugVolume;
				_musicPlayer.SetVolume(_musicEnabled ? Vars.options.debugVolume : 0);
			} else {
				_soundSource.volume = _effectsSource.volume = volume;
				_musicPlayer.SetVolume(_musicEnabled ? volume : 0);
			}
		}

		private void PlayMusic(bool isPrev = false)
		{
			// Does nothing when sound is off, or when going back with an empty history.
			if (!Vars.options.soundOn || isPrev && _MusicHistory.Count == 0) return;
			
			MusicData newMusicData;
			switch (Vars.gameState) {
				case GameState.GameplayLevel:
					newMusicData = isPrev ? _MusicHistory.Pop() : Vars.options.audioClipsDataSrc.NextRandomIngameMusicClip ();
					break;
				default:
					newMusicData = Vars.options.audioClipsDataSrc.homeMusic;
					break;
			}
			
			// Asking for the track already set leaves it running; for example, home music
			// continues across non-gameplay levels.
			if (newMusicData == _currMusicData) return;

		    // The outgoing track is pushed only when moving forward in gameplay, and never if it
		    // is the home music. As a result, going back never returns to home music, and popped
		    // tracks are not pushed again.
		    if (Vars.gameState == GameState.GameplayLevel 
                && !isPrev
                && _currMusicData != null
                && _currMusicData != Vars.options.audioClipsDataSrc.homeMusic) 
            {
		        _MusicHistory.Push(_currMusicData);
		    }
			_currMusicData = newMusicData;
			_musicPlayer.Play(newMusicData);
		}
		#endregion

        #region Sound Players

		private void PlaySound (AudioClip clip)
		{
			if (!Vars.options.soundOn) return;
			_soundSource.PlayOneShot(clip);
		}
		
		private void PlayEffect (AudioClip clip)
		{
			if (!Vars.options.soundOn) return;
			_effectsSource.PlayOneShot(clip);
		}

		#endregion

        #region Event Handlers

        void GameEventHandler(GameEventArgs e)
        {
            switch (e.type) 
            {
                case GameEventArgs.EType.LevelIsReady:
                    // Music changes on every non-gameplay level and on entering gameplay from
                    // another state; going from one gameplay level to another keeps the current
                    // track.
                    if ((Vars.gameState != GameState.GameplayLevel) || (Vars.gameState == GameState.GameplayLevel && Vars.prevGameState != GameState.GameplayLevel)) PlayMusic();
                    break;
            }
        }

		void GameOptionsEventHandler(GameOptionsEventArgs e)
        {
            switch (e.type) {
                case GameOptionsEventArgs.EType.Change:
                    SetSound(Vars.options.soundOn, Vars.options.generalVolume);
                    break;
            }
        }
		
		void MusicEventHandler(MusicEventArgs e)
        {
            switch (e.type) 
            {
                case MusicEventArgs.EType.TrackComplete:
                    if (Vars.gameState == GameState.GameplayLevel) 
                    {
                        // The finished track goes onto the history. Current is then cleared so
                        // PlayMusic neither pushes it a second time nor skips a repeat pick of the
                        // same track.
                        _MusicHistory.Push(_currMusicData);
                    }
                    _currMusicData = null;
                    PlayMusic();
                    break;
            }
        }
		
		void GUIEventHandler(HOtk2dButtonEvent e)
        {
            switch (e.type) 
            {
                case HOtk2dButtonEventType.RollOver:
                    // Button sounds go through PlaySound, which stays silent while sound is off in
                    // options.
                    PlaySound(Vars.options.audioClipsDataSrc.buttonRollover);
                    break;
                case HOtk2dButtonEventType.Press:
                    PlaySound(Vars.options.audioClipsDataSrc.buttonClick);
                    break;
            }
        }

        #endregion
    }
}
