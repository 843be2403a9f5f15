/*
 * Defines two event-argument types that carry a kind tag from a sender to its handlers: options
 * changes, which also flag whether graphics quality changed, and city transitions, marking when a
 * city change starts and completes.
 */
using System;

namespace Holoville.GameLib.Events
{
    /// <summary>
    /// OPTIONS events.
    /// </summary>
    public class GameOptionsEventArgs : EventArgs
    {
        public EType type { get; private set; }
        public bool graphicsQualityChanged { get; private set; }

        /// <summary>
        /// graphicsQualityChanged defaults to false, so only a sender that passes true signals a
        /// graphics quality change.
        /// </summary>
        public GameOptionsEventArgs(EType type, bool graphicsQualityChanged = false)
        {
            this.type = type;
            this.graphicsQualityChanged = graphicsQualityChanged;
        }

        public enum EType
        {
            Change, // When game variables get changed
        }
    }

    /// <summary>
    /// CITY events.
    /// </summary>
    public class CityEventArgs : EventArgs
    {
        public EType type { get; private set; }

        public CityEventArgs(EType type)
        {
            this.type = type;
        }

        public enum EType
        {
            CityChangeStart, CityChangeComplete
        }
    }
}
