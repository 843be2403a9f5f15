/*
 * Wraps a single event kind for notifications, from level loading and readiness to focus, blur,
 * quitting and an external mouse unlock; the kind is fixed at construction.
 */
using System;

namespace Holoville.GameCore.Events
{
    /// <summary>
    /// Arguments of the events dispatched by <see cref="Game"/>
    /// </summary>
    public class GameEventArgs : EventArgs
    {
        public enum EType
        {
            ApplicationStateChange,
            LoadLevel,
            LevelWasLoaded,
            LevelIsReady,
            Focus,
            Blur,
            Quitting,
            MouseUnlockedByExternalEvent
        }

        public EType type { get; private set; }

        public GameEventArgs(EType type)
        {
            this.type = type;
        }
    }
}
