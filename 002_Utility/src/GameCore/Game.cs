using System.Collections;
using System.Collections.Generic;
using Holoville.GameCore.Events;
using Holoville.GameCore.Extensions;
using Holoville.GameCore.Interfaces;
using Holoville.HO2DToolkit;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.GameCore
{
    /// <summary>
    /// Main game loader and event dispatcher.
    /// </summary>
    public class Game : MonoBehaviour
    {
        #region EVENTS
        /// <summary>
        /// Static, so subscribers outlive scenes and must unsubscribe themselves when destroyed.
        /// </summary>
        private static GameEventDelegate _eGameEvent;
        public static event GameEventDelegate GameEvent
        {
            add { _eGameEvent += value; }
            remove { _eGameEvent -= value; }
        }
        private static void DispatchGameEvent(GameEventArgs e)
        {
            if (_eGameEvent != null) _eGameEvent(e);
        }
        #endregion

        #region PRIVATE VARS
        private static bool _initialized;
        /// <summary>Assigning the mouse screen lock directly by using <see cref="Screen.lockCursor"/> generates weird results in certain situations,
        /// so if the hotkey for mouse lock is assigned, we must use this workaround.</summary>
        static bool _mouseShouldBeLocked;
        static bool _waitingForClickToContinue; // Used to wait for the hints to be finished reading before finalizing the level load
        /// <summary>
        /// The setter below dispatches ApplicationStateChange only when the value actually changes.
        /// </summary>
        static Enums.ApplicationState _fooApplicationState = Enums.ApplicationState.Startup;
        static string[] _hints;
        static Components.LevelLoadScreen _levelLoadScreen;
        #endregion


        #region PROPERTIES
        public static bool hasFocus { get; private set; }
        public static bool isLoading { get; private set; }
        public static int currentLevel { get; private set; }
        public static int levelBeingLoaded { get; private set; }
        public static Enums.ApplicationState applicationState {
            get { return _fooApplicationState; }
            private set {
                if (_fooApplicationState == value) return; // Only dispatch if changing value
                _fooApplicationState = value;
                DispatchGameEvent(new GameEventArgs(GameEventArgs.EType.ApplicationStateChange));
            }
        }
        #endregion
        
        #region PUBLIC METHODS ///////////////////////////////////////////////////////////////////////////////////////////
		
        public static void Init()
        {
            if (_initialized) return; // Init must be calld only once
			
            _initialized = true;
            hasFocus = true;
            // Both indexes start at the open level, so the first OnLevelLoaded keeps currentLevel
            // as it is.
            int currLevel = Application.loadedLevel;
            levelBeingLoaded = currLevel;
            currentLevel = currLevel;
            // The Game component created here calls OnLevelLoaded from Start for the level already
            // open.
            GameObject holder = new GameObject("- - - GAME", typeof(Game));
            GameObject screenManagerHolder = new GameObject("- ScreenManager", typeof(ScreenManager));
            screenManagerHolder.transform.parent = holder.transform;
            Object.DontDestroyOnLoad(holder);
            Object.DontDestroyOnLoad(screenManagerHolder);
            // Hints
            TextAsset txtAsset = Resources.Load("_Texts/Hints") as TextAsset;
            // One hint per line. A literal backslash-n inside a hint becomes a real line break.
            _hints = txtAsset.text.Split('\n');
            Resources.UnloadAsset(txtAsset);
            for (int i = 0; i < _hints.Length; ++i) _hints[i] = _hints[i].Replace("\\n", "\n");
            // LEVEL LOADING SCREEN
            _levelLoadScreen = ((GameObject)Instantiate(Resources.Load("LevelLoadScreen"))).GetComponent<Components.LevelLoadScreen>();
            _levelLoadScreen.gameObject.name = "- " + _levelLoadScreen.gameObject.name;
            _levelLoadScreen.trans.parent = holder.transform;
            // Hidden until LoadLevel shows it. It survives level loads together with the holder.
            _levelLoadScreen.Hide();
            Object.DontDestroyOnLoad(_levelLoadScreen.gameObject);
            SetLevelLoadingScreenPos();
        }

        /// <summary>
        /// Loads the given level (unity's BuildIndex). Dispatches a <see cref="LoadLevel"/> event.
        /// </summary>
        /// <param name="showHints">If TRUE shows a random hint.</param>
        public static void LoadLevel(int levelId, bool showHints=false)
        {
            // State and the LoadLevel event come before Application.LoadLevel, so listeners still
            // see the old scene with levelBeingLoaded set.
            isLoading = true;
            levelBeingLoaded = levelId;
            applicationState = Enums.ApplicationState.LoadingLevel;
            DispatchGameEvent(new GameEventArgs(GameEventArgs.EType.LoadLevel));
            // The int Range excludes its max, so the index stays inside _hints. A null hint hides
            // the hint text.
            _levelLoadScreen.Show(showHints ? _hints[Random.Range(0, _hints.Length)] : null, false);
            // Centered again in case the resolution changed since Init.
            SetLevelLoadingScreenPos();
            // The previous LevelIsReady faded the background to alpha 0, so it is made opaque
            // again.
            _levelLoadScreen.background.color = _levelLoadScreen.background.color.CloneAndChangeAlpha(1);
            Application.LoadLevel(levelBeingLoaded);
        }
        
        /// <summary>
        /// Locks/unlocks the cursor to the application screen.
        /// </summary>
        /// <param name="doLock">TRUE to lock the cursor, FALSE to unlock it.</param>
        public static void LockCursor(bool doLock)
        {
            // The flag records the intended lock, so Update can tell when something else released
            // it.
            Screen.lockCursor = _mouseShouldBeLocked = doLock;
            // BUGFIX > if I do Screen.lockCursor = (!Screen.lockCursor) it generates the error "ArgumentNullException: Argument cannot be null.",
            // but if I do Screen.lockCursor = bool it seems to work. Keep in mind that I do them in the same cycle, so it probably has something to do with getting the value before changing it.
        }
        #endregion


        #region unity methods
		
        void Start()
        {
            // The first level was loaded before this object existed, so Start stands in for
            // OnLevelWasLoaded.
            OnLevelLoaded();
        }
        // Must be after Start because otherwise it causes the following exception: OnLevelWasLoaded can get called before Update on the first frame due to the way Unity delays level loading based on Monobehavior.Awake() (see Application and WaitForLevelLoad call!) You should move your object creation into a function which is called by both OnLevelWasLoaded and Update.
        void OnLevelWasLoaded()
        {
            OnLevelLoaded();
        }
        
        void OnApplicationFocus(bool focus)
        {
            // Dispatched on every call, even if the focus state didn't change.
            hasFocus = focus;
            DispatchGameEvent(new GameEventArgs(hasFocus ? GameEventArgs.EType.Focus : GameEventArgs.EType.Blur));
        }

        void OnApplicationQuit()
        {
            // Setting the state dispatches ApplicationStateChange before Quitting.
            applicationState = Enums.ApplicationState.Quitting;
            DispatchGameEvent(new GameEventArgs(GameEventArgs.EType.Quitting));
        }
		
        void Update()
        {
            // The flag is cleared, so the event fires once per external unlock.
            if (_mouseShouldBeLocked && !Screen.lockCursor) {
                // Mouse was locked but something externally unlocked it.
                _mouseShouldBeLocked = false;
                DispatchGameEvent(new GameEventArgs(GameEventArgs.EType.MouseUnlockedByExternalEvent));
            }

            // Any key or mouse button ends the wait polled by LevelIsReadyCoroutine.
            if (_waitingForClickToContinue && Input.anyKeyDown) _waitingForClickToContinue = false;
        }
        #endregion


        #region methods
		
        // Called when a level is loaded
        void OnLevelLoaded()
        {
            isLoading = false;
            currentLevel = levelBeingLoaded;
            applicationState = Enums.ApplicationState.WaitingForLoadedLevelToBeReady;
            // Main events
            DispatchGameEvent(new GameEventArgs(GameEventArgs.EType.LevelWasLoaded));
            // Waits only when a hint was shown; loads without hints go straight on to ready.
            if (_levelLoadScreen.hasVisibleHints) _waitingForClickToContinue = true;
            // Runs on the persistent Game object, so the coroutine isn't stopped by the scene
            // change.
            StartCoroutine(LevelIsReadyCoroutine());
        }
		
        IEnumerator LevelIsReadyCoroutine()
        {
            // Wait for components to finish their initialization and check for the Awake method
            yield return 0;
            yield return 0;
            yield return 0;
            // If hints are visible, wait for them to be finished reading
            if (_waitingForClickToContinue) _levelLoadScreen.ShowContinue();
            while (_waitingForClickToContinue) yield return 0;
            // Level ready
            applicationState = Enums.ApplicationState.Ready;
            // Not active when no load screen was shown, as for the level open at Init.
            if (_levelLoadScreen.gameObject.activeSelf) {
                // Completing the continue tween first restores the text's original material before
                // the fade.
                _levelLoadScreen.HideContent();
                IHOtk2dSprite background = _levelLoadScreen.background;
                // Fades the background over 0.3 s, then hides the screen. This tween uses the
                // default update type, unlike the continue text.
                HOTween.HOTween.To(background, 0.3f, new TweenParms().Prop("color", _levelLoadScreen.background.color.CloneAndChangeAlpha(0)).Ease(EaseType.EaseInQuad).OnComplete(delegate {
                    _levelLoadScreen.Hide();
                }));
            }
            // Sent right away, without waiting for the fade, and after the state is already Ready.
            DispatchGameEvent(new GameEventArgs(GameEventArgs.EType.LevelIsReady));
        }

        static void SetLevelLoadingScreenPos()
        {
            // Truncation keeps the screen on whole pixels: 1025 wide gives x 512. Its z is kept.
            _levelLoadScreen.trans.position = new Vector3(
                (int)(Screen.width * 0.5f), (int)(Screen.height * 0.5f), _levelLoadScreen.trans.position.z
            );
        }
        #endregion
    }
}
