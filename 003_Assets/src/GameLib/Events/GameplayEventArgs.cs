/*
 * Event payload that carries only which gameplay step happened: startup, running, pause and
 * resume, pause menu open or close, or a state change. The type is fixed by the constructor and
 * can't be changed afterwards.
 */
namespace Holoville.GameLib.Events
{
    using System;

    public class GameplayEventArgs : EventArgs
    {
        public enum EType
        {
            StartupInitiated,
            StartupComplete,
            StartRunning,
            Pause,
            Resume,
            OpenPauseMenu,
            ClosePauseMenu,
            GameplayStateChange,
            RunningStateChange
        }

        #region Shared
        
        #region Getters/Setters

        public EType type {get; private set;}

        #endregion
        
        #endregion

        #region Constructor

        public GameplayEventArgs(EType type)
        {
            this.type = type;
        }

        #endregion
    }
}
