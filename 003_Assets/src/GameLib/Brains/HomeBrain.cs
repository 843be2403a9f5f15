/*
 * Scene brain that, on Awake, runs the shared core setup and then makes its serialized camera the
 * GUI camera for both the 2D toolkit GUI manager and DepthManager.
 */
using Holoville.HO2DToolkit;
using Holoville.GameCore;
using Holoville.GameLib.Core.Bases;
using UnityEngine;

namespace Holoville.GameLib.Brains
{
	public class HomeBrain : ABSTemporalBrain
	{
		// Serializable fields
		[SerializeField] private Camera _guiCamera;

		protected override void Awake()
		{
			base.Awake();
			HOtk2dGUIManager.defaultGuiCamera = DepthManager.guiCamera = _guiCamera;
		}

		public override void Destroy()
		{
			if (destroyed) return;

			base.Destroy();
		}
	}
}
