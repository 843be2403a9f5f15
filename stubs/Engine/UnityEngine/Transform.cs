// Stand-in for UnityEngine.Transform: hierarchy, local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		Vector3 _localPosition, _localScale = Vector3.one;
		Quaternion _localRotation = Quaternion.identity;
		Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();

		public Transform parent { get { return _parent; } set { SetParent(value); } }
		public int childCount { get { return _children.Count; } }
		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

		// The world position, rotation and scale stay
		void SetParent(Transform p)
		{
			if (ReferenceEquals(p, _parent)) return;
			Vector3 wPos = position, wScale = lossyScale;
			Quaternion wRot = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			if (_parent != null) _parent._children.Remove(this);
			_parent = p;
			if (p != null) p._children.Add(this);
			position = wPos;
			rotation = wRot;
			localScale = p == null ? wScale : Divide(wScale, p.lossyScale);
			if (wasActive != gameObject.activeInHierarchy) EngineHost.ActivationChanged(gameObject, !wasActive);
		}
		internal void _parentSet(Transform p)
		{
			_parent = p;
			p._children.Add(this);
		}
		internal void DetachFromParent()
		{
			if (_parent != null) _parent._children.Remove(this);
			_parent = null;
		}

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/')) {
				t = t._children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// Local scales are multiplied axis by axis, ignoring rotation. Unity derives lossyScale
		/// from the full world matrix, so the two differ under a rotated parent with unequal scale.
		/// </summary>
		public Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		/// <summary>
		/// Points are scaled, rotated and offset with the world values rather than a combined
		/// matrix. This loses the skew from a rotated, unevenly scaled parent, which Unity's
		/// TransformPoint keeps.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return Divide(Quaternion.Inverse(rotation) * (p - position), lossyScale); }

		public void Rotate(Vector3 euler, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }
		public void LookAt(Transform target) { LookAt(target.position); }

		internal Component GetComponentInChildren(Type type)
		{
			if (!gameObject.activeInHierarchy) return null;
			Component c = gameObject.GetComponent(type, false);
			if (c != null) return c;
			foreach (Transform t in _children) {
				c = t.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return gameObject.GetComponent(type, true);
		}
		internal Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var result = new List<Component>();
			CollectInChildren(type, includeInactive, result);
			return result.ToArray();
		}
		void CollectInChildren(Type type, bool includeInactive, List<Component> result)
		{
			if (!includeInactive && !gameObject.activeSelf) return;
			result.AddRange(gameObject.GetComponents(type));
			foreach (Transform t in _children) t.CollectInChildren(type, includeInactive, result);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
	}
}
