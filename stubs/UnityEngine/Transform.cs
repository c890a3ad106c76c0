// Engine stand-in: Transform (hierarchy, position as parent position + localPosition) and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        [SerializeField] internal Vector3 local;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent { get { return parentTransform; } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }

        public Vector3 localPosition
        {
            get { return local; }
            set { Vector3 moved = value - local; local = value; Moved(moved); }
        }
        public Vector3 position
        {
            // World position is the parent's position plus localPosition, ignoring the parent's
            // rotation and scale, and rotation is a plain field the parent never changes; in Unity
            // both follow the parent's rotation and scale.
            get { return parentTransform == null ? local : parentTransform.position + local; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        internal virtual void Moved(Vector3 delta) { }

        public void Translate(float x, float y, float z) { localPosition = local + new Vector3(x, y, z); }
        public void Rotate(float x, float y, float z) { rotation = rotation * Quaternion.Euler(x, y, z); }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 world = position;
            bool wasActive = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else Engine.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else if (!gameObject.asset) Engine.roots.Add(gameObject);
            if (worldPositionStays) local = newParent == null ? world : world - newParent.position;
            if (wasActive && !gameObject.activeInHierarchy) Engine.DisableTree(gameObject);
            if (!wasActive && gameObject.activeInHierarchy && !gameObject.asset) Engine.AwakeTree(gameObject);
        }

        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                    if (child.name == part) { next = child; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

        // Replaces this plain Transform by a RectTransform in place, as a UI component needs one.
        internal RectTransform ToRect()
        {
            if (this is RectTransform rt) return rt;
            var rect = new RectTransform { local = local, localScale = localScale, rotation = rotation, parentTransform = parentTransform, children = children };
            rect.gameObject = gameObject;
            foreach (Transform child in children) child.parentTransform = rect;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = rect;
            gameObject.components[gameObject.components.IndexOf(this)] = rect;
            gameObject.transform = rect;
            rect.awoken = awoken;
            return rect;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        [SerializeField] Vector2 min, max;

        // Edges and position are one state: moving an edge moves the rect's centre by half as much.
        public Vector2 offsetMin { get { return min; } set { local += (Vector3)((value - min) / 2); min = value; } }
        /// <summary>
        /// Setting either offset leaves sizeDelta as it is here, while Unity's offsetMin and
        /// offsetMax setters also change the rect's size.
        /// </summary>
        public Vector2 offsetMax { get { return max; } set { local += (Vector3)((value - max) / 2); max = value; } }

        /// <summary>
        /// Always centred here, as with Unity's middle pivot; Unity's rect also follows the pivot
        /// and anchors.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }

        // Moving a rect moves both of its edges.
        internal override void Moved(Vector3 delta)
        {
            min += (Vector2)delta;
            max += (Vector2)delta;
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }
}
