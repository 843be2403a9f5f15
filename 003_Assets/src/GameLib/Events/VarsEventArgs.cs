/*
 * Event payload that tells listeners which kind of variables change happened; the type is set once
 * by the constructor and can only be read afterwards, and GameStateChanged is its sole value.
 */
using System;

namespace Holoville.GameLib.Events
{
    /// <summary>
    /// Event dispatched by VarsManager.
    /// </summary>
    public class VarsEventArgs : EventArgs
    {
        #region ENUMS

        /// <summary>
        /// VarsEventArgs.type
        /// </summary>
        public enum EType
        {
            GameStateChanged,
        }

        #endregion

        #region PROPERTIES
        public EType type { get; private set; }
        #endregion
        #region CONSTRUCTOR
        public VarsEventArgs(EType type)
        {
            this.type = type;
        }
        #endregion
    }
}
