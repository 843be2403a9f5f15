#region Namespaces


#endregion

namespace Holoville.ConnectionLib.Events
{
	#region Delegates

	/// <summary>
	/// Event delegate to pass a <c>ConnectionEventArgs</c> to the receiver.
	/// </summary>
	/// <param name="e">The <c>ConnectionEventArgs</c> to pass.</param>
	public delegate void ConnectionEventDelegate(ConnectionEventArgs e);

	#endregion
	
}
