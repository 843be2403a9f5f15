/*
 * Fills one achievement entry of the mixed achievements overlay. SetContent writes the title and
 * description into two text meshes, then tints the title and the star by whether the achievement
 * is unlocked. The text meshes and the star sprite are looked up on the serialized GameObjects the
 * first time each is used, and then cached. Because of this, those inspector references must be
 * assigned before SetContent runs.
 */
using Holoville.GameCore.Extensions;
using Holoville.GameLib.StatsAndAchievementsSystems;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.Components
{
    /// <summary>
    /// Displayed achievements boxes when in mixed achievements overlay.
    /// </summary>
    public class MixedAchievementsBox : MonoBehaviour
    {
        #region CONSTS
        /// <summary>
        /// Star tint while locked is plain white at 30% opacity, so the star looks faded rather
        /// than recolored.
        /// </summary>
        static readonly Color _StarLockedColor = new Color(1f, 1f, 1f, 0.3f);
        static readonly Color _LockedColor = new Color(0.8078431f, 0.2784314f, 0.7568628f, 1f);
        static readonly Color _UnlockedColor = new Color(0.9960784f, 0.682353f, 0f, 1f);
        #endregion

        #region EDITOR VARS
        [SerializeField]
        GameObject _txtTitleGO;
        [SerializeField]
        GameObject _txtDescrGO;
        [SerializeField]
        GameObject _starGO;
        #endregion

        #region VARS
        /// <summary>
        /// Cache behind _txtTitle. It stays null until first access, and if the GameObject has no
        /// IHOtk2dTextMesh the lookup repeats on every access.
        /// </summary>
        IHOtk2dTextMesh _fooTxtTitle;
        IHOtk2dTextMesh _txtTitle { get {
            if (_fooTxtTitle == null) _fooTxtTitle = _txtTitleGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
            return _fooTxtTitle;
        }}
        IHOtk2dTextMesh _fooTxtDescr;
        IHOtk2dTextMesh _txtDescr { get {
            if (_fooTxtDescr == null) _fooTxtDescr = _txtDescrGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
            return _fooTxtDescr;
        }}
        IHOtk2dSprite _fooStar;
        IHOtk2dSprite _star { get {
            if (_fooStar == null) _fooStar = _starGO.GetComponent(typeof(IHOtk2dSprite)) as IHOtk2dSprite;
            return _fooStar;
        }}
        #endregion

        #region PUBLIC METHODS

        public void SetContent(string title, string descr, bool isUnlocked)
        {
            _txtTitle.SetTextMesh(title, isUnlocked ? _UnlockedColor : _LockedColor);
            _txtDescr.SetTextMesh(descr);
            _star.color = isUnlocked ? _UnlockedColor : _StarLockedColor;
        }
        #endregion
    }
}
