/*
 * City block component whose transform, renderer and child text mesh are looked up lazily and
 * cached. SetText writes and commits text only on blocks that had a text mesh at Awake.
 */
using Holoville.GameLib.Core.Bases;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GameplaySystems.Components
{
    public class CityBlock : ABSDestroyableMonoBehaviour
    {
        private bool _hasText;
        private Transform _fooTrans;

        public Transform trans { get { return _fooTrans == null ? _fooTrans = transform : _fooTrans; } }

        private Renderer _fooRend;

        public Renderer rend { get { return _fooRend == null ? _fooRend = renderer : _fooRend; } }

        private IHOtk2dTextMesh _fooTxt;

        public IHOtk2dTextMesh txt { get { return _fooTxt ?? (_fooTxt = GetComponentInChildren(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh); } }

        private void Awake()
        {
            // The check runs once here, so a text mesh added to the children later is never used
            // by SetText.
            if (txt == null) return;

            _hasText = true;
        }

        public void SetText(string text)
        {
            if (!_hasText) return;

            txt.text = text;
            txt.Commit();
        }

        public override void Destroy()
        {
            if (destroyed) return;

            base.Destroy();
        }
    }
}
