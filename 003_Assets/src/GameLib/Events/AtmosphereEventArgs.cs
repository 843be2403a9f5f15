using Holoville.GameCore.Events;
using System;

namespace Holoville.GameLib.Events
{
/// <summary>
/// EventArgs for events regarding atmosphere changes.
/// </summary>
public class AtmosphereEventArgs:EventArgs
{
	public enum EType
	{
		/// <summary>
		/// An atmosphere changed.
		/// </summary>
		Change
	}

	/// <summary>
	/// Set once in the constructor; Change is the only value EType defines.
	/// </summary>
	public EType type{get;private set;}

	public AtmosphereEventArgs(EType type):base()
	{
		this.type = type;
	}
}
}
