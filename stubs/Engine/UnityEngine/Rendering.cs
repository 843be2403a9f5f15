// Stand-in for Unity's rendering objects: Renderer, Material, Shader, Texture, Texture2D, MovieTexture and Camera.
// They keep their values and draw nothing; Camera turns screen points into rays.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> _props = new Dictionary<string, object>();
		public Shader shader;

		Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader;
			foreach (var p in source._props) _props[p.Key] = p.Value;
			name = source.name;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Color GetColor(string n) { return Get(n, Color.white); }
		public void SetColor(string n, Color c) { _props[n] = c; }
		public float GetFloat(string n) { return Get(n, 0f); }
		public void SetFloat(string n, float f) { _props[n] = f; }
		public Texture GetTexture(string n) { return Get<Texture>(n, null); }
		public void SetTexture(string n, Texture t) { _props[n] = t; }
		T Get<T>(string n, T def) { object v; return _props.TryGetValue(n, out v) ? (T)v : def; }
	}

	public class Renderer : Component
	{
		Material _sharedMaterial = new Material((Shader)null);
		bool _instanced;
		public bool enabled = true;

		public Material sharedMaterial { get { return _sharedMaterial; } set { _sharedMaterial = value; _instanced = false; } }
		/// <summary>The renderer's own copy of its material, made on first use.</summary>
		public Material material
		{
			get {
				if (!_instanced && _sharedMaterial != null) {
					_sharedMaterial = new Material(_sharedMaterial);
					_instanced = true;
				}
				return _sharedMaterial;
			}
			set { sharedMaterial = value; }
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	public class MovieTexture : Texture
	{
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5, fieldOfView = 60;
		public Color backgroundColor;

		public float aspect { get { return Screen.width / (float)Screen.height; } }

		/// <summary>The ray from the camera through a screen point (pixels, origin bottom left).</summary>
		public Ray ScreenPointToRay(Vector3 p)
		{
			float nx = p.x / Screen.width * 2 - 1, ny = p.y / Screen.height * 2 - 1;
			Transform t = transform;
			if (orthographic) {
				Vector3 o = t.position + t.right * (nx * orthographicSize * aspect) + t.up * (ny * orthographicSize);
				return new Ray(o, t.forward);
			}
			return new Ray(t.position, t.forward + t.right * (nx * tanHalfFov * aspect) + t.up * (ny * tanHalfFov));
		}

		/// <summary>The world point at the given screen point, z units in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Ray ray = ScreenPointToRay(p);
			if (orthographic) return ray.origin + ray.direction * p.z;
			return ray.origin + ray.direction * (p.z / Vector3.Dot(ray.direction, transform.forward));
		}

		/// <summary>The screen point (pixels, z the distance in front of the camera) of a world point.</summary>
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 d = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float halfW = orthographic ? orthographicSize * aspect : d.z * tanHalfFov * aspect, halfH = orthographic ? orthographicSize : d.z * tanHalfFov;
			return new Vector3((d.x / halfW + 1) * 0.5f * Screen.width, (d.y / halfH + 1) * 0.5f * Screen.height, d.z);
		}

		float tanHalfFov { get { return Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
	}

	/// <summary>Combining static meshes only speeds up drawing: nothing to do here.</summary>
	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject[] gos, GameObject staticBatchRoot) { }
	}
}
