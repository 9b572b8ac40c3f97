// Stand-in for the engine's Transform: local position/rotation/scale under a parent, world values
// computed through the parents, children found by name or path.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentT;
		Vector3 lPos;
		Quaternion lRot = Quaternion.identity;
		Vector3 lScale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return lPos; } set { lPos = value; } }
		public Quaternion localRotation { get { return lRot; } set { lRot = value; } }
		public Vector3 localScale { get { return lScale; } set { lScale = value; } }

		public Vector3 position
		{
			get { return parentT == null ? lPos : parentT.TransformPoint(lPos); }
			set { lPos = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? lRot : parentT.rotation * lRot; }
			set { lRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		/// <summary>
		/// The scales are multiplied component by component with no regard to rotation, so under a
		/// rotated parent with non-uniform scale this can differ from Unity's lossyScale.
		/// </summary>
		public Vector3 lossyScale { get { return parentT == null ? lScale : Vector3.Scale(parentT.lossyScale, lScale); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = lRot * Vector3.Scale(lScale, p) + lPos;
			return parentT == null ? v : parentT.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentT != null) p = parentT.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(lRot) * (p - lPos);
			return new Vector3(Div(v.x, lScale.x), Div(v.y, lScale.y), Div(v.z, lScale.z));
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		// Setting the parent keeps the world position, rotation and scale, as the engine does.
		public Transform parent
		{
			get { return parentT; }
			set { SetParent(value); }
		}

		public void SetParent(Transform p)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			AttachTo(p);
			position = pos;
			rotation = rot;
			if (p != null)
			{
				Vector3 ps = p.lossyScale;
				scale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			lScale = scale;
		}

		internal void AttachTo(Transform p)
		{
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
		}

		public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }

		public int childCount { get { return children.Count; } }
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// Finds a child by name, or a descendant by path "A/B".
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public void Translate(Vector3 translation) { position += TransformDirection(translation); }

		public void Rotate(float x, float y, float z) { lRot = lRot * Quaternion.Euler(new Vector3(x, y, z)); }
		public void Rotate(Vector3 axis, float angle) { lRot = lRot * Quaternion.AngleAxis(angle, axis); }

		// the engine's old call: angle in radians about a local axis
		public void RotateAroundLocal(Vector3 axis, float angle) { lRot = lRot * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis); }
	}
}
