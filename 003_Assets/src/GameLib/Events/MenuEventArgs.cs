/*
 * Event payload for menu events, holding one type value that is fixed at construction; the only
 * type defined is a highscore submission.
 */
using System;

namespace Holoville.GameLib.Events
{
    public class MenuEventArgs : EventArgs
    {
        #region Enums
        
        public enum EType
        {
            /// <summary>New game record.</summary>
            SubmitHighscore = 0
        }
        #endregion
        
        #region Properties
        
        public EType type {
            get; private set;
        }
        #endregion
        
        #region Constructor
        
        public MenuEventArgs(EType type)
        {
            this.type = type;
        }
        #endregion
    }
}
