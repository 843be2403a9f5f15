/*
 * Delegate types for game, interactivity and screen event handlers, each taking its own
 * event-argument object.
 */
using Holoville.GameCore.Events;

namespace Holoville.GameCore.Events
{
    public delegate void GameEventDelegate(GameEventArgs e);
    public delegate void InteractivityEventDelegate(InteractivityEventArgs e);
    public delegate void ScreenEventDelegate(ScreenEventArgs e);
}
