// Stand-in for Unity's physics: box colliders as world bounds, and rays cast against them.
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds
		{
			get {
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; ++i) {
					Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					Vector3 w = transform.TransformPoint(corner);
					min = Vector3.Min(min, w);
					max = Vector3.Max(max, w);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
		public Vector3 point { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static RaycastHit[] RaycastAll(Ray ray, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return SphereCastAll(ray, 0, distance, layerMask);
		}

		/// <summary>The colliders that a sphere moved along the ray touches (the ray against the bounds grown by the radius).</summary>
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (Component c in EngineHost.FindObjects(typeof(Collider))) {
				var col = (Collider)c;
				float d;
				if (!col.enabled || (layerMask & (1 << col.gameObject.layer)) == 0) continue;
				// Rays are tested against each collider's axis-aligned world bounds. For a sphere
				// cast those bounds are grown by the diameter. Unity instead tests the rotated box
				// and sweeps a real sphere, so a turned box here is also hit in the empty corners
				// of its bounds.
				Bounds b = col.bounds;
				b.size += Vector3.one * (radius * 2);
				if (b.IntersectRay(ray, out d) && d <= distance) hits.Add(new RaycastHit { collider = col, distance = d, point = ray.GetPoint(d) });
			}
			return hits.ToArray();
		}
	}
}
