/*
 * Drives a panel for picking a screen resolution and fullscreen mode. Prev and Next step through a
 * list of the platform's resolutions, filtered to ScreenManager's minimum size, while Fullscreen
 * and Apply act on the chosen entry. Start wires the buttons and a ScreenManager change event,
 * whose Changed type calls Reset to resync the index and label with the real screen. Apply hands
 * the target to ScreenManager.ApplySettings, whose callback starts a ten-second confirmation
 * popup: YES saves the current screen into the user options, while NO or the timeout reverts.
 * Destroy unhooks both event sources and stops that countdown.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.GameCore;
using Holoville.GameCore.Events;
using Holoville.GameCore.Extensions;
using Holoville.GameLib.Core.Bases;
using Holoville.GameLib.GUISystems.MenuSystems;
using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameLib.GUISystems.Components
{
	public class ScreenSettingsPanel : ABSDestroyableMonoBehaviour, IPanel
	{
		[SerializeField]
		private HOtk2dButton _btPrev;

		[SerializeField]
		private HOtk2dButton _btNext;

		[SerializeField]
		private HOtk2dButton _btFullscreen;

		[SerializeField]
		private HOtk2dButton _btApply;

		[SerializeField]
		private GameObject _txtResolutionGO;

		private bool _initialized;

		/// <summary>
		/// Index into _resolutions of the entry being browsed; Reset folds a failed lookup (-1) to
		/// 0.
		/// </summary>
		private int _currResolutionIndex;

		/// <summary>
		/// Holds only platform resolutions at least ScreenManager.MinResolutionW by MinResolutionH,
		/// and is filled lazily on the first FindResolutionIndex call.
		/// </summary>
		private readonly List<Resolution> _resolutions = new List<Resolution>(50);

		private HOtk2dButton[] _buttons;

		/// <summary>
		/// When false, Apply and Fullscreen are disabled, and their press handlers also check this
		/// flag before acting.
		/// </summary>
		private bool _allowResolutionChange = true;

		private IHOtk2dTextMesh _txtResolution;

		private void Awake()
		{
			// Initialize is guarded by _initialized, so running it here and again from Enable
			// builds the button array at most once.
			Initialize();
		}

		private void Start()
		{
			// Reset returns early until this text mesh is found, so any Reset call before Start
			// does nothing.
			_txtResolution = _txtResolutionGO.GetComponent(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh;
			Reset();
			ScreenManager.ScreenEvent += ScreenEventHandler;
			foreach (HOtk2dButton button in _buttons)
			{
				button.Press += ButtonsEventHandler;
			}
		}

		public void Enable(bool doEnable)
		{
			Initialize();
			if (!doEnable)
			{
				// Disabling throws away any unapplied browsing by resyncing the index and label
				// with the actual screen.
				Reset();
			}
			foreach (HOtk2dButton button in _buttons)
			{
				button.enabled = doEnable;
				if (doEnable)
				{
					// This runs once per button with identical arguments, and the label shows the
					// real screen size.
					SetResolutionVisuals(ScreenManager.isFullscreen, Screen.width, Screen.height);
				}
			}
		}

		public void Reset()
		{
			if (_txtResolution == null)
			{
				return;
			}
			// If the current screen size is not in the filtered list, the index falls back to the
			// first entry, so Prev and Next browse from there.
			_currResolutionIndex = FindResolutionIndex(Screen.width, Screen.height);
			if (_currResolutionIndex == -1)
			{
				_currResolutionIndex = 0;
			}
			if (ScreenManager.isFullscreen)
			{
				_btFullscreen.ToggleOn(true);
			}
			else
			{
				_btFullscreen.ToggleOff(true);
			}
			// The label shows Screen.width by Screen.height, which can differ from the entry at
			// _currResolutionIndex after the fallback above.
			SetResolutionVisuals(ScreenManager.isFullscreen, Screen.width, Screen.height);
		}

		public override void Destroy()
		{
			if (!destroyed)
			{
				// Stops a running confirmation countdown so it cannot revert settings after the
				// panel is gone.
				StopAllCoroutines();
				ScreenManager.ScreenEvent -= ScreenEventHandler;
				foreach (HOtk2dButton button in _buttons)
				{
					button.Press -= ButtonsEventHandler;
				}
				base.Destroy();
			}
		}

		private void Initialize()
		{
			if (!_initialized)
			{
				_initialized = true;
				_buttons = new HOtk2dButton[4] { _btPrev, _btNext, _btFullscreen, _btApply };
			}
		}

		private void SetResolutionVisuals(bool isFullscreen, int width, int height)
		{
			// Fullscreen is always allowed. In windowed mode the shown height must be below the
			// largest entry's height: with 1920x1080 last, 1600x900 is allowed and 1920x1080 is
			// not. A list of 0 or 1 entries forbids every windowed choice.
			_allowResolutionChange = isFullscreen || (_resolutions.Count > 1 && height < _resolutions[_resolutions.Count - 1].height);
			_txtResolution.text = width + " X " + height;
			if (!_allowResolutionChange)
			{
				// Only Apply and Fullscreen are disabled, so Prev and Next still work and can step
				// to a smaller size that enables them again.
				_txtResolution.color = _txtResolution.color.CloneAndChangeAlpha(0.5f);
				_btApply.sprite.color = _btApply.sprite.color.CloneAndChangeAlpha(0.5f);
				_btApply.enabled = false;
				_btFullscreen.enabled = false;
			}
			else
			{
				_txtResolution.color = _txtResolution.color.CloneAndChangeAlpha(1f);
				_btApply.sprite.color = _btApply.sprite.color.CloneAndChangeAlpha(1f);
				_btApply.enabled = true;
				_btFullscreen.enabled = true;
			}
			// Commit pushes the new text and colour into the mesh.
			_txtResolution.Commit();
		}

		/// <summary>
		/// Returns the position of an exact width and height match, or -1 when none exists.
		/// </summary>
		private int FindResolutionIndex(int width, int height)
		{
			if (_resolutions.Count == 0)
			{
				GetAllowedResolutions();
			}
			for (int i = 0; i < _resolutions.Count; i++)
			{
				Resolution resolution = _resolutions[i];
				if (resolution.width == width && resolution.height == height)
				{
					return i;
				}
			}
			return -1;
		}

		private void GetAllowedResolutions()
		{
			Resolution[] resolutions = Screen.resolutions;
			_resolutions.Clear();
			foreach (Resolution resolution in resolutions)
			{
				if (resolution.width >= ScreenManager.MinResolutionW && resolution.height >= ScreenManager.MinResolutionH)
				{
					_resolutions.Add(resolution);
				}
			}
		}

		/// <summary>
		/// A fullscreen target is returned unchanged. A windowed target whose height reaches the
		/// largest entry's height is swapped for the entries below it until the height drops: with
		/// the list ending 1600x900 and 1920x1080, a windowed 1920x1080 becomes 1600x900.
		/// </summary>
		private Vector2 GetGoToResolution(bool isFullscreen, int width, int height)
		{
			if (isFullscreen)
			{
				return new Vector2(width, height);
			}
			int index = _resolutions.Count - 1;
			int maxHeight = _resolutions[index].height;
			while (height >= maxHeight)
			{
				index--;
				width = _resolutions[index].width;
				height = _resolutions[index].height;
			}
			return new Vector2(width, height);
		}

		private IEnumerator ConfirmScreenChangeCoroutine()
		{
			// Seconds left before an automatic revert.
			int revertCounter = 10;
			string msg = "Keep current screen settings?\n\nReverting in ";
			// Both callbacks call StopAllCoroutines, which ends this countdown loop as soon as the
			// player answers.
			GUISystem.ShowPopupDialog(msg + revertCounter, "YES", "NO", delegate
			{
				StopAllCoroutines();
				// YES persists whatever screen state is active now, which is the newly applied
				// one.
				Vars.options.isFullscreen = ScreenManager.isFullscreen;
				Vars.options.resolution = new int[2]
				{
					Screen.width,
					Screen.height
				};
				SaveManager.SaveUserOptions();
			}, delegate
			{
				StopAllCoroutines();
				ScreenManager.RevertSettings();
			}, false);
			// Real time since startup keeps the countdown in real seconds even when the game's
			// time scale is changed or paused.
			float init = Time.realtimeSinceStartup;
			while (revertCounter > 0)
			{
				if (Time.realtimeSinceStartup - init >= 1f)
				{
					init = Time.realtimeSinceStartup;
					revertCounter--;
					GUISystem.ChangePopupMessage(msg + revertCounter);
				}
				// Waits one frame between checks.
				yield return 0;
			}
			// Reached only if no button was pressed within the ten seconds.
			GUISystem.ClosePopup();
			ScreenManager.RevertSettings();
		}

		private void ScreenEventHandler(ScreenEventArgs e)
		{
			if (e.type == ScreenEventArgs.EType.Changed)
			{
				Reset();
			}
		}

		private void ButtonsEventHandler(HOtk2dButtonEvent e)
		{
			if (e.type != HOtk2dButtonEventType.Press)
			{
				return;
			}
			// Next and Prev stop at the list ends. They pass the Fullscreen toggle's pending
			// selection, not the live mode, so the allowance reflects the player's choice.
			if (e.target == _btNext)
			{
				if (_currResolutionIndex < _resolutions.Count - 1)
				{
					_currResolutionIndex++;
					SetResolutionVisuals(_btFullscreen.selected, _resolutions[_currResolutionIndex].width, _resolutions[_currResolutionIndex].height);
				}
				return;
			}
			if (e.target == _btPrev)
			{
				if (_currResolutionIndex > 0)
				{
					_currResolutionIndex--;
					SetResolutionVisuals(_btFullscreen.selected, _resolutions[_currResolutionIndex].width, _resolutions[_currResolutionIndex].height);
				}
				return;
			}
			if (e.target == _btFullscreen)
			{
				// Toggling Fullscreen re-evaluates the allowance for the browsed entry under the
				// new mode.
				if (_allowResolutionChange)
				{
					SetResolutionVisuals(_btFullscreen.selected, _resolutions[_currResolutionIndex].width, _resolutions[_currResolutionIndex].height);
				}
				return;
			}
			if (e.target == _btApply && _allowResolutionChange)
			{
				// Only acts when the toggle or the browsed size differs from the live screen.
				if (_btFullscreen.selected != ScreenManager.isFullscreen || _resolutions[_currResolutionIndex].width != Screen.width || _resolutions[_currResolutionIndex].height != Screen.height)
				{
					Vector2 goToResolution = GetGoToResolution(_btFullscreen.selected, _resolutions[_currResolutionIndex].width, _resolutions[_currResolutionIndex].height);
					// After the windowed step-down the target can equal ScreenManager's current
					// size and mode, so nothing is applied and Reset restores the display.
					if (_btFullscreen.selected == ScreenManager.isFullscreen && (int)goToResolution.x == ScreenManager.screenWidth && (int)goToResolution.y == ScreenManager.screenHeight)
					{
						Reset();
						return;
					}
					GUISystem.ShowPopup("Please wait...");
					ScreenManager.ApplySettings(_btFullscreen.selected, (int)goToResolution.x, (int)goToResolution.y, delegate
					{
						// The confirmation starts only once ApplySettings reports back.
						StartCoroutine(ConfirmScreenChangeCoroutine());
					}, false);
				}
			}
		}
	}
}
