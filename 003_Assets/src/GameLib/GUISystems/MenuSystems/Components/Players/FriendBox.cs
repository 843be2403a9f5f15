/*
 * A list entry that shows one friend's name with a delete button. Releasing that button raises the
 * static FriendsCommand event with a DeleteFriend command and the stored name. Init finds the text
 * mesh and collects the buttons only once. Awake, SetFriend and Enable all call Init, so a caller
 * can use those two methods before Awake has run. Start subscribes to each button's Press event
 * and Destroy unsubscribes. The event is static, so one subscription hears the delete commands of
 * every FriendBox.
 */
using Holoville.GameCore;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Events;
using Holoville.HO2DToolkit;
using UnityEngine;
namespace Holoville.GameLib.GUISystems.MenuSystems.Components.Players
{
    public class FriendBox : ABSDestroyableMonoBehaviour
    {
        #region Events

        /// <summary>
        /// Backing delegate shared by all instances; the event's add and remove accessors change it
        /// directly.
        /// </summary>
        private static FriendsCommandDelegate _FriendsCommand;

        public static event FriendsCommandDelegate FriendsCommand {
            add { _FriendsCommand += value; }
            remove { _FriendsCommand -= value; }
        }

        private static void DispatchFriendsCommand(FriendsCommandArgs e)
        {
            if (_FriendsCommand != null) _FriendsCommand(e);
        }
        #endregion

        #region Vars

        [SerializeField] private HOtk2dButton _btDelete;
        [SerializeField] private GameObject _txtFriendNameGO;
        /// <summary>
        /// Guards Init so the component lookup and button array are built only once.
        /// </summary>
        private bool _initialized;
        private string _friendName;
        private IHOtk2dTextMesh _txtFriendName;
        private HOtk2dButton[] _buttons;

        #endregion

        #region Methods

        protected void Awake()
        {
            Init();
        }

        protected void Start()
        {
            foreach (HOtk2dButton bt in _buttons) bt.Press += ButtonsEventHandler;
        }

        public void SetFriend(string name)
        {
            Init();
            _friendName = name;
            _txtFriendName.SetTextMesh(name);
        }

        public void Enable(bool doEnable)
        {
            Init();
            foreach (HOtk2dButton bt in _buttons) bt.enabled = doEnable;
        }

        public override void Destroy()
        {
            // Repeat calls return early. _buttons is null-checked because Init may never have run
            // on this object.
            if (destroyed) return;
            if (_buttons != null) {
                foreach (HOtk2dButton bt in _buttons) bt.Press -= ButtonsEventHandler;
            }
            base.Destroy();
        }

        private void Init()
        {
            if (_initialized) return;
            _initialized = true;
            _txtFriendName = _txtFriendNameGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
            _buttons = new HOtk2dButton[] { _btDelete };
        }

        // ===================================================================================
        // EVENT HANDLERS --------------------------------------------------------------------

        private void ButtonsEventHandler(HOtk2dButtonEvent e)
        {
            // Presses are ignored while the global interactivity flag is off.
            if (InteractivityManager.interactivityEnabled == false) return;
            switch (e.type) {
                // Only Release is handled, so the delete command is sent when the button is let
                // go, not when it is pressed.
                case HOtk2dButtonEventType.Release:
                    if (e.target == _btDelete) {
                        DispatchFriendsCommand(new FriendsCommandArgs(FriendsCommandArgs.EType.DeleteFriend, _friendName));
                    }
                    break;
            }
        }

        #endregion
    }
}
