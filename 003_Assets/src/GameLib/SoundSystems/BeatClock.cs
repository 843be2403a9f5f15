using Holoville.GameCore;
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Events;
using Holoville.GameLib.SoundSystems.Components;
using UnityEngine;

namespace Holoville.GameLib.SoundSystems
{
	#region CLASS
	public class BeatClock : IDestroyable
	{
		#region Vars
		GameAction<int> _onTick;						// onTick event pointer. It has one param (int, that tells how many times the tick reaction has been called in the current sequence).
		// Beats
		int _startBeatsDelay;							// How many beats to wait before actually activating the timer (phase zero)
		int _pauseForNTicks;							// After how many reactions to sleep for a while (phase one)
		int _beatsSinceStartup;
		int _restartTicksCounterEvery;					// Restart counter for reactions every X
		// Counters
		int _beatsCounter;								// Beats counter
		int _ticksCounter;								// Reactions counter
		#endregion

		// ==================================================================================
		// ===  PROPERTIES --------------------------------------------------
		#region PROPERTIES
		/// <summary>
		/// Has the instance been destroyed?
		/// </summary>
		public bool destroyed { get; private set; }
		#endregion

		#region Constructors

        /// <summary>
        /// Creates a BeatClock instance.
        /// </summary>
        /// <param name="tickEvery">React every N beats</param>
        /// <param name="onTick">Function to call on each tick. Can contain up to one parameter, an int representing the number of the current tick within this sequence.</param>
        public BeatClock(int tickEvery, GameAction<int> onTick) : this (0, tickEvery, 1, 0, onTick) {}
        /// <summary>
        /// Creates a BeatClock instance.
        /// </summary>
        /// <param name="startBeatsDelay">Beats to wait before actually activating this BeatClock</param>
        /// <param name="tickEvery">React every N beats</param>
        /// <param name="onTick">Function to call on each tick. Can contain up to one parameter, an int representing the number of the current tick within this sequence.</param>
        public BeatClock(int startBeatsDelay, int tickEvery, GameAction<int> onTick) : this (startBeatsDelay, tickEvery, 1, 0, onTick) {}
        /// <summary>
        /// Creates a BeatClock instance.
        /// </summary>
        /// <param name="tickEvery">React every N beats</param>
        /// <param name="sequentialTicks">Ticks to occur sequentially on each beat (for example 2 = tick twice before moving to the next beat)</param>
        /// <param name="pauseForNTicks">Ticks to skip before resetting (example: 2 will make it reset after 2 ticks)</param>
        /// <param name="onTick">Function to call on each tick. Can contain up to one parameter, an int representing the number of the current tick within this sequence.</param>
		public BeatClock(int tickEvery, int sequentialTicks, int pauseForNTicks, GameAction<int> onTick) : this (0, tickEvery, sequentialTicks, pauseForNTicks, onTick) {}
        /// <summary>
        /// Creates a BeatClock instance.
        /// </summary>
        /// <param name="startBeatsDelay">Beats to wait before actually activating this BeatClock</param>
        /// <param name="tickEvery">React every N beats</param>
        /// <param name="sequentialTicks">Ticks to occur sequentially on each beat (for example 2 = tick twice before moving to the next beat)</param>
        /// <param name="pauseForNTicks">Ticks to skip before resetting (example: 2 will make it reset after 2 ticks)</param>
        /// <param name="onTick">Function to call on each tick. Can contain up to one parameter, an int representing the number of the current tick within this sequence.</param>
		public BeatClock(int startBeatsDelay, int tickEvery, int sequentialTicks, int pauseForNTicks, GameAction<int> onTick)
		{
            _onTick = onTick;
			_startBeatsDelay = startBeatsDelay;
			_tickEvery = tickEvery;
            _sequentialTicks = sequentialTicks;
            _pauseForNTicks = pauseForNTicks;
            // This is the length of one cycle. For example, with sequentialTicks 2 and
            // pauseForNTicks 3, ticks 1 and 2 call onTick, ticks 3 to 5 are silent, and the
            // counter resets after tick 5.
            _restartTicksCounterEvery = _sequentialTicks + _pauseForNTicks;
			// The static event holds this instance and keeps ticking it until Destroy
			// unsubscribes.
			MusicPlayer.MusicEvent += MusicEventHandler;
		}
		#endregion
		
		// ==================================================================================
		#region PUBLIC METHODS

		#region IDestroyable Methods

		public void Destroy()
		{
			if (destroyed) return;
			destroyed = true;
			MusicPlayer.MusicEvent -= MusicEventHandler;
			// Clearing this is only reachable after unsubscribing. A Tick after this point would
			// throw.
			_onTick = null;
		}
		#endregion

		#endregion

		// ==================================================================================
		// ===========================================================================
		#region PRIVATE

        private int _tickEvery = 1;
        /// <summary>
        /// Field initializers run before the constructor body, so constructor arguments always
        /// replace these defaults.
        /// </summary>
        private int _sequentialTicks = 1;

        void Tick()
        {
            _ticksCounter++;
            // onTick receives 1 through sequentialTicks. With the defaults (1 and 0) the counter
            // resets on every tick, so it always receives 1.
            if (_ticksCounter <= _sequentialTicks) _onTick(_ticksCounter);
            // Resetting to 0 lets the next tick start a new cycle at 1.
            if (_ticksCounter >= _restartTicksCounterEvery) _ticksCounter = 0;
        }
		#endregion
		
		// ==================================================================================
		// ===========================================================================
		#region EVENT HANDLERS
        void MusicEventHandler(MusicEventArgs e)
        {
	        switch (e.type) {
			case MusicEventArgs.EType.Beat:
				_beatsSinceStartup++;
				// With a delay of 2, beats 1 and 2 are ignored and beat 3 is the first one
				// counted. The counter keeps increasing for the whole lifetime.
				if (_beatsSinceStartup <= _startBeatsDelay) return;
                _beatsCounter++;
                // With tickEvery 4, Tick runs on every fourth counted beat. A value of 1 or less
                // ticks on every beat.
                if (_beatsCounter >= _tickEvery) {
                    _beatsCounter = 0;
                    Tick();
                }
				break;
			}
        }
		#endregion		
	}
	#endregion
}
