// Stand-in for the Unity engine: Transform and RectTransform. A plain stand-in: the world position
// is the parent's plus the local one, and the world angles likewise (no rotation of positions).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Vector3 _localPosition;
        private Vector3 _localEulerAngles;
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 position
        {
            // The parent's scale is not applied either, unlike Unity.
            get { return _parent == null ? _localPosition : _parent.position + _localPosition; }
            set { _localPosition = _parent == null ? value : value - _parent.position; }
        }

        /// <summary>
        /// Each angle from 0 to 360.
        /// </summary>
        public Vector3 localEulerAngles
        {
            get { return Wrap(_localEulerAngles); }
            set { _localEulerAngles = value; }
        }

        public Vector3 eulerAngles
        {
            get { return Wrap(_parent == null ? _localEulerAngles : _parent.eulerAngles + _localEulerAngles); }
            set { _localEulerAngles = _parent == null ? value : value - _parent.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles); }
            set { eulerAngles = value.eulerAngles; }
        }

        public Vector3 forward
        {
            get
            {
                Vector3 angles = eulerAngles * (float)(Math.PI / 180);
                return new Vector3((float)(Math.Sin(angles.y) * Math.Cos(angles.x)), (float)-Math.Sin(angles.x),
                    (float)(Math.Cos(angles.y) * Math.Cos(angles.x)));
            }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 position = this.position;
            Vector3 angles = eulerAngles;
            if (_parent != null)
            {
                _parent.children.Remove(this);
            }
            _parent = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            if (worldPositionStays)
            {
                this.position = position;
                eulerAngles = angles;
            }
        }

        private static Vector3 Wrap(Vector3 angles)
        {
            return new Vector3(Wrap(angles.x), Wrap(angles.y), Wrap(angles.z));
        }

        private static float Wrap(float angle)
        {
            return (angle % 360 + 360) % 360;
        }
    }

    /// <summary>
    /// In Unity, RectTransform is a Transform. Here it is a separate component, so its localScale
    /// is not the object's transform.localScale.
    /// </summary>
    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
        public Vector3 localScale = Vector3.one;
    }
}
