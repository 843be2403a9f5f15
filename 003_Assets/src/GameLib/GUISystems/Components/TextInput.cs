using System;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Enums;
using Holoville.HO2DToolkit;
using Holoville.HOTween;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.Components
{
    using HOTween = Holoville.HOTween.HOTween;

    /// <summary>
    /// Input text (to allow for a system that works with iOS and which doesn't need the keyboard to pop out in vain).
    /// </summary>
    [RequireComponent(typeof(HOtk2dButton))]
    public class TextInput : ABSDestroyableMonoBehaviour
    {
        #region Constants

        /// <summary>
        /// Input is upper-cased before this check, so lowercase letters are accepted; any other
        /// character is dropped.
        /// </summary>
        private const string _AllowedChars = "ABCDEFGHIJKILMNOPQRSTUVWXYZ0123456789_";

        #endregion

        #region Events

        /// <summary>
        /// Dispatched when the user makes an action on the text.
        /// </summary>
        public event TextInputEventDelegate TextInputEvent;
        void DispatchTextInputEvent(TextInputEventArgs e)
        {
            if (TextInputEvent != null) TextInputEvent(e);
        }

        #endregion

        #region Inspector

        [SerializeField] private GameObject _txtInputGO;
        [SerializeField] private GameObject _cursorSpriteGO;
        public bool displayAsPassword;
        public int maxChars = 15;
        public string passwordChar = "*";

        #endregion

        #region Variables

        float _txtInputX;

        bool _initialized;
        Tweener _cursorTween;
        Transform _cursorTrans;

        HOtk2dButton _bt;
        IHOtk2dTextMesh _txtInput;
        IHOtk2dSprite _cursorSprite;

        #endregion

        #region Properties

        /// <summary>
        /// True if the text has focus (that is if it's ready for typing through keyboard).
        /// </summary>
        public bool hasFocus { get; private set; }
        /// <summary>
        /// The current stored text.
        /// </summary>
        public string text { get; private set; }

        #endregion

        #region Methods

        void Start()
        {
            if (!_initialized) Initialize();
            UpdateCursorPosition();
            if (!hasFocus) _cursorSprite.gameObject.SetActive(false);

            _bt = GetComponent<HOtk2dButton>();
            _bt.Press += ButtonEventHandler;
        }

        void Update()
        {
            if (hasFocus == false) return;
            // inputString holds this frame's characters, processed in order, so mixed backspaces
            // and letters apply in sequence.
            if (Input.inputString.Length > 0) {
                string newChar;
                foreach (char k in Input.inputString) {
                    if (k == "\b"[0]) { // Backspace.
                        if (text.Length > 0) SetText(text.Substring(0, text.Length - 1));
                    } else {
                        // With fewer than 2 characters, Enter falls through and is then rejected
                        // by the allowed-characters check.
                        if (text.Length >= 2 && (k == "\n"[0] || k == "\r"[0])) { // "Return"
                            // If at least 2 chars are present, accept [Enter] as input
                            DispatchTextInputEvent(new TextInputEventArgs(TextInputEventArgs.EType.Enter, this));
                        } else if (text.Length < maxChars && k != " "[0]) { // Regular character
                            newChar = new string(k, 1).ToUpper();
                            if (_AllowedChars.IndexOf(newChar, StringComparison.Ordinal) != -1) {
                                SetText(text + newChar);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when the panel needs to be definitely disposed.
        /// </summary>
        public override void Destroy()
        {
            if (destroyed) return;

            if (_bt != null) _bt.Press -= ButtonEventHandler;

            if (_cursorTween != null) {
                _cursorTween.Kill();
                _cursorTween = null;
            }

            base.Destroy();
        }

        /// <summary>
        /// Gives or withdraws focus to this text.
        /// </summary>
        /// <param name="doFocus">If TRUE gives focus.</param>
        public void Focus(bool doFocus)
        {
            // Repeating the current state does nothing, so no duplicate Focus/Unfocus events are
            // sent.
            if (hasFocus == doFocus) return;

            if (!_initialized) Initialize();

            hasFocus = doFocus;
            if (_cursorSprite != null) {
                _cursorSprite.gameObject.SetActive(doFocus);
                if (doFocus) _cursorTween.Play();
                else _cursorTween.Pause();
            }
            DispatchTextInputEvent(new TextInputEventArgs(doFocus ? TextInputEventArgs.EType.Focus : TextInputEventArgs.EType.Unfocus, this));
        }

        /// <summary>
        /// Returns the current stored text.
        /// </summary>
        public string GetText()
        {
            if (!_initialized) Initialize();
            return text;
        }

        /// <summary>
        /// Sets the text to display AND stores it AS given.
        /// Use it to set the starting value.
        /// </summary>
        /// <param name="txt">New text</param>
        public void SetText(string txt)
        {
            if (!_initialized) Initialize();

            text = txt;
            // All but the last character are masked ("ABC" shows as "**C"), and a single character
            // is shown as is. Convert.ToChar throws unless passwordChar is exactly one character.
            _txtInput.SetTextMesh(
                displayAsPassword && txt.Length > 1
                ? new string(Convert.ToChar(passwordChar), txt.Length - 1) + txt.Substring(txt.Length - 1)
                : txt
            );
            UpdateCursorPosition();
            // This fires on every call, including when setting a starting value from code.
            DispatchTextInputEvent(new TextInputEventArgs(TextInputEventArgs.EType.Changed, this));
        }

        private void Initialize()
        {
            if (_initialized) return;

            _initialized = true;
            // Text starts empty, so GetText before any SetText returns "".
            text = "";
            _txtInputX = _txtInputGO.transform.localPosition.x;
            _txtInput = _txtInputGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
            _cursorSprite = _cursorSpriteGO.GetComponent(typeof(IHOtk2dSprite)) as IHOtk2dSprite;
            if (_cursorSprite != null) {
                _cursorTrans = _cursorSprite.transform;
                Color c = _cursorSprite.color;
                c.a = 0;
                // AutoKill(false) keeps the blink tween alive so Focus can pause and replay it;
                // Destroy kills it.
                _cursorTween = HOTween.To(_cursorSprite, 0.25f, new TweenParms().Prop("color", c).Ease(EaseType.EaseInQuad).Loops(-1, LoopType.Yoyo).AutoKill(false));
            }
        }

        void UpdateCursorPosition()
        {
            if (!_initialized) Initialize();
            Vector3 pos = _cursorTrans.localPosition;
            // The cursor sits 4 units past the width of the displayed, possibly masked, text.
            pos.x = _txtInputX + _txtInput.GetMeshDimensionsForString(_txtInput.text).x + 4;
            _cursorTrans.localPosition = pos;
        }

        #endregion

        #region Private Methods

        private void ButtonEventHandler(HOtk2dButtonEvent e)
        {
            switch (e.type) {
            // Focus is given on release; nothing in this class ever withdraws it.
            case HOtk2dButtonEventType.Release:
                Focus(true);
                break;
            }
        }

        #endregion
    }
}
