/*
 * Shows a count for one city type: Awake caches the first text mesh found on the object or its
 * children, and SetCount writes "X" with the number on the next line.
 */
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Enums;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.MenuSystems.Components.Trophies
{
	public class CityTrophy : MonoBehaviour
	{
		public CityType cityType;

		private IHOtk2dTextMesh _txtCount;
	
	// UNITY METHODS ------------------------

		private void Awake()
		{
			_txtCount = GetComponentInChildren( typeof(IHOtk2dTextMesh) ) as IHOtk2dTextMesh;
		}
		
		// Sets the current number of cities this trophy represents
		public void SetCount( int count )
		{
			_txtCount.SetTextMesh( "X\n"+count );
		}
	}
}
