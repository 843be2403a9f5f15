/*
 * On Awake, removes its GameObject unless the current platform matches an entry in
 * allowedPlatforms, either destroying or deactivating it according to behaviour. Editor,
 * Executable, WebPlayer and Mobile entries compare GameInfo's generic platform type, while iOS and
 * Android compare the exact one.
 */
using System.Collections.Generic;
using Holoville.GameCore.Enums;
using UnityEngine;

namespace Holoville.GameCore.Components
{
	/// <summary>
	/// GameObject that becomes dependent from the build platform.<br/>
	/// Destroys or deactivates itself on awake depending on the build platform.
	/// </summary>
	public class PlatformDependentGameObject : MonoBehaviour
	{
		public List<AllowedPlatformType> allowedPlatforms = new List<AllowedPlatformType>();
		public BehaviourType behaviour;

		/// <summary>
		/// Types of allowed platforms
		/// </summary>
		public enum AllowedPlatformType
		{
			None,
			Editor,
			Executable,
			WebPlayer,
			Mobile,
			iOS,
			Android
		}

		/// <summary>
		/// Behaviour type
		/// </summary>
		public enum BehaviourType
		{
			Destroy,
			Deactivate
		}

		void Awake()
		{
			bool keep = true;
			foreach (AllowedPlatformType apType in allowedPlatforms) {
				// A None entry ends the scan, so later entries are ignored; a list that is empty
				// or starts with None leaves keep true and the object is removed.
				if (apType == AllowedPlatformType.None) break;
				switch (apType) {
					case AllowedPlatformType.Editor:
						if (GameInfo.genericPlatformType == GenericPlatformType.Editor) keep = false;
						break;
					case AllowedPlatformType.Executable:
						if (GameInfo.genericPlatformType == GenericPlatformType.Executable) keep = false;
						break;
					case AllowedPlatformType.WebPlayer:
						if (GameInfo.genericPlatformType == GenericPlatformType.Webplayer) keep = false;
						break;
					case AllowedPlatformType.Mobile:
						if (GameInfo.genericPlatformType == GenericPlatformType.Mobile) keep = false;
						break;
					case AllowedPlatformType.iOS:
						if (GameInfo.platformType == PlatformType.iOS) keep = false;
						break;
					case AllowedPlatformType.Android:
						if (GameInfo.platformType == PlatformType.Android) keep = false;
						break;
				}
				if (!keep) break;
			}
			// keep stays true only when no entry matched, and that is the case that removes the
			// object: [Mobile] on Android sets keep false and the object survives, while in the
			// Editor it is removed.
			if (keep) {
				switch (behaviour) {
					case BehaviourType.Destroy:
						Destroy(gameObject);
						break;
					case BehaviourType.Deactivate:
						gameObject.SetActive(false);
						break;
				}
			}
		}
	}
}
