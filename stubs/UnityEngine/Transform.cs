// Stand-in for the Unity engine's Transform and RectTransform (no engine here): local and world
// position/rotation, scale, the parent/child hierarchy (reparenting keeps the world position).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform up_;
        internal List<Transform> children = new List<Transform>();
        Vector3 lp = Vector3.zero;
        Quaternion lr = Quaternion.identity;
        Vector3 ls = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return lp; }
            set { lp = value; }
        }

        public Quaternion localRotation
        {
            get { return lr; }
            set { lr = value; }
        }

        public Vector3 localScale
        {
            get { return ls; }
            set { ls = value; }
        }

        public Vector3 position
        {
            get { return up_ == null ? lp : up_.TransformPoint(lp); }
            set { lp = up_ == null ? value : up_.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return up_ == null ? lr : up_.rotation * lr; }
            set { lr = up_ == null ? value : Quaternion.Inverse(up_.rotation) * value; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Transform parent
        {
            get { return up_; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return up_ == null ? this : up_.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public bool IsChildOf(Transform parent)
        {
            return this == parent || (up_ != null && up_.IsChildOf(parent));
        }

        // worldPositionStays keeps the world position and rotation; the scripts and activity follow the new parent
        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            // Nothing here stops a transform from becoming its own parent or the child of one of
            // its descendants, whereas Unity refuses such a parent.
            up_?.children.Remove(this);
            up_ = parent;
            parent?.children.Add(this);
            // Only position and rotation are restored here, whereas Unity also changes localScale
            // so that the world scale stays the same.
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
            }
            if (wasActive != gameObject.activeInHierarchy)
            {
                Host.SyncTree(gameObject);
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = lp + lr * Vector3.Scale(ls, point);
            return up_ == null ? p : up_.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = Quaternion.Inverse(lr) * ((up_ == null ? point : up_.InverseTransformPoint(point)) - lp);
            return new Vector3(Div(p.x, ls.x), Div(p.y, ls.y), Div(p.z, ls.z));
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        public void Rotate(Vector3 eulerAngles)
        {
            lr = lr * Quaternion.Euler(eulerAngles);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 1e-10f)
            {
                rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }

        // AddComponent<RectTransform>(): this transform is replaced by a RectTransform in the same place
        internal RectTransform BecomeRect()
        {
            var rect = new RectTransform { lp = lp, lr = lr, ls = ls, up_ = up_, children = children };
            if (up_ != null)
            {
                up_.children[up_.children.IndexOf(this)] = rect;
            }
            foreach (var child in children)
            {
                child.up_ = rect;
            }
            rect.gameObject = gameObject;
            gameObject.components[gameObject.components.IndexOf(this)] = rect;
            Host.comps[Host.comps.IndexOf(this)] = rect;
            gameObject.tr = rect;
            rect.awoken = awoken;
            destroyed = true;
            return rect;
        }
    }

    // pivot and anchors in the middle: anchoredPosition is the local x, y
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - sizeDelta / 2f; }
            set { Vector2 max = offsetMax; sizeDelta = max - value; anchoredPosition = value + sizeDelta / 2f; }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + sizeDelta / 2f; }
            set { Vector2 min = offsetMin; sizeDelta = value - min; anchoredPosition = min + sizeDelta / 2f; }
        }
    }
}
