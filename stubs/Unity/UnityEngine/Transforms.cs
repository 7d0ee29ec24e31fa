// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy, positions and the rectangles on screen.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        private readonly List<Transform> _children = new();
        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;

        internal IReadOnlyList<Transform> Children => _children;
        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public IEnumerator GetEnumerator() => new List<Transform>(_children).GetEnumerator();
        public int GetSiblingIndex() => _parent != null ? _parent._children.IndexOf(this) : Scene.Roots.IndexOf(gameObject);

        public void SetSiblingIndex(int index)
        {
            var list = _parent != null ? _parent._children : null;
            // A transform without a parent keeps its place here, while Unity reorders it among the
            // scene's root objects.
            if (list == null) return;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            var world = position;
            SetParentRaw(parent);
            if (_parent == null && !gameObject.isAsset && !gameObject.building && !Scene.Roots.Contains(gameObject)) Scene.Roots.Add(gameObject);
            // A RectTransform keeps its local values rather than its world position here, while
            // Unity also holds a RectTransform's world position when worldPositionStays is true.
            if (worldPositionStays && this is not RectTransform) position = world;
            Scene.Refresh(gameObject);
        }

        internal void SetParentRaw(Transform parent)
        {
            if (_parent != null) _parent._children.Remove(this);
            else Scene.Roots.Remove(gameObject);
            _parent = parent;
            parent?._children.Add(this);
        }

        /// <summary>Takes over the place of a plain Transform that a RectTransform replaces.</summary>
        internal void Adopt(Transform old)
        {
            _parent = old._parent; m_LocalPosition = old.m_LocalPosition; m_LocalScale = old.m_LocalScale;
            if (_parent != null) _parent._children[_parent._children.IndexOf(old)] = this;
            foreach (var child in old._children) { child._parent = this; _children.Add(child); }
        }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
        public Vector3 lossyScale => _parent == null ? m_LocalScale : Vector3.Scale(_parent.lossyScale, m_LocalScale);

        /// <summary>World position: parents' scales and positions applied; rotation is not modelled.</summary>
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition);
            set
            {
                if (_parent == null) { localPosition = value; return; }
                var s = _parent.lossyScale; var d = value - _parent.position;
                localPosition = new Vector3(s.x != 0 ? d.x / s.x : 0, s.y != 0 ? d.y / s.y : 0, s.z != 0 ? d.z / s.z : 0);
            }
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_AnchorMin = new(.5f, .5f);
        [SerializeField] private Vector2 m_AnchorMax = new(.5f, .5f);
        [SerializeField] private Vector2 m_Pivot = new(.5f, .5f);
        [SerializeField] private Vector2 m_AnchoredPosition;
        [SerializeField] private Vector2 m_SizeDelta = new(100, 100);

        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
        public Vector2 anchoredPosition { get => m_AnchoredPosition; set => m_AnchoredPosition = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }

        /// <summary>The rectangle in local space, relative to the pivot.</summary>
        public Rect rect { get { var w = WorldRect(); var s = lossyScale; return new Rect(-pivot.x * w.width / s.x, -pivot.y * w.height / s.y, w.width / s.x, w.height / s.y); } }

        /// <summary>
        /// The rectangle on screen in Unity's pixels (origin bottom-left). A root canvas covers the
        /// screen; otherwise the anchors are placed in the parent's rectangle and the pivot moved by
        /// anchoredPosition, with the scales of the object and its parents applied.
        /// </summary>
        internal Rect WorldRect()
        {
            var screen = new Rect(0, 0, Screen.width, Screen.height);
            if (GetComponent<Canvas>() is Canvas canvas && canvas.isRootCanvas) return screen;
            var parentRect = screen; var parentScale = Vector2.one;
            for (var t = parent; t != null; t = t.parent)
                if (t is RectTransform p) { parentRect = p.WorldRect(); parentScale = p.lossyScale; break; }
            var min = new Vector2(parentRect.x, parentRect.y); var size = new Vector2(parentRect.width, parentRect.height);
            var aMin = min + Vector2.Scale(anchorMin, size); var aMax = min + Vector2.Scale(anchorMax, size);
            var own = aMax - aMin + Vector2.Scale(sizeDelta, parentScale);
            var reference = aMin + Vector2.Scale(aMax - aMin, pivot);
            var pivotPoint = reference + Vector2.Scale(anchoredPosition, parentScale);
            own = Vector2.Scale(own, localScale);
            var corner = pivotPoint - Vector2.Scale(pivot, own);
            return new Rect(corner.x, corner.y, own.x, own.y);
        }

        internal Vector2 PivotWorld() { var r = WorldRect(); return new Vector2(r.x + pivot.x * r.width, r.y + pivot.y * r.height); }
    }

    public static class RectTransformUtility
    {
        /// <summary>Screen point (origin bottom-left) to a point relative to the rectangle's pivot, in its local units.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera is ignored and the result is always true; Unity uses the camera for
            // canvases not in overlay mode and returns false when the screen ray misses the
            // rectangle's plane.
            var s = rect.lossyScale;
            var d = screenPoint - rect.PivotWorld();
            localPoint = new Vector2(s.x != 0 ? d.x / s.x : 0, s.y != 0 ? d.y / s.y : 0);
            return true;
        }
    }

    public class Camera : Behaviour { }
}
