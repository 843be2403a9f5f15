using Holoville.GameCore.Events;

namespace Holoville.GameCore
{
    /// <summary>
    /// Global input gate: while interactivity is disabled (for example during transitions) no input should be accepted.
    /// </summary>
    public static class InteractivityManager
    {
        /// <summary>
        /// Static, so subscribers outlive scenes and must unsubscribe themselves.
        /// </summary>
        static InteractivityEventDelegate _eInteractivityEvent;
        public static event InteractivityEventDelegate InteractivityEvent
        {
            add { _eInteractivityEvent += value; }
            remove { _eInteractivityEvent -= value; }
        }
        static void DispatchInteractivityEvent(InteractivityEventArgs e)
        {
            if (_eInteractivityEvent != null) _eInteractivityEvent(e);
        }

        /// <summary>
        /// Interactivity starts enabled.
        /// </summary>
        static bool _fooInteractivityEnabled = true;

        /// <summary>
        /// Enables/disables all interactivity. Dispatches a GlobalEnabled event when the value changes.
        /// </summary>
        public static bool interactivityEnabled
        {
            get { return _fooInteractivityEnabled; }
            set {
                // Assigning the current value does nothing, so listeners hear only real changes.
                if (_fooInteractivityEnabled == value) return;
                _fooInteractivityEnabled = value;
                DispatchInteractivityEvent(new InteractivityEventArgs(InteractivityEventArgs.EType.GlobalEnabled));
            }
        }
    }
}
