// Stand-in for Unity's Transform and RectTransform: a parent chain with local and world position,
// rotation and scale, children by index, name or path.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public bool hasChanged { get; set; }

		public Transform parent { get { return _parent; } set { SetParent(value, true); } }
		public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		public int GetSiblingIndex() { return _parent == null ? 0 : _parent.children.IndexOf(this); }
		public void SetSiblingIndex(int index) { if (_parent != null) { _parent.children.Remove(this); _parent.children.Insert(Mathf.Clamp(index, 0, _parent.children.Count), this); } }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t._parent) if (t == p) return true; return false; }
		public void DetachChildren() { foreach (var c in children.ToList()) c.SetParent(null); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			var pos = position; var rot = rotation; var scale = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (wasActive != gameObject.activeInHierarchy && gameObject.inScene && !Engine.deferring)
				Engine.ActivationChanged(gameObject, !wasActive);
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var s = lossyScale;
			var v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 TransformDirection(float x, float y, float z) { return rotation * new Vector3(x, y, z); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public Vector3 TransformVector(Vector3 v) { return rotation * Vector3.Scale(lossyScale, v); }

		public void Translate(Vector3 t) { Translate(t, Space.Self); }
		public void Translate(Vector3 t, Space space) { position += space == Space.Self ? TransformDirection(t) : t; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
		public void Rotate(Vector3 euler, Space space)
		{
			var q = Quaternion.Euler(euler);
			if (space == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(float x, float y, float z, Space space) { Rotate(new Vector3(x, y, z), space); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space space)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			if (space == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
		}
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var d = worldPosition - position;
			if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, worldUp);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 anchoredPosition { get { return new Vector2(localPosition.x, localPosition.y); } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
		public Vector2 anchorMin { get; set; }
		public Vector2 anchorMax { get; set; }
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
		public void SetSizeWithCurrentAnchors(Axis axis, float size) { sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size); }
		public enum Axis { Horizontal, Vertical }
	}
}
