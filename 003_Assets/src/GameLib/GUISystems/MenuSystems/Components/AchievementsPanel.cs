/*
 * Switches an achievements screen between two stat groups, score and misc. Awake collects both
 * arrow buttons so that Enable can toggle them together. Start looks up the title text mesh, shows
 * the score group and subscribes both buttons. A release of either button flips to the other
 * group, and Destroy unsubscribes them.
 */
using Holoville.GameCore;
using Holoville.GameLib.Core.Bases;
using Holoville.GameCore.Extensions;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
    public class AchievementsPanel : ABSDestroyableMonoBehaviour, IPanel
    {
        /// <summary>
        /// Only two groups exist, so moving forward or back from either one lands on the other.
        /// </summary>
        private enum FocusPanel
        {
            Score,
            Misc
        }
        
        [SerializeField]
        private HOtk2dButton _btNext,_btPrev;
        [SerializeField]
        private GameObject _scoreStats, _miscStats;
        [SerializeField]
        private GameObject _txtTitleGO;
        //
        private FocusPanel _currFocus;
        private IHOtk2dTextMesh _txtTitle;
        private HOtk2dButton[] _buttons;

        #region Unity and Init/Destroy Methods

        void Awake()
        {
            // Filled in Awake, which runs before any Start, so Enable works as soon as the panel
            // exists.
            _buttons = new HOtk2dButton[]{ _btNext, _btPrev };
        }

        void Start()
        {
            // Looked up through the interface type; it must be set before FocusOn, which writes
            // the title.
            _txtTitle = _txtTitleGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
            FocusOn(FocusPanel.Score);

            _btNext.Press += ButtonsEventHandler;
            _btPrev.Press += ButtonsEventHandler;
        }

        public void Enable(bool doEnable)
        {
            foreach (HOtk2dButton button in _buttons) button.enabled = doEnable;
        }

        public override void Destroy()
        {
            if (destroyed) return;

            _btNext.Press -= ButtonsEventHandler;
            _btPrev.Press -= ButtonsEventHandler;

            base.Destroy();
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Stores the new focus, activates only the matching stats object and sets the title text;
        /// each enum value has its own case.
        /// </summary>
        private void FocusOn(FocusPanel panel)
        {
            _currFocus = panel;
            _scoreStats.SetActive(panel == FocusPanel.Score);
            _miscStats.SetActive(panel == FocusPanel.Misc);
            switch (panel)
            {
                case FocusPanel.Score:
                    _txtTitle.SetTextMesh("SCORE ACHIEVEMENTS");
                    break;
                case FocusPanel.Misc:
                    _txtTitle.SetTextMesh("MIXED ACHIEVEMENTS");
                    break;
            }
        }

        #endregion

        #region Callbacks
        
        private void ButtonsEventHandler(HOtk2dButtonEvent e)
        {
            switch (e.type)
            {
                case HOtk2dButtonEventType.Release:
                    // Next and prev do the same thing, because toggling between two groups has
                    // only one direction.
                    if (e.target == _btNext || e.target == _btPrev)
                    {
                        // Score goes to Misc; anything else goes back to Score.
                        if (_currFocus == FocusPanel.Score) FocusOn(FocusPanel.Misc);
                        else FocusOn(FocusPanel.Score);
                    }
                    break;
            }
        }

        #endregion
    }
}
