/*
 * Carries a menu command (resume, restart, back home, or close the ship selection panel) to
 * listeners; the constructor sets it and its private setter keeps handlers from changing it.
 */
using System;

namespace Holoville.GameLib.Events
{
    public class MenuCommandArgs : EventArgs
    {
        #region Enums

        public enum EType
        {
            Resume,
            Restart,
            BackHome,
            CloseShipSelectionPanel
        }
        #endregion

        #region Properties

        public EType command {
            get; private set;
        }
        #endregion

        #region Constructor

        public MenuCommandArgs(EType command)
        {
            this.command = command;
        }
        #endregion
    }
}
