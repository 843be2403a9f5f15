using Holoville.GameLib.Core.Bases;
using Holoville.HO2DToolkit;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components
{
	/// <summary>
	/// Panel with static content: enabling it only enables its buttons
	/// </summary>
	public class CreditsPanel : ABSDestroyableMonoBehaviour, IPanel
	{
		public void Enable(bool doEnable)
		{
			// Passing true also reaches buttons on inactive children, so hidden parts of the panel
			// are switched as well.
			foreach (HOtk2dButton button in GetComponentsInChildren<HOtk2dButton>(true)) button.enabled = doEnable;
		}
	}
}
