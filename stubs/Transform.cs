// Stand-in for the game engine's Transform (not the engine itself). A child follows its parent's
// moves, but its rotation and scale do not compose with the parent's: rotation, eulerAngles and
// localEulerAngles are all the object's own, and localScale is its own size.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Transform : Component, IEnumerable
    {
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal Vector3 offset;
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 position
        {
            get { return parentTransform == null ? offset : parentTransform.position + offset; }
            set { offset = parentTransform == null ? value : value - parentTransform.position; }
        }

        /// <summary>Host: setting the parent keeps the offset from the parent as it was.</summary>
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null)
                    parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null)
                    value.children.Add(this);
            }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.ToEuler(); }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return eulerAngles; }
            set { eulerAngles = value; }
        }

        public Vector3 forward { get { return rotation.Apply(new Vector3(0f, 0f, 1f)); } }

        public int childCount { get { return children.Count; } }

        public Transform FindChild(string name)
        {
            return children.Find(c => c.gameObject.name == name);
        }

        public void Rotate(Vector3 eulerAngles, Space relativeTo)
        {
            Quaternion turn = Quaternion.Euler(eulerAngles);
            rotation = relativeTo == Space.Self ? rotation.Times(turn) : turn.Times(rotation);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d == Vector3.zero)
                return;
            double flat = Math.Sqrt(d.x * d.x + d.z * d.z);
            eulerAngles = new Vector3(Quaternion.Degrees(Math.Atan2(-d.y, flat)),
                                      Quaternion.Degrees(Math.Atan2(d.x, d.z)), 0f);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(children).GetEnumerator();
        }
    }
}
