/*
 * Checks that ScreenManager notices screen size changes made outside it and that Shift+Return
 * forces windowed mode at the minimum resolution. The constructor sets a 1024x768 window before
 * subscribing to ScreenEvent, so _changes counts only the test's own changes. Dispose unsubscribes
 * and restores that window.
 */
using Holoville.GameCore;
using Holoville.GameCore.Events;
using UnityEngine;
using Xunit;

namespace Goscurry.Tests
{
	[Collection("Game")]
	public class ScreenManagerTests : System.IDisposable
	{
		int _changes;

		public ScreenManagerTests(GameFixture game)
		{
			ScreenManager.ApplySettings(false, 1024, 768);
			EngineHost.Frames(3);
			ScreenManager.ScreenEvent += OnScreenEvent;
		}

		public void Dispose()
		{
			ScreenManager.ScreenEvent -= OnScreenEvent;
			ScreenManager.ApplySettings(false, 1024, 768);
			EngineHost.Frames(3);
		}

		void OnScreenEvent(ScreenEventArgs e) { if (e.type == ScreenEventArgs.EType.Changed) _changes++; }

		[Fact]
		public void ChangesFromOutsideAreDetectedAndShiftReturnForcesWindowed()
		{
			Screen.width = 1280;
			Screen.height = 1024;
			EngineHost.Frame();
			Assert.Equal(1280, ScreenManager.screenWidth);
			Assert.Equal(1, _changes);

			ScreenManager.ApplySettings(true, 1920, 1080);
			EngineHost.Frames(3);
			Input.HoldKey(KeyCode.LeftShift);
			Input.PressKey(KeyCode.Return);
			EngineHost.Frames(4);
			Input.ReleaseKey(KeyCode.LeftShift);
			Assert.False(Screen.fullScreen);
			Assert.Equal(ScreenManager.MinResolutionW, Screen.width);
			Assert.Equal(ScreenManager.MinResolutionH, ScreenManager.screenHeight);
			// One change comes from the outside resize and two from the fullscreen apply and the
			// Shift+Return, three in all.
			Assert.Equal(3, _changes);
		}
	}
}
