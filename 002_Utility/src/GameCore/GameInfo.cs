/*
 * Detects the running platform once, in the static constructor before first use, and exposes it as
 * an exact type, a generic group and a touch-input flag.
 */
using Holoville.GameCore.Enums;
using UnityEngine;

namespace Holoville.GameCore
{
	/// <summary>
	/// Game informations.
	/// </summary>
	public static class GameInfo
	{
		public static PlatformType platformType{ get; private set; }
		public static GenericPlatformType genericPlatformType{ get; private set; }
		public static bool useTouchInput{ get; private set; }

		static GameInfo()
		{
			// Platform
			if (Application.isWebPlayer) {
				// The web player is checked before the editor, so it wins if both flags report
				// true.
				platformType = PlatformType.Webplayer;
			} else if (Application.isEditor) {
				platformType = PlatformType.Editor;
			} else {
				// Runtime platforms not listed here are left unassigned by this switch.
				switch (Application.platform) {
					case RuntimePlatform.WindowsPlayer:
						platformType = PlatformType.WindowsExecutable;
						break;
					case RuntimePlatform.OSXPlayer:
						platformType = PlatformType.OSXExecutable;
						break;
					case RuntimePlatform.LinuxPlayer:
						platformType = PlatformType.LinuxExecutable;
						break;
					case RuntimePlatform.Android:
						platformType = PlatformType.Android;
						break;
					case RuntimePlatform.IPhonePlayer:
						platformType = PlatformType.iOS;
						break;
				}
			}
			// Groups the exact type: the three desktop executables map to Executable, and Android
			// and iOS map to Mobile.
			switch (platformType) {
				case PlatformType.Editor:
					genericPlatformType = GenericPlatformType.Editor;
					break;
				case PlatformType.WindowsExecutable:
				case PlatformType.LinuxExecutable:
				case PlatformType.OSXExecutable:
					genericPlatformType = GenericPlatformType.Executable;
					break;
				case PlatformType.Webplayer:
					genericPlatformType = GenericPlatformType.Webplayer;
					break;
				case PlatformType.Android:
				case PlatformType.iOS:
					genericPlatformType = GenericPlatformType.Mobile;
					break;
			}
			// Input
			useTouchInput = platformType == PlatformType.Android || platformType == PlatformType.iOS;
		}
	}
}
