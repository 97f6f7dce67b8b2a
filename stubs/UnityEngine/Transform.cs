// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform (hierarchy, local/world values through the parent chain).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		Vector3 _lp; Quaternion _lr = Quaternion.identity; Vector3 _ls = Vector3.one;

		protected internal Transform() { }

		public Vector3 localPosition { get => _lp; set => _lp = value; }
		public Quaternion localRotation { get => _lr; set => _lr = value.normalized; }
		public Vector3 localScale { get => _ls; set => _ls = value; }
		public Vector3 localEulerAngles { get => _lr.eulerAngles; set => _lr = Quaternion.Euler(value); }
		public Vector3 position
		{
			get => ReferenceEquals(_parent, null) ? _lp : _parent.TransformPoint(_lp);
			set => _lp = ReferenceEquals(_parent, null) ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => ReferenceEquals(_parent, null) ? _lr : _parent.rotation * _lr;
			set => _lr = (ReferenceEquals(_parent, null) ? value : Quaternion.Inverse(_parent.rotation) * value).normalized;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => ReferenceEquals(_parent, null) ? _ls : Vector3.Scale(_parent.lossyScale, _ls);
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;

		public Vector3 TransformPoint(Vector3 p)
		{
			var v = _lp + _lr * Vector3.Scale(_ls, p);
			return ReferenceEquals(_parent, null) ? v : _parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var v = ReferenceEquals(_parent, null) ? p : _parent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(_lr) * (v - _lp), _ls);
		}
		static Vector3 Div(Vector3 a, Vector3 s) => new Vector3(s.x == 0 ? 0 : a.x / s.x, s.y == 0 ? 0 : a.y / s.y, s.z == 0 ? 0 : a.z / s.z);

		public void Rotate(Vector3 euler) => localRotation = _lr * Quaternion.Euler(euler);
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
		public void Rotate(Vector3 axis, float angle) => localRotation = _lr * Quaternion.AngleAxis(angle, axis);
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public Transform parent { get => _parent; set => SetParent(value, true); }
		public Transform root { get { var t = this; while (!ReferenceEquals(t._parent, null)) t = t._parent; return t; } }
		public int childCount => _children.Count;
		public Transform GetChild(int index) => _children[index];
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, null) ? ReferenceEquals(_parent, null) : ReferenceEquals(p, _parent)) return;
			for (var a = p; !ReferenceEquals(a, null); a = a._parent)
				if (ReferenceEquals(a, this)) { Debug.LogError("SetParent: a Transform cannot be a child of itself"); return; }
			var go = _go; var was = go.activeInHierarchy;
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			SetParentRaw(p);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				var ps = ReferenceEquals(p, null) ? Vector3.one : p.lossyScale;
				_ls = Div(ws, ps);
			}
			var now = go.activeInHierarchy;
			if (!was && now) EngineHost.Activate(go);
			else if (was && !now) EngineHost.Deactivate(go);
		}
		internal void SetParentRaw(Transform p)
		{
			if (!ReferenceEquals(_parent, null)) _parent._children.Remove(this);
			_parent = p;
			if (!ReferenceEquals(p, null)) p._children.Add(this);
		}
		internal void CopyLocalTo(Transform t)
		{
			t._lp = _lp; t._lr = _lr; t._ls = _ls;
			if (this is RectTransform a && t is RectTransform b) a.CopyRectTo(b);
		}
		/// <summary>
		/// With no parent this gives 0 and SetSiblingIndex does nothing, unlike Unity, where a root
		/// transform has an index among the scene's roots and can be moved there.
		/// </summary>
		public int GetSiblingIndex() => ReferenceEquals(_parent, null) ? 0 : _parent._children.IndexOf(this);
		public void SetSiblingIndex(int index)
		{
			if (ReferenceEquals(_parent, null)) return;
			var l = _parent._children; l.Remove(this);
			l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
		}
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
		public bool IsChildOf(Transform p)
		{
			for (var t = this; !ReferenceEquals(t, null); t = t._parent) if (ReferenceEquals(t, p)) return true;
			return false;
		}
		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				if (part == "..") { t = t._parent; if (ReferenceEquals(t, null)) return null; continue; }
				Transform next = null;
				foreach (var c in t._children) if (c._go._name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) => Find(path);
		public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();
	}

	public sealed class RectTransform : Transform
	{
		Vector2 _anchorMin = new Vector2(0.5f, 0.5f), _anchorMax = new Vector2(0.5f, 0.5f), _pivot = new Vector2(0.5f, 0.5f), _sizeDelta = new Vector2(100, 100);


		internal void CopyRectTo(RectTransform t) { t._anchorMin = _anchorMin; t._anchorMax = _anchorMax; t._pivot = _pivot; t._sizeDelta = _sizeDelta; }
		Rect ParentRect => _parent is RectTransform p ? p.rect : new Rect(0, 0, 0, 0);
		Vector2 AnchorRef
		{
			get { var pr = ParentRect; return pr.min + Vector2.Scale(new Vector2(Mathf.LerpUnclamped(_anchorMin.x, _anchorMax.x, _pivot.x), Mathf.LerpUnclamped(_anchorMin.y, _anchorMax.y, _pivot.y)), pr.size); }
		}

		public Vector2 anchorMin { get => _anchorMin; set => _anchorMin = value; }
		public Vector2 anchorMax { get => _anchorMax; set => _anchorMax = value; }
		public Vector2 pivot { get => _pivot; set => _pivot = value; }
		public Vector2 sizeDelta { get => _sizeDelta; set => _sizeDelta = value; }
		public Vector2 anchoredPosition
		{
			get => (Vector2)localPosition - AnchorRef;
			set { var a = AnchorRef; localPosition = new Vector3(value.x + a.x, value.y + a.y, localPosition.z); }
		}
		public Rect rect
		{
			get
			{
				var size = _sizeDelta + Vector2.Scale(_anchorMax - _anchorMin, ParentRect.size);
				return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
			}
		}
		public Vector2 offsetMin
		{
			get => anchoredPosition - Vector2.Scale(_sizeDelta, _pivot);
			set { var o = value - offsetMin; _sizeDelta -= o; anchoredPosition += Vector2.Scale(o, Vector2.one - _pivot); }
		}
		public Vector2 offsetMax
		{
			get => anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot);
			set { var o = value - offsetMax; _sizeDelta += o; anchoredPosition += Vector2.Scale(o, _pivot); }
		}
	}
}
