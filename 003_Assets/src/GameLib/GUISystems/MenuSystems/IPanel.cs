using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems
{
	/// <summary>
	/// Interface for all panels that need to change their state via a boolean.
	/// </summary>
	public interface IPanel
	{
		/// <summary>
		/// These match the names Unity's Component already exposes, so a MonoBehaviour satisfies
		/// them without extra code.
		/// </summary>
		GameObject gameObject { get; }
		Transform transform { get; }

		/// <summary>
		/// Enables or disables a panel
		/// </summary>
		/// <param name="doEnable"></param>
		void Enable( bool doEnable );
	}
}
