/*
 * Checks two scene components in the shared game: a depth controller that moves the clicked
 * collider of its managed set to the front, and a movie component that starts its renderer's movie
 * texture with its loop and wrap settings. Panels and clicks come from two small helpers. Each
 * test destroys what it built, so later tests of the shared game do not find it.
 */
using Holoville.GameCore;
using Holoville.GameCore.Components;
using UnityEngine;
using Xunit;

namespace Goscurry.Tests
{
	[Collection("Game")]
	public class DepthAndMovieTests
	{
		public DepthAndMovieTests(GameFixture game) { }

		/// <summary>
		/// Builds a 200 by 200 box collider centred at (x, 0, z). The camera's orthographic size is
		/// half the screen height, so one unit is one pixel. A panel at x = -50 therefore covers
		/// screen x from centre-150 to centre+50.
		/// </summary>
		static BoxCollider Panel(string name, float x, float z)
		{
			var go = new GameObject(name, typeof(BoxCollider));
			go.transform.position = new Vector3(x, 0, z);
			go.GetComponent<BoxCollider>().size = new Vector3(200, 200, 1);
			return go.GetComponent<BoxCollider>();
		}

		/// <summary>
		/// Presses the left mouse button at a screen point, then runs two frames before the caller
		/// checks the panels.
		/// </summary>
		static void ClickAt(float x, float y)
		{
			Input.mousePosition = new Vector3(x, y, 0);
			Input.PressKey(KeyCode.Mouse0);
			EngineHost.Frames(2);
		}

		[Fact]
		public void AClickFocusesTheNearestColliderOfItsController()
		{
			var camGo = new GameObject("GUI Camera", typeof(Camera));
			camGo.transform.position = new Vector3(0, 0, -100);
			camGo.GetComponent<Camera>().orthographic = true;
			camGo.GetComponent<Camera>().orthographicSize = Screen.height * 0.5f;
			DepthManager.guiCamera = camGo.GetComponent<Camera>();
			BoxCollider front = Panel("Front", -50, 0), back = Panel("Back", 50, 10);
			var controller = new GameObject("Depth", typeof(DepthController)).GetComponent<DepthController>();
			controller.managedColliders = new Collider[] { front, back };
			Assert.Contains(controller, DepthManager.EnabledDepthControllers);

			// Centre+120 is world x 120. That is inside the back panel's -50 to 150 but past the
			// front panel's edge at 50.
			ClickAt(Screen.width * 0.5f + 120, Screen.height * 0.5f); // Only the back panel is there
			Assert.Equal(0, back.transform.position.z); // In front
			Assert.Equal(1, front.transform.position.z);

			// With interactivity off, a click on the front panel alone must leave the order as it
			// is. The flag is turned back on right away so the later clicks count.
			InteractivityManager.interactivityEnabled = false;
			ClickAt(Screen.width * 0.5f - 120, Screen.height * 0.5f);
			InteractivityManager.interactivityEnabled = true;
			Assert.Equal(0, back.transform.position.z);

			// World x 0 lies in both panels. Back now sits at z 0, the nearer of the two to the
			// camera at z -100, so it keeps the front place.
			ClickAt(Screen.width * 0.5f, Screen.height * 0.5f); // Both overlap: the nearest one wins
			Assert.Equal(0, back.transform.position.z);
			ClickAt(Screen.width * 0.5f - 120, Screen.height * 0.5f);
			Assert.Equal(0, front.transform.position.z);

			// Deactivating the controller's GameObject must take it out of the manager's enabled
			// list.
			controller.gameObject.SetActive(false);
			Assert.DoesNotContain(controller, DepthManager.EnabledDepthControllers);
			// Object.Destroy takes effect at the end of a frame, hence the frame after it.
			foreach (Component c in new Component[] { camGo.transform, front, back, controller }) Object.Destroy(c.gameObject);
			EngineHost.Frame();
		}

		[Fact]
		public void AutoplayMoviePlaysTheMovieOfItsRenderer()
		{
			var go = new GameObject("Movie", typeof(Renderer));
			var movie = new MovieTexture();
			go.renderer.material.mainTexture = movie;
			AutoplayMovie autoplay = go.AddComponent<AutoplayMovie>();
			autoplay.loop = true;
			autoplay.wrapMode = TextureWrapMode.Clamp;
			// The loop and wrap settings were set before this frame, and after it the movie must
			// play with both copied.
			EngineHost.Frame();
			Assert.True(movie.isPlaying);
			Assert.True(movie.loop);
			Assert.Equal(TextureWrapMode.Clamp, movie.wrapMode);
			Object.Destroy(go);
		}
	}
}
