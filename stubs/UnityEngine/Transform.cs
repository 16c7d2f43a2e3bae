// Stands in for Unity's Transform and RectTransform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        [NonSerialized] internal Transform p;
        [NonSerialized] internal List<Transform> kids = new List<Transform>();

        public bool hasChanged { get; set; } = true;

        public Transform parent
        {
            get { return p; }
            set { SetParent(value); }
        }

        public Vector3 localPosition
        {
            get { return lp; }
            set { lp = value; Changed(); }
        }

        public Quaternion localRotation
        {
            get { return lr; }
            set { lr = value; Changed(); }
        }

        public Vector3 localScale
        {
            get { return ls; }
            set { ls = value; Changed(); }
        }

        public Vector3 position
        {
            get { return (object)p == null ? lp : p.TransformPoint(lp); }
            set { localPosition = (object)p == null ? value : p.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)p == null ? lr : p.rotation * lr; }
            set { localRotation = (object)p == null ? value : Quaternion.Inverse(p.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return lr.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        public Vector3 lossyScale => (object)p == null ? ls : Vector3.Scale(p.lossyScale, ls);

        public Transform root => (object)p == null ? this : p.root;

        public int childCount => kids.Count;

        public Transform GetChild(int index) => kids[index];

        public Vector3 TransformPoint(Vector3 position)
        {
            var v = lr * Vector3.Scale(ls, position) + lp;
            return (object)p == null ? v : p.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var v = Quaternion.Inverse(lr) * (((object)p == null ? position : p.InverseTransformPoint(position)) - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public void Rotate(Vector3 axis, float angle) => localRotation = lr * Quaternion.AngleAxis(angle, axis);

        public Transform Find(string n)
        {
            var t = this;
            foreach (var s in n.Split('/'))
                if ((object)(t = t.kids.Find(k => k.name == s)) == null)
                    return null;
            return t;
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            p?.kids.Remove(this);
            p = null;
            if ((object)parent != null)
                Link(parent);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                var s = (object)p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z));
            }
            Changed();
            PlayerLoop.Awaken(go);
        }

        internal void Link(Transform parent)
        {
            p = parent;
            parent.kids.Add(this);
        }

        void Changed()
        {
            hasChanged = true;
            foreach (var k in kids)
                k.Changed();
        }

        internal RectTransform ToRect()
        {
            if (this is RectTransform r0)
                return r0;
            var r = new RectTransform { go = go, lp = lp, lr = lr, ls = ls, p = p, kids = kids };
            foreach (var k in kids)
                k.p = r;
            if ((object)p != null)
                p.kids[p.kids.IndexOf(this)] = r;
            go.comps[0] = r;
            destroyed = true;
            return r;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        /// <summary>
        /// In this stub the anchored position is just the local x and y, with anchors and pivot
        /// ignored, whereas Unity measures it from the anchor reference point to the pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(lp.x, lp.y); }
            set { localPosition = new Vector3(value.x, value.y, lp.z); }
        }
    }
}
