/*
 * Static relay: DispatchGlobalCommand passes GlobalCommandArgs to every GlobalCommand subscriber,
 * and does nothing when there are none.
 */
namespace Holoville.GameLib
{
    using Events;
    
    public static class Commander
    {
        #region Events

        public static event GlobalCommandDelegate GlobalCommand;
        public static void DispatchGlobalCommand(GlobalCommandArgs e) {
            if (GlobalCommand != null) GlobalCommand(e);
        }

        #endregion
    }
}
