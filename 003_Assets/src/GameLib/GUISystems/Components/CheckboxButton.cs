/*
 * Shows a checkbox mark on a toolkit button: the child text reads "X" while the button is selected
 * and "-" otherwise. The text is refreshed at Start and on every Toggle event. An optional
 * description object is shown while this component is enabled and hidden while it is disabled.
 */
using UnityEngine;

namespace Holoville.GameLib.GUISystems.Components
{
    
    using Holoville.GameLib.Core.Bases;
    using Holoville.GameCore.Extensions;
    using HO2DToolkit;

    /// <summary>
    /// Required because the cached _thisButton getter, Start and Destroy all expect the button on
    /// this same object.
    /// </summary>
    [RequireComponent(typeof(HOtk2dButton))]
    public class CheckboxButton : ABSDestroyableMonoBehaviour
    {
        [SerializeField] private GameObject _description;

        #region Shared

        private HOtk2dButton _fooThisButton;
        private IHOtk2dTextMesh _fooTxt;

        #region Getters/Setters

        private HOtk2dButton _thisButton
        {
            get
            {
                // Looked up on first access only, then served from the backing field.
                if (_fooThisButton == null) _fooThisButton = GetComponent<HOtk2dButton>();
                return _fooThisButton;
            }
        }

        private IHOtk2dTextMesh _txt
        {
            get
            {
                // GetComponentInChildren also searches this object itself; the first text mesh
                // found is cached.
                if (_fooTxt == null) _fooTxt = GetComponentInChildren(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
                return _fooTxt;
            }
        }

        #endregion

        #endregion

        #region Unity Calls

        void Start()
        {
            SetText();
            _thisButton.Toggle += ToggleButtonHandler;
        }

        private void OnEnable()
        {
            if(_description != null)
                _description.SetActive(true);
        }

        private void OnDisable()
        {
            if(_description != null)
                _description.SetActive(false);
        }

        /// <summary>
        /// Removes the Toggle handler before base destruction, and the destroyed flag turns repeat
        /// calls into no-ops.
        /// </summary>
        public override void Destroy()
        {
            if (destroyed) return;
            if (_thisButton != null) {
                _thisButton.Toggle -= ToggleButtonHandler;
            }
            base.Destroy();
        }

        void SetText()
        {
            _txt.SetTextMesh( _thisButton.selected ? "X" : "-", null);
        }

        void ToggleButtonHandler(HOtk2dButtonEvent e)
        {
            SetText();
        }
        #endregion
    }
}
