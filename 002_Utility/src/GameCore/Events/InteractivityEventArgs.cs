using System;

namespace Holoville.GameCore.Events
{
    /// <summary>
    /// Arguments of the events dispatched by <see cref="InteractivityManager"/>
    /// </summary>
    public class InteractivityEventArgs : EventArgs
    {
        public enum EType
        {
            /// <summary>
            /// Sent when InteractivityManager.interactivityEnabled changes. Read that property for
            /// the new state.
            /// </summary>
            GlobalEnabled
        }

        public EType type { get; private set; }

        public InteractivityEventArgs(EType type)
        {
            this.type = type;
        }
    }
}
