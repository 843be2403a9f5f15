using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.Components
{
    /// <summary>
    /// Updates the text to display a version number.
    /// </summary>
    public class VersionText : MonoBehaviour
    {
        void Start()
        {
            // Runs once at Start, so later changes to Vars.Version are not shown.
            IHOtk2dTextMesh txt = GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
            txt.text = "v " + Vars.Version;
            txt.Commit();
        }
    }
}
