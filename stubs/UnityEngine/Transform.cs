// Stand-in for Unity's Transform: the hierarchy and position, rotation and scale (world = parent * local).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds a parent link and a list of children, and stores only local position, rotation and
    /// scale; world values are built each time by walking up the parents. SetParent keeps the world
    /// values by default and runs the activation change that the new parent causes. A zero scale
    /// component gives 0 when divided, not an infinite value.
    /// </summary>
    public class Transform : Component
    {
        #region Fields
        internal Transform _parent;
        internal List<Transform> _children = new List<Transform>();
        #endregion

        #region Hierarchy
        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent)
            {
                return;
            }
            var go = gameObject;
            bool was = go.activeInHierarchy;
            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;
            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            _parent = p;
            GameObject.Version++;
            if (p != null)
            {
                p._children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = p != null ? p.lossyScale : Vector3.one;
                localScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
            }
            bool now = go.activeInHierarchy;
            if (was && !now)
            {
                go.DeactivateTree();
            }
            else if (!was && now)
            {
                go.ActivateTree();
            }
        }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                Transform found = null;
                foreach (var child in t._children)
                {
                    if (child.gameObject._name == part)
                    {
                        found = child;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                t = found;
            }
            return t;
        }

        #endregion

        #region Position, rotation, scale
        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get
            {
                return _parent == null ? localPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, localPosition);
            }
            set
            {
                if (_parent == null)
                {
                    localPosition = value;
                    return;
                }
                var local = Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
                var scale = _parent.lossyScale;
                localPosition = new Vector3(Div(local.x, scale.x), Div(local.y, scale.y), Div(local.z, scale.z));
            }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
        #endregion
    }
}
