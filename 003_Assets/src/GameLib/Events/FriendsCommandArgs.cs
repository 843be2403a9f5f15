/*
 * Event payload that pairs a friend-list command with the name of the friend it targets. Both
 * values are fixed at construction because the property setters are private.
 */
using System;

namespace Holoville.GameLib.Events
{
    public class FriendsCommandArgs : EventArgs
    {
        #region Enums & CONSTS

        public enum EType
        {
            DeleteFriend,
        }

        #endregion

        #region Properties

        public EType type { get; private set; }

        public string friendName { get; private set; }

        #endregion

        #region Constructor

        public FriendsCommandArgs(EType type, string friendName)
        {
            this.type = type;
            this.friendName = friendName;
        }

        #endregion
    }
}
