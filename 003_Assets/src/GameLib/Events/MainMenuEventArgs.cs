/*
 * Event arguments for main menu notifications; the enum has one kind, StateChanged, which the
 * constructor sets once and handlers can only read.
 */
using System;

namespace Holoville.GameLib.Events
{
    public class MainMenuEventArgs : EventArgs
    {
        #region Enums

        public enum EType
        {
            /// <summary>The main menu changed state (panel).</summary>
            StateChanged
        }
        #endregion

        #region Properties

        public EType type {
            get; private set;
        }
        #endregion

        #region Constructor

        public MainMenuEventArgs(EType type)
        {
            this.type = type;
        }
        #endregion
    }
}
