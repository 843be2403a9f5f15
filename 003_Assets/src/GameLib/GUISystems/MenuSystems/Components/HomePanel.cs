/*
 * Drives the home menu panel: it holds the menu buttons for bulk enabling and untoggling, shows
 * the current player's name and avatar, and keeps the inner panel swaying sideways. Awake collects
 * the buttons. Start reads the player data, starts the endless shake sequence and subscribes to
 * player events. Destroy removes that subscription and kills the sequence, while the event handler
 * keeps the name and avatar in step with the current player.
 */
using System.Linq;
using Holoville.GameCore;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.Events;
using Holoville.GameLib.GUISystems;
using Holoville.GameLib.PlayersSystems;
using Holoville.HO2DToolkit;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
    public class HomePanel : ABSDestroyableMonoBehaviour, IPanel
    {
        #region FIELDS

        public HOtk2dButton playButton;
        public HOtk2dButton statisticsButton;
        public HOtk2dButton highscoresButton;
        public HOtk2dButton optionsButton;
        public HOtk2dButton playersButton;
        public HOtk2dButton friendsButton;
        public HOtk2dButton creditsButton;
        public HOtk2dButton achievementsButton;
        public HOtk2dButton comingSoonButton;
        public HOtk2dButton backButton;
        [SerializeField] Transform _innerPanelTrans;
        [SerializeField] GameObject _txtUsernameGO;
        [SerializeField] GameObject _avatarGO;
        Sequence _shakeTween;
        IHOtk2dTextMesh _txtUsername;
        IHOtk2dSprite _avatarSprite;
        HOtk2dButton[] _buttons;

        #endregion

        #region Unity methods

        void Awake()
        {
            // Built in Awake so Enable and UntoggleAll work even if called before Start; every
            // button field must be assigned, or the loops hit a null reference.
            _buttons = new HOtk2dButton[] {
                                              playButton, optionsButton, statisticsButton, highscoresButton,
                                              creditsButton, playersButton, friendsButton, achievementsButton, comingSoonButton, backButton
                                          };
        }

        void Start()
        {
            // Both components are looked up by interface type, so any component implementing the
            // interface on the assigned objects will do.
            _txtUsername = _txtUsernameGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
            _txtUsername.SetTextMesh(PlayersSystem.currPlayer.name);
            _avatarSprite = _avatarGO.GetComponent(typeof(IHOtk2dSprite)) as IHOtk2dSprite;
            _avatarSprite.SetSprite(PlayersSystem.currPlayer.avatarId);
            // Shake
            _shakeTween = new Sequence(new SequenceParms().AutoKill(false).Loops(-1, LoopType.Yoyo)
                .OnUpdate(delegate {
                              // Runs after every update and snaps the world x to a whole unit,
                              // e.g. 12.37 becomes 12.
                              Vector3 v = _innerPanelTrans.position;
                              v.x = Mathf.Round(v.x); // Prevents blurring
                              _innerPanelTrans.position = v;
                          }));
            // Relative move: local x travels 40 units left of where it started over 2 s with sine
            // easing, then the yoyo brings it back.
            _shakeTween.Append(Holoville.HOTween.HOTween.To(_innerPanelTrans, 2, new TweenParms().Prop("localPosition", new PlugVector3X(-40, true)).Ease(EaseType.EaseInOutSine)));
            _shakeTween.Play();
            PlayersSystem.PlayersEvent += PlayersEventHandler;
        }

        #endregion

        #region Public methods

        public void Enable(bool doEnable)
        {
            // Only the button components' enabled flags change; the GameObjects themselves stay
            // active.
            foreach (HOtk2dButton button in _buttons) button.enabled = doEnable;
        }

        public void UntoggleAll()
        {
            foreach (HOtk2dButton button in _buttons) button.ToggleOff(true);
        }

        #endregion

        #region Unity methods

        public override void Destroy()
        {
            if (destroyed) return;

            // Without this, PlayersSystem would keep a reference to the panel and keep calling the
            // handler after the panel is gone.
            PlayersSystem.PlayersEvent -= PlayersEventHandler;
            if (_shakeTween != null) {
                _shakeTween.Kill();
                _shakeTween = null;
            }
            base.Destroy();
        }

        #endregion

        #region EventHandlers

        void PlayersEventHandler(PlayersEventArgs e)
        {
            switch (e.type) {
                case PlayersEventArgs.EType.CurrPlayerChanged:
                    _txtUsername.SetTextMesh(PlayersSystem.currPlayer.name);
                    _avatarSprite.SetSprite(PlayersSystem.currPlayer.avatarId);
                    break;
                case PlayersEventArgs.EType.PlayerAvatarChanged:
                    // Avatar changes for other players are ignored, and the name is left alone
                    // because only the avatar changed.
                    if (e.player == PlayersSystem.currPlayer) _avatarSprite.SetSprite(PlayersSystem.currPlayer.avatarId);
                    break;
            }
        }

        #endregion
    }
}
