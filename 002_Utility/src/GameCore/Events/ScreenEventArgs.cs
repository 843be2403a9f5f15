using System;

namespace Holoville.GameCore.Events
{
    /// <summary>
    /// Arguments of the events dispatched by <see cref="ScreenManager"/>
    /// </summary>
    public class ScreenEventArgs : EventArgs
    {
        public enum EType
        {
            /// <summary>
            /// Sent after ScreenManager has stored the new screen data, so listeners can read the
            /// updated values.
            /// </summary>
            Changed
        }

        public EType type { get; private set; }

        public ScreenEventArgs(EType type)
        {
            this.type = type;
        }
    }
}
