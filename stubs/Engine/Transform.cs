// Stand-in for the Unity engine's Transform and RectTransform (every object's transform is a
// RectTransform, as on a UI canvas), Camera, Canvas and RectTransformUtility. Positions carry no
// rotation; the camera maps world to screen by one fixed offset.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        Transform _parent;
        readonly List<Transform> _children = new List<Transform>();

        public Transform parent => _parent;
        public int childCount => _children.Count;
        public Transform GetChild(int index) => _children[index];
        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        public Vector3 position => _parent is null ? localPosition : _parent.TransformPoint(localPosition);
        internal Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        internal Vector3 TransformPoint(Vector3 local) => position + Vector3.Scale(lossyScale, local);

        internal Vector3 InverseTransformPoint(Vector3 world) {
            Vector3 offset = world - position, scale = lossyScale;
            return new Vector3(Divide(offset.x, scale.x), Divide(offset.y, scale.y), Divide(offset.z, scale.z));
        }

        static float Divide(float value, float by) => by == 0 ? 0 : value / by;

        public void SetParent(Transform parent, bool worldPositionStays = true) {
            var world = position;
            (_parent is null ? Host.roots : _parent._children).Remove(this);
            _parent = parent;
            (parent is null ? Host.roots : parent._children).Add(this);
            // Only the position is kept across the change of parent; localScale stays as it was,
            // whereas Unity with worldPositionStays also rescales the child to keep its world
            // scale.
            if (worldPositionStays) localPosition = parent is null ? world : parent.InverseTransformPoint(world);
        }

        public void DetachChildren() {
            foreach (var child in _children.ToArray()) child.SetParent(null);
        }
    }

    public class RectTransform : Transform {
        public Vector2 sizeDelta;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        /// <summary>
        /// The size is sizeDelta alone, as in Unity only when the anchors meet at one point; Unity
        /// adds the span between stretched anchors.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        /// <summary>Bottom left, top left, top right, bottom right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray) {
            var r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y));
            fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height));
            fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height));
            fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y));
        }
    }

    public class Camera : Component {
        /// <summary>The world origin sits at the middle of the screen.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position + new Vector3(Screen.width / 2f, Screen.height / 2f);
    }

    public class Canvas : Component { }

    public static class RectTransformUtility {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) =>
            cam is null ? worldPoint : cam.WorldToScreenPoint(worldPoint);

        /// <summary>The inverse of WorldToScreenPoint, then into the rectangle's local space.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) {
            Vector3 world = cam is null ? screenPoint : (Vector3)screenPoint - new Vector3(Screen.width / 2f, Screen.height / 2f);
            localPoint = rect.InverseTransformPoint(world);
            // Always reports a hit, whereas Unity returns false when the camera's ray misses the
            // rectangle's plane.
            return true;
        }
    }
}
