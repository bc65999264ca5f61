// Part of a plain stand-in for the Unity engine (not Unity's code): Transform hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPos;
        private Quaternion localRot = Quaternion.identity;
        private Vector3 localScl = new Vector3(1f, 1f, 1f);

        public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = Valid(value); } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; } }

        public Vector3 position
        {
            get { return parentTr == null ? localPos : parentTr.TransformPoint(localPos); }
            set { localPos = parentTr == null ? value : parentTr.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTr == null ? localRot : parentTr.rotation * localRot; }
            set { localRot = parentTr == null ? Valid(value) : Quaternion.Inverse(parentTr.rotation) * Valid(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentTr == null ? localScl : Vector3.Scale(parentTr.lossyScale, localScl); }
        }

        public Vector3 right { get { return rotation * new Vector3(1f, 0f, 0f); } }
        public Vector3 up { get { return rotation * new Vector3(0f, 1f, 0f); } }

        public int childCount { get { return children.Count; } }

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException in this stub. Unity
        /// throws a UnityException instead.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }

        public Transform parent
        {
            get { return parentTr; }
            set { SetParent(value); }
        }

        // Keeps the world position, rotation and (as far as possible) scale.
        public void SetParent(Transform newParent)
        {
            if (Object.IsNull(newParent)) newParent = null;
            if (newParent == parentTr || destroyed) return;
            for (Transform t = newParent; t != null; t = t.parentTr)
                if (t == this) return; // would make a cycle
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            Engine.Reparent(this, newParent);
            position = wp;
            rotation = wr;
            if (newParent != null)
            {
                Vector3 ps = newParent.lossyScale;
                localScl = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            else localScl = ws;
            Engine.Refresh(gameObject);
        }

        // A zero quaternion (default value) is taken as no rotation.
        private static Quaternion Valid(Quaternion q)
        {
            return q.x == 0f && q.y == 0f && q.z == 0f && q.w == 0f ? Quaternion.identity : q;
        }

        private static float Div(float a, float b) { return b == 0f ? a : a / b; }

        // Direct children only (inactive ones too); "a/b" paths are followed.
        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in cur.children)
                    if (c.gameObject.name == part) { found = c; break; }
                if (found == null) return null;
                cur = found;
            }
            return cur;
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localRot * Vector3.Scale(localScl, p) + localPos;
            return parentTr == null ? q : parentTr.TransformPoint(q);
        }

        internal Vector3 InverseTransformPoint(Vector3 w)
        {
            Vector3 q = parentTr == null ? w : parentTr.InverseTransformPoint(w);
            q = Quaternion.Inverse(localRot) * (q - localPos);
            return new Vector3(Div(q.x, localScl.x), Div(q.y, localScl.y), Div(q.z, localScl.z));
        }

        // Copies local values without any bookkeeping (used by Instantiate).
        internal void CopyLocal(Transform src)
        {
            localPos = src.localPos;
            localRot = src.localRot;
            localScl = src.localScl;
        }
    }
}
