// Plain stand-in of the Unity engine: Transform. World position = parent's position + parent's scale
// × local position; rotation is stored (Euler angles in 0..360) and not applied to positions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Transform _parent;
		readonly List<Transform> _children = new List<Transform>();
		Vector3 _eulerAngles;

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		internal Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
			set { localPosition = _parent == null ? value : Divide(value - _parent.position, _parent.lossyScale); }
		}

		public Vector3 eulerAngles
		{
			get { return _eulerAngles; }
			set { _eulerAngles = new Vector3(Repeat(value.x), Repeat(value.y), Repeat(value.z)); }
		}

		public Quaternion rotation { get { return new Quaternion { eulerAngles = _eulerAngles }; } }

		// Setting the parent keeps the world position.
		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 world = position;
				if (_parent != null) _parent._children.Remove(this);
				_parent = value;
				if (value != null) value._children.Add(this);
				position = world;
			}
		}

		public int childCount { get { return _children.Count; } }
		public Transform GetChild(int index) { return _children[index]; }
		public Transform FindChild(string name) { return _children.FirstOrDefault(c => c.name == name); }
		public IEnumerator GetEnumerator() { return _children.ToList().GetEnumerator(); }

		public void Translate(Vector3 translation) { position += translation; }
		/// <summary>
		/// TransformDirection returns the direction unchanged in this stub, unlike Unity, which
		/// rotates it by the transform's rotation.
		/// </summary>
		public Vector3 TransformDirection(Vector3 direction) { return direction; }
		public Vector3 InverseTransformPoint(Vector3 point) { return Divide(point - position, lossyScale); }

		internal void CopyFrom(Transform source)
		{
			localPosition = source.localPosition;
			localScale = source.localScale;
			_eulerAngles = source._eulerAngles;
		}

		static float Repeat(float angle) { return angle - (float)Math.Floor(angle / 360) * 360; }
		static Vector3 Divide(Vector3 a, Vector3 b) { return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z); }
	}
}
