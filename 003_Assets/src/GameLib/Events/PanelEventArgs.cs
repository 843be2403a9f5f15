using Holoville.GameCore.Events;
using Holoville.GameLib.GUISystems.MenuSystems;
using System;

namespace Holoville.GameLib.Events
{
/// <summary>
/// EventArgs for events regarding menu panels (like applied or cancel press).
/// </summary>
public class PanelEventArgs:EventArgs
{
	public enum EType
	{
		/// <summary>
		/// A panel applied (with "Yes", "Apply" or similar buttons).
		/// </summary>
		Applied,
		/// <summary>
		/// A panel canceled (with "No", "Cancel" or similar buttons).
		/// </summary>
		Canceled,
		/// <summary>
		/// A panel is changing layout (for example when resolution changes).
		/// </summary>
		LayoutChange
	}

	public EType type{get;private set;}
	/// <summary>
	/// The panel the event concerns, stored as passed in; nothing here rejects null.
	/// </summary>
	public IPanel target{get;private set;}

	/// <summary>
	/// Both values are fixed at construction, so handlers receive an unchanging snapshot.
	/// </summary>
	public PanelEventArgs(EType type, IPanel target):base()
	{
		this.type = type;
		this.target = target;
	}
}
}
