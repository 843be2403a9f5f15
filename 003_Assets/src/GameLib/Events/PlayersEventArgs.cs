/*
 * Event payload naming a player-related change (creation, deletion, a switch of current player, or
 * an avatar or ship change) together with the PlayerData it concerns. Both values are set once in
 * the constructor and are read-only outside it.
 */
namespace Holoville.GameLib.Events
{
    using System;
    using Holoville.GameLib.PlayersSystems;
    
    public class PlayersEventArgs : EventArgs
    {
        public enum EType
        {
            PlayerCreated,
            PlayerDeleted,
            CurrPlayerChanged,
            PlayerAvatarChanged,
            PlayerShipChanged
        }

        #region Shared
        
        #region Getters/Setters

        public EType type {get; private set;}
        public PlayerData player {get; private set;}

        #endregion
        
        #endregion

        #region Constructor

        public PlayersEventArgs(EType type, PlayerData player)
        {
            this.type = type;
            this.player = player;
        }

        #endregion
    }
}
