using System.Collections.Generic;
using UnityEngine;

namespace Holoville.ConnectionLib
{
	/// <summary>
	/// Base for connection components: tracks in-flight WWW requests so they can be disposed
	/// together, and tracks whether the component was destroyed.
	/// </summary>
	public class ABSConnectionWrapper : MonoBehaviour
	{
		protected readonly List<WWW> wwwOperations = new List<WWW>(2);
		
		public bool destroyed { get; private set; }
		private bool _monoDestroying;

		/// <summary>
		/// The flag is set before Destroy so that Destroy does not call Object.Destroy on a
		/// component Unity is already destroying.
		/// </summary>
		void OnDestroy()
		{
			_monoDestroying = true;
			if ( !destroyed ) Destroy();
		}

		#region Public Methods
		
		/// <summary>
		/// Stops all the current WWW operations, without breaking the connection.
		/// (See <see cref="Destroy"/> to completely destroy the connection)
		/// </summary>
		public void StopWWWOperations()
		{
			if ( destroyed ) return;
			
			if ( ConnectionManager.logMessages ) Debug.Log( "ConnectionWrapper :: StopWWWOperations" );

			StopAllCoroutines();
			foreach ( WWW w in wwwOperations ) w.Dispose();
			wwwOperations.Clear();
		}

		/// <summary>
		/// After this, StopWWWOperations returns at once.
		/// </summary>
		public virtual void Destroy()
		{
			destroyed = true;
			if ( !_monoDestroying ) Object.Destroy( this );
		}
		
		#endregion
	}
}
