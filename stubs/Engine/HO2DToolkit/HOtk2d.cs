// Stand-in for the HO2DToolkit plug-in (Holoville.HO2DToolkit): the sprite, sliced sprite, text mesh and slider
// interfaces the game uses, with one plain component each that keeps its text, colour, sprite name, size and scale
// and draws nothing; and the button, whose events are mirrored on HOtk2dGUIManager's static events.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HO2DToolkit
{
	public interface IHOtk2dBase
	{
		GameObject gameObject { get; }
		Transform transform { get; }
		Color color { get; set; }
		Vector3 scale { get; set; }
	}

	public interface IHOtk2dSprite : IHOtk2dBase
	{
		void SetSprite(string spriteName);
		string GetSpriteName();
		Bounds GetBounds();
	}

	public interface IHOtk2dSlicedSprite : IHOtk2dSprite
	{
		Vector2 dimensions { get; set; }
	}

	public interface IHOtk2dTextMesh : IHOtk2dBase
	{
		string text { get; set; }
		void Commit();
		Vector2 GetMeshDimensionsForString(string str);
	}

	public interface IHOtk2dHorizontalSlider
	{
		void IncreaseBy(float percentage);
		void DecreaseBy(float percentage);
	}

	[RequireComponent(typeof(Renderer))]
	public class HOtk2dSprite : MonoBehaviour, IHOtk2dSprite
	{
		[SerializeField] protected Color _color = Color.white;
		[SerializeField] protected Vector3 _scale = Vector3.one;
		[SerializeField] protected string _spriteName = "";
		[SerializeField] protected Vector2 _size = new Vector2(64, 64);

		public Color color { get { return _color; } set { _color = value; } }
		public Vector3 scale { get { return _scale; } set { _scale = value; } }
		public void SetSprite(string spriteName) { _spriteName = spriteName; }
		public string GetSpriteName() { return _spriteName; }
		/// <summary>
		/// Bounds come from the stored size (64 by 64 unless dimensions are set) times the absolute
		/// scale, centred on the transform, rather than from the sprite's mesh as in the toolkit.
		/// </summary>
		public virtual Bounds GetBounds() { return new Bounds(transform.position, new Vector3(_size.x * Mathf.Abs(_scale.x), _size.y * Mathf.Abs(_scale.y), 0)); }
	}

	public class HOtk2dSlicedSprite : HOtk2dSprite, IHOtk2dSlicedSprite
	{
		public Vector2 dimensions { get { return _size; } set { _size = value; } }
	}

	[RequireComponent(typeof(Renderer))]
	public class HOtk2dTextMesh : MonoBehaviour, IHOtk2dTextMesh
	{
		const float _CharWidth = 10, _LineHeight = 20;
		[SerializeField] Color _color = Color.white;
		[SerializeField] Vector3 _scale = Vector3.one;
		[SerializeField] string _text = "";

		public Color color { get { return _color; } set { _color = value; } }
		public Vector3 scale { get { return _scale; } set { _scale = value; } }
		public string text { get { return _text; } set { _text = value; } }
		/// <summary>
		/// Empty in this stub; the toolkit's Commit rebuilds the text mesh after its text or
		/// settings change.
		/// </summary>
		public void Commit() { }
		/// <summary>
		/// Measures with a fixed character width and line height instead of the font's glyphs:
		/// "AB\nCDE" at scale 1 gives 30 by 40.
		/// </summary>
		public Vector2 GetMeshDimensionsForString(string str)
		{
			string[] lines = (str ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Mathf.Max(longest, l.Length);
			return new Vector2(longest * _CharWidth * _scale.x, lines.Length * _LineHeight * _scale.y);
		}
	}

	public enum HOtk2dButtonEventType { RollOver, Press, Release, Toggle, Select }

	public class HOtk2dButtonEvent
	{
		public readonly HOtk2dButtonEventType type;
		public readonly HOtk2dButton target;
		public HOtk2dButtonEvent(HOtk2dButtonEventType type, HOtk2dButton target)
		{
			this.type = type;
			this.target = target;
		}
	}

	public delegate void HOtk2dButtonEventDelegate(HOtk2dButtonEvent e);

	/// <summary>A button on a sprite. Press reports both its Press and its Release; toggle buttons of the same group act as radio buttons.</summary>
	[RequireComponent(typeof(HOtk2dSprite))]
	public class HOtk2dButton : MonoBehaviour
	{
		public string id = "";
		public bool isToggle;
		public string toggleGroupId = "";
		bool _selected;

		public event HOtk2dButtonEventDelegate Press, Toggle, Select;

		public Transform trans { get { return transform; } }
		public bool selected { get { return _selected; } }
		public IHOtk2dSprite sprite { get { return GetComponent(typeof(IHOtk2dSprite)) as IHOtk2dSprite; } }
		/// <summary>The label (the text mesh among the button's children).</summary>
		public string text
		{
			get { IHOtk2dTextMesh t = textMesh; return t == null ? "" : t.text; }
			set {
				IHOtk2dTextMesh t = textMesh;
				t.text = value;
				t.Commit();
			}
		}
		IHOtk2dTextMesh textMesh { get { return GetComponentInChildren(typeof(IHOtk2dTextMesh)) as IHOtk2dTextMesh; } }

		/// <summary>A full click: a toggle toggles as it is pressed, then press and release.</summary>
		public void SimulatePress()
		{
			if (!enabled || !gameObject.activeInHierarchy) return;
			if (isToggle) {
				if (_selected && toggleGroupId == "") ToggleOff(true);
				else ToggleOn(true);
			}
			Dispatch(HOtk2dButtonEventType.Press);
			Dispatch(HOtk2dButtonEventType.Release);
		}

		public void ToggleOn(bool dispatchEvents = true)
		{
			if (_selected) return;
			_selected = true;
			if (toggleGroupId != "") {
				foreach (HOtk2dButton b in FindObjectsOfType<HOtk2dButton>()) {
					if (b != this && b.toggleGroupId == toggleGroupId) b.ToggleOff(false);
				}
			}
			if (!dispatchEvents) return;
			Dispatch(HOtk2dButtonEventType.Toggle);
			Dispatch(HOtk2dButtonEventType.Select);
		}

		public void ToggleOff(bool dispatchEvents = true)
		{
			if (!_selected) return;
			_selected = false;
			if (dispatchEvents) Dispatch(HOtk2dButtonEventType.Toggle);
		}

		void Dispatch(HOtk2dButtonEventType type)
		{
			var e = new HOtk2dButtonEvent(type, this);
			switch (type) {
				case HOtk2dButtonEventType.Toggle:
					if (Toggle != null) Toggle(e);
					break;
				case HOtk2dButtonEventType.Select:
					if (Select != null) Select(e);
					break;
				default:
					if (Press != null) Press(e);
					break;
			}
			HOtk2dGUIManager.Dispatch(e);
		}
	}

	public static class HOtk2dGUIManager
	{
		public static Camera defaultGuiCamera;
		public static event HOtk2dButtonEventDelegate RollOver, Press, Select;

		internal static void Dispatch(HOtk2dButtonEvent e)
		{
			HOtk2dButtonEventDelegate d;
			switch (e.type) {
				case HOtk2dButtonEventType.Toggle:
					return;
				case HOtk2dButtonEventType.Select:
					d = Select;
					break;
				default:
					d = Press;
					break;
			}
			if (d != null) d(e);
		}
	}
}
