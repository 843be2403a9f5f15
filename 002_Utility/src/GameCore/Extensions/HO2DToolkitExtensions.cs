using Holoville.HO2DToolkit;
using UnityEngine;

namespace Holoville.GameCore.Extensions
{
	/// <summary>
	/// Extensions for HO2DToolkit elements
	/// </summary>
	public static class HO2DToolkitExtensions
	{
		/// <summary>
		/// Sets the text (and optionally the color) of the text mesh and commits it
		/// </summary>
		public static void SetTextMesh(this IHOtk2dTextMesh textMesh, string text, Color? color = null)
		{
			textMesh.text = text;
			// The current color is kept when none is given.
			if (color != null) textMesh.color = (Color)color;
			// Commit runs once after both assignments, so text and color are applied together.
			textMesh.Commit();
		}

		/// <summary>
		/// Sets the color of the text mesh and commits it
		/// </summary>
		public static void SetTextMesh(this IHOtk2dTextMesh textMesh, Color color)
		{
			textMesh.color = color;
			textMesh.Commit();
		}
	}
}
