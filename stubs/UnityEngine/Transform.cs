// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform with a real hierarchy and real math.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public partial class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPositionField = Vector3.zero;
        private Quaternion localRotationField = Quaternion.identity;
        private Vector3 localScaleField = Vector3.one;

        internal void CopyFrom(Transform other)
        {
            localPositionField = other.localPositionField; localRotationField = other.localRotationField; localScaleField = other.localScaleField;
            parentField = other.parentField;
            if (parentField != null) parentField.children[parentField.children.IndexOf(other)] = this;
            children.AddRange(other.children);
            foreach (var c in children) c.parentField = this;
        }

        public bool hasChanged { get; set; } = true;
        public Vector3 localPosition { get => localPositionField; set { localPositionField = value; hasChanged = true; } }
        public Quaternion localRotation { get => localRotationField; set { localRotationField = value.normalized; hasChanged = true; } }
        public Vector3 localScale { get => localScaleField; set { localScaleField = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get => localRotationField.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Matrix4x4 localToWorldMatrix => parentField == null ? Matrix4x4.TRS(localPositionField, localRotationField, localScaleField) : parentField.localToWorldMatrix * Matrix4x4.TRS(localPositionField, localRotationField, localScaleField);
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 position
        {
            get => parentField == null ? localPositionField : parentField.TransformPoint(localPositionField);
            set => localPosition = parentField == null ? value : parentField.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentField == null ? localRotationField : parentField.rotation * localRotationField;
            set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentField == null ? localScaleField : Vector3.Scale(parentField.lossyScale, localScaleField);
        public void SetPositionAndRotation(Vector3 p, Quaternion q) { position = p; rotation = q; }

        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
        public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);
        public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 TransformDirection(float x, float y, float z) => TransformDirection(new Vector3(x, y, z));
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) => localToWorldMatrix.MultiplyVector(v);
        public Vector3 InverseTransformVector(Vector3 v) => worldToLocalMatrix.MultiplyVector(v);

        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(Vector3 t, Space relativeTo) => position += relativeTo == Space.World ? t : TransformDirection(t);
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));
        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);
        public void Translate(Vector3 t, Transform relativeTo) => position += relativeTo != null ? relativeTo.TransformDirection(t) : t;
        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotationField * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotationField * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        [Obsolete("use Transform.Rotate instead.")]
        public void RotateAround(Vector3 axis, float angle) => Rotate(axis, angle * Mathf.Rad2Deg, Space.World);
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1E-10f) rotation = Quaternion.LookRotation(d, worldUp);
        }

        public Transform parent { get => parentField; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentField != null) t = t.parentField; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            // This stub has no check against making a child or the object itself the new parent,
            // which Unity refuses; such a call here leaves a loop in the hierarchy.
            if (p == parentField) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
            var wasActive = owner.activeInHierarchy;
            parentField?.children.Remove(this);
            parentField = p;
            if (p != null) { p.children.Add(this); owner.SetSceneRecursive(p.owner.sceneField); }
            if (worldPositionStays)
            {
                position = pos; rotation = rot;
                if (p != null) { var ps = p.lossyScale; localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z)); }
                else localScale = scale;
            }
            var nowActive = owner.activeInHierarchy;
            if (wasActive != nowActive) EngineHost.HierarchyActiveChanged(owner, nowActive);
        }
        static float Div(float a, float b) => b == 0f ? a : a / b;
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentField) if (t == p) return true; return false; }
        public Transform Find(string n)
        {
            var parts = n.Split('/');
            var t = this;
            foreach (var part in parts)
            {
                Transform next = null;
                foreach (var c in t.children) if (c.name == part && !c.destroyed) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string n) => Find(n);
        /// <summary>
        /// For a root object this stub always gives 0, whereas Unity gives its index among its
        /// scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => parentField == null ? 0 : parentField.children.IndexOf(this);
        /// <summary>
        /// On a root object this stub does nothing, whereas Unity reorders the scene's root
        /// objects.
        /// </summary>
        public void SetSiblingIndex(int index) { if (parentField == null) return; parentField.children.Remove(this); parentField.children.Insert(Mathf.Clamp(index, 0, parentField.children.Count), this); }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null); }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public partial class RectTransform : Transform
    {
        /// <summary>
        /// Unlike Unity, this stub stores anchoredPosition apart from localPosition, so setting one
        /// does not move the other.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
        public Vector3 anchoredPosition3D { get => new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z); set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); } }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// offsetMin and offsetMax are kept as given; unlike Unity, they do not change sizeDelta or
        /// follow it.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        /// <summary>
        /// This stub builds rect from sizeDelta and pivot alone, ignoring the anchors and the
        /// parent's size. With the default size of 100 by 100 and pivot 0.5, it gives x -50, y -50,
        /// width 100 and height 100. Unity matches this only when anchorMin equals anchorMax.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
        public enum Axis { Horizontal = 0, Vertical = 1 }
        /// <summary>
        /// Unity derives sizeDelta from the anchors, but this stub writes size straight into
        /// sizeDelta, which matches Unity only when the anchors coincide on that axis.
        /// </summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size) => sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        public void GetWorldCorners(Vector3[] corners)
        {
            var r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin)); corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax)); corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
        }
    }
}
