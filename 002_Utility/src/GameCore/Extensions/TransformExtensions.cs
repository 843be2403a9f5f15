using UnityEngine;

namespace Holoville.GameCore.Extensions
{
	/// <summary>
	/// Extensions for Transform
	/// </summary>
	public static class TransformExtensions
	{
		/// <summary>
		/// Sets the world X position of the transform, leaving the other axes as they are
		/// </summary>
		public static void SetPositionX(this Transform t, float x)
		{
			// Transform.position returns a copy. Its x can't be assigned in place, so the copy is
			// edited and written back.
			Vector3 p = t.position;
			p.x = x;
			t.position = p;
		}

		/// <summary>
		/// Sets the world Y position of the transform, leaving the other axes as they are
		/// </summary>
		public static void SetPositionY(this Transform t, float y)
		{
			Vector3 p = t.position;
			p.y = y;
			t.position = p;
		}

		/// <summary>
		/// Sets the world Z position of the transform, leaving the other axes as they are
		/// </summary>
		public static void SetPositionZ(this Transform t, float z)
		{
			Vector3 p = t.position;
			p.z = z;
			t.position = p;
		}

		/// <summary>
		/// Sets the local X position of the transform, leaving the other axes as they are
		/// </summary>
		public static void SetLocalPositionX(this Transform t, float x)
		{
			// Local space is relative to the parent; for a root transform it matches world space.
			Vector3 p = t.localPosition;
			p.x = x;
			t.localPosition = p;
		}

		/// <summary>
		/// Sets the local Y position of the transform, leaving the other axes as they are
		/// </summary>
		public static void SetLocalPositionY(this Transform t, float y)
		{
			Vector3 p = t.localPosition;
			p.y = y;
			t.localPosition = p;
		}

		/// <summary>
		/// Sets the local Z position of the transform, leaving the other axes as they are
		/// </summary>
		public static void SetLocalPositionZ(this Transform t, float z)
		{
			Vector3 p = t.localPosition;
			p.z = z;
			t.localPosition = p;
		}

		/// <summary>
		/// Moves the transform along the world X axis by the given amount
		/// </summary>
		public static void ShiftPositionX(this Transform t, float amount)
		{
			// Reads the world position, so the shift follows world axes even for a child
			// transform.
			t.SetPositionX(t.position.x + amount);
		}

		/// <summary>
		/// Moves the transform along the world Y axis by the given amount
		/// </summary>
		public static void ShiftPositionY(this Transform t, float amount)
		{
			t.SetPositionY(t.position.y + amount);
		}
	}
}
