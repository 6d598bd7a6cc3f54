// Stand-in for the Unity engine: a 2D transform (position, a z angle, scale) with parent and
// children. Not Unity's code; written from the game's calls.
using System.Collections.Generic;

namespace UnityEngine {

	public class Transform : Component {
		Vector3 localPos;
		float localAngle;
		Vector3 scale = new Vector3(1, 1, 1);
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Transform parent { get { return parentTransform; } }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }

		/// <summary>
		/// Only the z angle is kept: the getter gives 0 for x and y and the setter ignores them,
		/// unlike Unity, which keeps all three Euler angles.
		/// </summary>
		public Vector3 localEulerAngles {
			get { return new Vector3(0, 0, Mathf.Repeat(localAngle, 360)); }
			set { localAngle = value.z; }
		}

		internal float angle { get { return parentTransform == null ? localAngle : localAngle + parentTransform.angle; } }

		internal Vector3 lossyScale {
			get {
				if (parentTransform == null) return scale;
				Vector3 p = parentTransform.lossyScale;
				return new Vector3(scale.x * p.x, scale.y * p.y, scale.z * p.z);
			}
		}

		public Quaternion rotation {
			get { return new Quaternion(angle); }
			set { localAngle = parentTransform == null ? value.angle : value.angle - parentTransform.angle; }
		}

		public Vector3 position {
			get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		internal Vector3 TransformPoint(Vector3 p) {
			Vector3 local = localPos + Rotate(new Vector3(p.x * scale.x, p.y * scale.y, p.z * scale.z), localAngle);
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}

		internal Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 local = Rotate((parentTransform == null ? p : parentTransform.InverseTransformPoint(p)) - localPos, -localAngle);
			return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
		}

		static Vector3 Rotate(Vector3 v, float degrees) {
			float c = Mathf.Cos(degrees * Mathf.Deg2Rad), s = Mathf.Sin(degrees * Mathf.Deg2Rad);
			return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
		}

		//Moves along the object's own rotated axes
		public void Translate(Vector3 translation) {
			position += Rotate(translation, angle);
		}

		//Keeps the world position, rotation and scale
		public void SetParent(Transform newParent) {
			Vector3 pos = position, lossy = lossyScale;
			float worldAngle = angle;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			Vector3 p = newParent == null ? new Vector3(1, 1, 1) : newParent.lossyScale;
			scale = new Vector3(lossy.x / p.x, lossy.y / p.y, lossy.z / p.z);
			rotation = new Quaternion(worldAngle);
			position = pos;
		}

		public Transform GetChild(int index) { return children[index]; }

		public void DetachChildren() {
			foreach (Transform child in children.ToArray()) child.SetParent(null);
		}

		internal void Adopt(Transform newParent) {
			parentTransform = newParent;
			children = new List<Transform>();
			newParent?.children.Add(this);
		}
	}
}
