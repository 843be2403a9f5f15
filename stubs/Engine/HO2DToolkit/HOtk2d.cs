// Stand-in for the HO2DToolkit plug-in (Holoville.HO2DToolkit): the sprite and text mesh interfaces the game uses,
// with one plain component each that keeps its text, colour, sprite name and scale and draws nothing.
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
		string spriteName { get; set; }
	}

	public interface IHOtk2dTextMesh : IHOtk2dBase
	{
		string text { get; set; }
		void Commit();
	}

	public class HOtk2dSprite : MonoBehaviour, IHOtk2dSprite
	{
		[SerializeField] Color _color = Color.white;
		[SerializeField] Vector3 _scale = Vector3.one;
		[SerializeField] string _spriteName = "";

		public Color color { get { return _color; } set { _color = value; } }
		public Vector3 scale { get { return _scale; } set { _scale = value; } }
		public string spriteName { get { return _spriteName; } set { _spriteName = value; } }
	}

	public class HOtk2dTextMesh : MonoBehaviour, IHOtk2dTextMesh
	{
		[SerializeField] Color _color = Color.white;
		[SerializeField] Vector3 _scale = Vector3.one;
		[SerializeField] string _text = "";

		/// <summary>The text as last committed (what would be drawn).</summary>
		public string committedText { get; private set; } = "";
		public Color color { get { return _color; } set { _color = value; } }
		public Vector3 scale { get { return _scale; } set { _scale = value; } }
		public string text { get { return _text; } set { _text = value; } }
		public void Commit() { committedText = _text; }
	}
}
