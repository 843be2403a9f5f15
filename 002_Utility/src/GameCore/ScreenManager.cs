using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.GameCore.Events;
using UnityEngine;

namespace Holoville.GameCore
{
    /// <summary>
    /// Tracks screen mode and size, applies changes and dispatches Changed once Screen reports
    /// them. Static methods that start a change use _instance, so an instance must have run Awake
    /// first.
    /// </summary>
    public class ScreenManager : MonoBehaviour
    {
        #region CLASSES
        /// <summary>
        /// One screen state; also the entry type of ScreenSettingsHistory.
        /// </summary>
        public class ScreenSettings
        {
            public bool fullscreen;
            public int width, height;
            
            public ScreenSettings(bool fullscreen, int width, int height)
            {
                this.fullscreen = fullscreen;
                this.width = width;
                this.height = height;
            }
        }
        #endregion

        #region CONSTANTS
        public const int MinResolutionW	= 800;
        public const int MinResolutionH	= 600;
        /// <summary>
        /// Seconds the change coroutine waits for Screen to match before storing whatever it
        /// reports.
        /// </summary>
        const int _MaxScreenChangingDuration = 5;
        #endregion

        #region EVENTS
        private static ScreenEventDelegate _eScreenEvent;
        public static event ScreenEventDelegate ScreenEvent
        {
            add { _eScreenEvent += value; }
            remove { _eScreenEvent -= value; }
        }
        private static void DispatchScreenEvent(ScreenEventArgs e)
        {
            if (_eScreenEvent != null) _eScreenEvent(e);
        }
        #endregion

        #region PRIVATE VARS
        /// <summary>
        /// The requested state, compared against Screen every frame by ScreenChangingCoroutine.
        /// </summary>
        static ScreenSettings _screenChangeSettings; // Temp data used when switching screen settings
        /// <summary>
        /// Only one callback is pending. A new request overwrites it even if the earlier change
        /// hasn't finished.
        /// </summary>
        static GameAction _onScreenChangeComplete; // Action that gets called when any screen change has been completed
        /// <summary>
        /// Earlier settings, newest on top. The first entry pushed is the state found at Start.
        /// </summary>
        public static readonly Stack<ScreenSettings> ScreenSettingsHistory = new Stack<ScreenSettings>();
        static ScreenManager _instance;
        #endregion


        #region PUBLIC METHODS ///////////////////////////////////////////////////////////////////////////////////////////
		
        public static bool isFullscreen { get; private set; }
        public static bool isChanging { get; private set; }
        public static int screenWidth { get; private set; }
        public static int screenHeight { get; private set; }
        /// <summary>
        /// Half the size, truncated: 1025 gives 512.
        /// </summary>
        public static int screenCenterX { get; private set; }
        public static int screenCenterY { get; private set; }
        /// <summary>
        /// Stays 0 until a windowed size is stored; GoWindowed() then falls back to 800x600.
        /// </summary>
        public static int lastWindowedWidth { get; private set; }
        public static int lastWindowedHeight { get; private set; }
		
        /// <summary>
        /// Sets the specified window settings, and then stores them & dispatches a <see cref="ScreenEvent{eventType}"/> event.
        /// </summary>
        public static void ApplySettings(bool fullscreen, int width, int height, GameAction onComplete=null, bool isRevert=false)
        {
            if (fullscreen) GoFullscreen(width, height, onComplete, isRevert);
            else GoWindowed(width, height, onComplete, isRevert);
        }

        /// <summary>
        /// Reapplies the previous screen settings it can find on the <see cref="ScreenManager.ScreenSettingsHistory"/>. Called for example if setting
        /// them results in an error message, like when a configuration is not available on the specific video card.
        /// </summary>
        public static void RevertSettings()
        {
            // Pop throws InvalidOperationException on an empty stack. isRevert keeps the rejected
            // settings from being pushed back on.
            ScreenSettings s = ScreenManager.ScreenSettingsHistory.Pop(); // Gets the latest settings applied (which must be the ones that caused problems, since screen was set successfully)
            ApplySettings(s.fullscreen, s.width, s.height, null, true);
        }
        
        /// <summary>
        /// Applies the maximum available screen resolution in fullscreen mode, and then
        /// stores them & dispatches a <see cref="ScreenEvent{eventType}"/> event.
        /// </summary>
        /// <param name="onComplete">Optional action to call after the change of resolution has been completed. Useful for tests when you need to reapply the previous screen settings on complete.</param>
        public static void GoFullscreen(GameAction onComplete=null, bool isRevert=false)
        {
            // Screen.resolutions lists the lowest first, so the last entry is the largest.
            Resolution res = MaxResolution();
            GoFullscreen(res.width, res.height, onComplete, isRevert);
        }

        /// <summary>
        /// Applies the specified window settings in fullscreen mode, and then
        /// stores them & dispatches a <see cref="ScreenEvent{eventType}"/> event.
        /// </summary>
        /// <param name="onComplete">Optional action to call after the change of resolution has been completed. Useful for tests when you need to reapply the previous screen settings on complete.</param>
        /// <param name="isRevert">TRUE if the current method is called from the <see cref="RevertSettings"/> method.</param>
        public static void GoFullscreen(int width, int height, GameAction onComplete=null, bool isRevert=false)
        {
            // Already in the requested state: onComplete runs at once, with no event and no
            // history entry.
            if (Screen.fullScreen && Screen.width == width && Screen.height == height) {
                // Already fullscreen using the same resolution > aborts
                if (onComplete != null) onComplete();
                return;
            }
            // isChanging pauses Update's change detection, so in-between sizes aren't stored.
            isChanging = true;
            _screenChangeSettings = new ScreenSettings(true, width, height);
            _onScreenChangeComplete = onComplete;
            Screen.SetResolution(width, height, true);

            // Stops any earlier wait, so only the latest request stores data and fires its
            // callback.
            _instance.StopAllCoroutines();
            _instance.StartCoroutine(_instance.ScreenChangingCoroutine(isRevert));
        }
        
        /// <summary>
        /// Returns the last set windowed resolution (the minimum one if none was set yet), and then stores them & dispatches
        /// a <see cref="ScreenEvent{eventType}"/> event.
        /// </summary>
        public static void GoWindowed(GameAction onComplete=null, bool isRevert=false)
        {
            // A width of 0 means no windowed size was stored yet.
            if (lastWindowedWidth == 0) GoWindowed(MinResolutionW, MinResolutionH, onComplete, isRevert);
            else GoWindowed(lastWindowedWidth, lastWindowedHeight, onComplete, isRevert);
        }

        /// <summary>
        /// Applies the specified window settings in windowed mode, and then
        /// stores them & dispatches a <see cref="ScreenEvent{eventType}"/> event.
        /// </summary>
        /// <param name="onComplete">Optional action to call after the change of resolution has been completed. Useful for tests when you need to reapply the previous screen settings on complete.</param>
        /// <param name="isRevert">TRUE if the current method is called from the <see cref="RevertSettings"/> method.</param>
        public static void GoWindowed(int width, int height, GameAction onComplete=null, bool isRevert=false)
        {
            if (!Screen.fullScreen && Screen.width == width && Screen.height == height) {
                // Already windowed using the same resolution > aborts
                if (onComplete != null) onComplete();
                return;
            }
            isChanging = true;
            _screenChangeSettings = new ScreenSettings(false, width, height);
            _onScreenChangeComplete = onComplete;
            Screen.SetResolution(width, height, false);
			
            _instance.StopAllCoroutines();
            _instance.StartCoroutine(_instance.ScreenChangingCoroutine(isRevert));
        }

        /// <summary>
        /// Returns the maximum available screen resolution.
        /// </summary>
        public static Resolution MaxResolution()
        {
            // Throws IndexOutOfRangeException if no resolutions are reported.
            return Screen.resolutions[Screen.resolutions.Length - 1];
        }

        /// <summary>
        /// Returns TRUE if the given resolution is available.
        /// </summary>
        public static bool IsValidResolution(int width, int height)
        {
            foreach (Resolution res in Screen.resolutions) {
                // Width and height must both match; refresh rate is not compared.
                if (res.width == width && res.height == height) return true;
            }
            return false;
        }
        #endregion


        #region METHODS
		
        /// <summary>
        /// Pushes the values stored before this change, because Screen already reports the new
        /// ones. The very first call pushes Screen's state instead.
        /// </summary>
        static void StoreScreenData(bool isRevert=false)
        {
            // Store current settings before changing them, but only if not a revert (in that case the previous one is supposed to stay on the stack)
            if (ScreenSettingsHistory.Count == 0) ScreenSettingsHistory.Push(new ScreenSettings(Screen.fullScreen, Screen.width, Screen.height)); // Default starting settings
            else if (!isRevert) ScreenSettingsHistory.Push(new ScreenSettings(isFullscreen, screenWidth, screenHeight)); // Store the latest
			
            // Store new settings
            isFullscreen = Screen.fullScreen;
            screenWidth = Screen.width;
            screenHeight = Screen.height;
            screenCenterX = (int)(screenWidth*0.5f);
            screenCenterY = (int)(screenHeight*0.5f);
            // Only windowed sizes are remembered, so GoWindowed() can return to them after
            // fullscreen.
            if (!isFullscreen) {
                lastWindowedWidth = screenWidth;
                lastWindowedHeight = screenHeight;
            }
        }
        
        IEnumerator ScreenChangingCoroutine(bool isRevert=false)
        {
            // Real time, so a timeScale of 0 doesn't hold up the timeout.
            float t = Time.realtimeSinceStartup;
            // Waits a frame so SetResolution can take effect before the first comparison.
            yield return 1;
            // Ends when Screen matches the request or after _MaxScreenChangingDuration seconds. On
            // timeout, whatever Screen reports is stored.
            while (
                Time.realtimeSinceStartup - t < _MaxScreenChangingDuration
                && (_screenChangeSettings.fullscreen != Screen.fullScreen || _screenChangeSettings.width != Screen.width || _screenChangeSettings.height != Screen.height)) {
                yield return 1; // Wait until change is complete
            }
            isChanging = false;
            // Data is stored before the event, so listeners read the new values.
            StoreScreenData(isRevert);
            DispatchScreenEvent(new ScreenEventArgs(ScreenEventArgs.EType.Changed));
            if (_onScreenChangeComplete != null) {
                // Cleared before the call, so the callback can start another change with its own
                // callback without losing it.
                GameAction temp = _onScreenChangeComplete;
                _onScreenChangeComplete = null;
                temp();
            }
        }
        #endregion
        
        #region unity methods ////////////////////////////////////////////////////////////////////////////////////////////
		
        void Awake()
        {
            _instance = this;
        }
        void Start()
        {
            // Records the starting state and seeds the history.
            StoreScreenData();
        }

        void Update()
        {
            // While a requested change is pending, the coroutine stores the data instead.
            if (isChanging) return;
			
            // Picks up changes not made through this class, such as a window resize, and stores
            // them as a normal change.
            if (isFullscreen != Screen.fullScreen || (Screen.width != screenWidth || Screen.height != screenHeight)) {
                StoreScreenData();
                DispatchScreenEvent(new ScreenEventArgs(ScreenEventArgs.EType.Changed));
            }
            
            // Debug functions
            if ((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) && Input.GetKeyDown(KeyCode.Return)) {
                // Shift+Enter forces the default windowed 800x600.
                GameConsole.Log("ScreenManager :: Force windowed default resolution");
                ApplySettings(false, MinResolutionW, MinResolutionH);
            }
        }
        #endregion
    }
}
