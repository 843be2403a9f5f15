/*
 * Static input layer that maps input ids to key codes in two groups, keyboard and gamepad, picks
 * the group from the current control scheme, and turns gamepad axes into one-shot presses. Callers
 * such as the gameplay controls poll the Is methods each frame; those index the maps directly, so
 * ResetInputs or SetInput must have filled every id they read before the first poll. Axis presses
 * are recorded by the positive and negative axis helpers and cleared in Update once the axis
 * returns to zero or crosses over.
 */
using System.Collections.Generic;
using Holoville.GameCore;
using Holoville.GameCore.Events;
using Holoville.GameCore.Interfaces;
using Holoville.GameLib.Enums;
using Holoville.GameLib.Events;
using UnityEngine;

namespace Holoville.GameLib
{
    public class InputManager : MonoBehaviour, ISystem
    {
        /// <summary>
        /// Slot 0 holds keyboard bindings and slot 1 gamepad bindings; each dictionary is created
        /// lazily by SetInput.
        /// </summary>
        private static readonly Dictionary<int, KeyCode>[] _InputGroups = new Dictionary<int, KeyCode>[2];
        /// <summary>
        /// Axes currently counted as pressed, with the value seen when the press began; its sign
        /// decides when Update releases the axis.
        /// </summary>
        private static readonly Dictionary<string, float> _DownAxisToValue = new Dictionary<string, float>(4);
        private static readonly List<string> _DownAxisKeys = new List<string>(4); // Used to delete _DownAxisToValue values (can't be done while using _DownAxisToValue's keys in a foreach)
        private static bool _fooToggleBoost;
        /// <summary>
        /// Lets Update skip all work while no axis is held.
        /// </summary>
        private static bool _isAxisDown;
        /// <summary>
        /// Kept in step with the control scheme by its setter: 0 for keyboard, 1 for gamepad.
        /// </summary>
        private static int _currInputGroup;

        #region Event

        public static event InputManagerEventDelegate InputManagerEvent;

        #region Methods

        private static void DispatchInputManagerEvent(InputManagerEventArgs e)
        {
            if (InputManagerEvent != null) InputManagerEvent(e);
        }

        #endregion

        #endregion

        #region Properties

        private static ControlScheme _currControlScheme = ControlScheme.Keyboard;

        public static ControlScheme currControlScheme
        {
            get { return _currControlScheme; }

            set
            {
                // Asking for the gamepad while no joystick names are reported falls back to
                // keyboard without notice.
                if (value == ControlScheme.Gamepad && !isGamepadConnected) value = ControlScheme.Keyboard;
                _currControlScheme = value;

                _currInputGroup = _currControlScheme == ControlScheme.Keyboard ? 0 : 1;
                // The choice is saved and announced after the group is switched, so listeners see
                // the new group.
                SaveManager.SaveControlSchemes(true);

                DispatchInputManagerEvent(new InputManagerEventArgs(InputManagerEventArgs.EType.ControlSchemeChanged));
            }
        }

        /// <summary>
        /// Counts entries from Input.GetJoystickNames, so any listed joystick counts as connected.
        /// </summary>
        public static bool isGamepadConnected { get { return Input.GetJoystickNames().Length > 0; } }

        public static bool toggleBoost
        {
            // Touch input always reports toggle mode, whatever the stored value.
            get { return GameInfo.useTouchInput || _fooToggleBoost; }
            set { _fooToggleBoost = value; }
        }

        #endregion

        #region ISystem Methods

        public void Init()
        {
            Game.GameEvent += GameEventHandler;
        }

        private void Update() // Used only for axis inputs, because I need to reset them
        {
            if (!_isAxisDown) return;

            int axisDownCount = _DownAxisKeys.Count;
            // Walks backwards so RemoveAt does not shift entries not yet visited.
            for (int i = axisDownCount - 1; i > -1; --i) {
                string key = _DownAxisKeys[i];
                float savedValue = _DownAxisToValue[key];
                // A press is released once the axis is zero or on the opposite side; for example,
                // a press recorded at 0.8 ends when the axis reads 0 or -0.3.
                if ((savedValue > 0 && Input.GetAxis(key) <= 0) || (savedValue < 0 && Input.GetAxis(key) >= 0)) {
                    // Reset axis
                    _DownAxisToValue.Remove(key);
                    _DownAxisKeys.RemoveAt(i);
                }
            }
            // Clearing the flag once no axis is recorded lets the next frames return early.
            if (_DownAxisToValue.Count == 0) _isAxisDown = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Resets all inputs to their default values for keyboard and gamepads.
        /// </summary>
        public static void ResetInputs()
        {
            // Keyboard (input 0)
            SetInput(InputId.TurnCCW, KeyCode.LeftArrow, 0);
            SetInput(InputId.TurnCW, KeyCode.RightArrow, 0);
            SetInput(InputId.Jump, KeyCode.UpArrow, 0);
            SetInput(InputId.Evade, KeyCode.DownArrow, 0);
            SetInput(InputId.Boost, KeyCode.Space, 0);
            SetInput(InputId.Pause, KeyCode.Escape, 0);
            SetInput(InputId.Enter, KeyCode.Return, 0);
            SetInput(InputId.NextSong, KeyCode.M, 0);
            SetInput(InputId.PrevSong, KeyCode.N, 0);
            // Keyboard navigation (input 0)
            SetInput(InputId.MenuNavUp, KeyCode.UpArrow, 0);
            SetInput(InputId.MenuNavDown, KeyCode.DownArrow, 0);
            SetInput(InputId.MenuNavLeft, KeyCode.LeftArrow, 0);
            SetInput(InputId.MenuNavRight, KeyCode.RightArrow, 0);
            // Gamepad (input 1)
            SetInput(InputId.Jump, KeyCode.JoystickButton16, 1); // Jump
            SetInput(InputId.Evade, KeyCode.JoystickButton17, 1); // Evade
            SetInput(InputId.Boost, KeyCode.JoystickButton14, 1); // Boost
            SetInput(InputId.Pause, KeyCode.JoystickButton9, 1); // Pause
            SetInput(InputId.Enter, KeyCode.JoystickButton16, 1); // Enter
            SetInput(InputId.NextSong, KeyCode.JoystickButton19, 1); // Next Song
            SetInput(InputId.PrevSong, KeyCode.JoystickButton18, 1); // Prev Song
        }

        /// <summary>
        /// Sets the KeyCode to use for a specific input id and group.
        /// </summary>
        /// <param name="inputId"></param>
        /// <param name="keyCode"></param>
        /// <param name="inputGroup">-1 uses the current input group. 0 is keyboard, 1 are joysticks.</param>
        public static void SetInput(int inputId, KeyCode keyCode, int inputGroup = -1)
        {
            // Without a group argument the binding goes to the group of the current control
            // scheme.
            if (inputGroup == -1) inputGroup = _currInputGroup;
            if (_InputGroups[inputGroup] == null) _InputGroups[inputGroup] = new Dictionary<int, KeyCode>();
            // An existing binding is overwritten, so calling ResetInputs again restores defaults
            // in place.
            if (_InputGroups[inputGroup].ContainsKey(inputId)) _InputGroups[inputGroup][inputId] = keyCode;
            else _InputGroups[inputGroup].Add(inputId, keyCode);
        }

        /// <summary>
        /// Returns the KeyCode saved for a specific input id and group.
        /// </summary>
        /// <param name="inputId"></param>
        /// <param name="inputGroup">-1 uses the current input group.</param>
        public static KeyCode GetInputKeyCode(int inputId, int inputGroup = -1)
        {
            if (inputGroup == -1) inputGroup = _currInputGroup;
            // Unlike the Is methods, a missing group or id yields KeyCode.None rather than an
            // exception.
            return _InputGroups[inputGroup] == null || !_InputGroups[inputGroup].ContainsKey(inputId) ? KeyCode.None : _InputGroups[inputGroup][inputId];
        }

        #region Input handlers

        public static bool IsJump()
        {
            // Indexes the map directly, so an unbound id throws KeyNotFoundException.
            return Input.GetKeyDown(_InputGroups[_currInputGroup][InputId.Jump]);
        }

        public static bool IsEvade()
        {
            return Input.GetKeyDown(_InputGroups[_currInputGroup][InputId.Evade]);
        }

        /// <summary>
        /// Returns true only if boost is pressed.
        /// </summary>
        public static bool IsBoost()
        {
            return Input.GetKeyDown(_InputGroups[_currInputGroup][InputId.Boost]);
        }

        /// <summary>
        /// Returns true only if boost is released.
        /// </summary>
        public static bool IsBoostUp()
        {
            // True only on the frame the boost key is released, which hold-mode boosting uses to
            // stop.
            return Input.GetKeyUp(_InputGroups[_currInputGroup][InputId.Boost]);
        }

        public static bool IsNextSong()
        {
            // Song changes fire on key release, not on press.
            return Input.GetKeyUp(_InputGroups[_currInputGroup][InputId.NextSong]);
        }

        public static bool IsPrevSong()
        {
            return Input.GetKeyUp(_InputGroups[_currInputGroup][InputId.PrevSong]);
        }

        public static bool IsPause()
        {
            // Pause and Enter listen to both groups whatever the scheme, so both maps must hold
            // these ids.
            return Input.GetKeyDown(_InputGroups[0][InputId.Pause]) || Input.GetKeyDown(_InputGroups[1][InputId.Pause]);
        }

        public static bool IsEnter()
        {
            return Input.GetKeyDown(_InputGroups[0][InputId.Enter]) || Input.GetKeyDown(_InputGroups[1][InputId.Enter]);
        }

        public static bool IsEnterUp()
        {
            return Input.GetKeyUp(_InputGroups[0][InputId.Enter]) || Input.GetKeyUp(_InputGroups[1][InputId.Enter]);
        }

        public static bool IsTurnCCW()
        {
            bool r;
            switch (_currControlScheme) {
            case ControlScheme.Gamepad:
                // On a gamepad, turning uses the Horizontal axis instead of the stored bindings; a
                // held stick counts as one press.
                r = GetNegativeAxisDown("Horizontal");
                break;
            default:
                // Every scheme other than Gamepad reads the current group's turn keys.
                r = Input.GetKeyDown(_InputGroups[_currInputGroup][InputId.TurnCCW]);
                break;
            }
            return r;
        }

        public static bool IsTurnCW()
        {
            bool r;
            switch (_currControlScheme) {
            case ControlScheme.Gamepad:
                r = GetPositiveAxisDown("Horizontal");
                break;
            default:
                r = Input.GetKeyDown(_InputGroups[_currInputGroup][InputId.TurnCW]);
                break;
            }
            return r;
        }

        public static bool IsMenuNavUp()
        {
            // Menu navigation always reads group 0 keys, plus the Vertical axis, whatever the
            // scheme.
            return GetPositiveAxisDown("Vertical") || Input.GetKeyDown(_InputGroups[0][InputId.MenuNavUp]);
        }

        public static bool IsMenuNavDown()
        {
            return GetNegativeAxisDown("Vertical") || Input.GetKeyDown(_InputGroups[0][InputId.MenuNavDown]);
        }

        public static bool IsMenuNavLeft()
        {
            return GetNegativeAxisDown("Horizontal") || Input.GetKeyDown(_InputGroups[0][InputId.MenuNavLeft]);
        }

        public static bool IsMenuNavRight()
        {
            return GetPositiveAxisDown("Horizontal") || Input.GetKeyDown(_InputGroups[0][InputId.MenuNavRight]);
        }

        #endregion Input handlers

        #endregion Public Methods

        #region Private Methods

        private static void Reset()
        {
        }

        #region Axes

        private static bool GetPositiveAxisDown(string unityId)
        {
            // An axis already recorded returns false in both directions until Update releases it,
            // so the same axis used for turning and menu navigation yields one true per push.
            if (_DownAxisToValue.ContainsKey(unityId)) return false;
            float axis = Input.GetAxis(unityId);
            // The first frame the axis is positive records it and returns true; for example,
            // Horizontal at 0.5 gives true once, then false every frame until the stick returns.
            if (axis > 0) {
                _DownAxisToValue.Add(unityId, axis);
                _DownAxisKeys.Add(unityId);
                _isAxisDown = true;
                return  true;
            }
            return false;
        }

        private static bool GetNegativeAxisDown(string unityId)
        {
            // Same as the positive case with the sign reversed.
            if (_DownAxisToValue.ContainsKey(unityId)) return false;
            float axis = Input.GetAxis(unityId);
            if (axis < 0) {
                _DownAxisToValue.Add(unityId, axis);
                _DownAxisKeys.Add(unityId);
                _isAxisDown = true;
                return true;
            }
            return false;
        }

        #endregion

        #endregion

        #region Event Handlers

        private void GameEventHandler(GameEventArgs e)
        {
            switch (e.type) {
            case GameEventArgs.EType.LoadLevel:
                Reset();
                break;
            }
        }

        #endregion
    }
}
