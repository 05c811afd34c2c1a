// Stand-in for Unity's API (2D physics: boxes, overlap queries, trigger messages): Unity can't run here. See README.md.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        // The collider's box in world units: centre and half size.
        internal virtual (Vector2 centre, Vector2 half) Box() => (transform.position, Vector2.zero);

        internal bool Meets(Collider2D other)
        {
            var (a, ah) = Box();
            var (b, bh) = other.Box();
            return Mathf.Abs(a.x - b.x) <= ah.x + bh.x && Mathf.Abs(a.y - b.y) <= ah.y + bh.y;
        }
        internal bool Meets(Vector2 point, float radius)
        {
            var (c, h) = Box();
            float dx = Mathf.Max(Mathf.Abs(point.x - c.x) - h.x, 0), dy = Mathf.Max(Mathf.Abs(point.y - c.y) - h.y, 0);
            return dx * dx + dy * dy <= radius * radius;
        }

        public int OverlapCollider(ContactFilter2D filter, List<Collider2D> results)
        {
            results.Clear();
            // Only useTriggers is read from the filter in this stub, and boxes are tested without
            // rotation.
            results.AddRange(Physics2D.Colliders().Where(c => c != this && (filter.useTriggers || !c.isTrigger) && Meets(c)));
            return results.Count;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new(1, 1);
        /// <summary>
        /// The box stays axis-aligned and ignores the transform's rotation in this stub, unlike
        /// Unity, which turns the collider with its object.
        /// </summary>
        internal override (Vector2 centre, Vector2 half) Box()
        {
            var s = transform.lossyScale;
            return ((Vector2)transform.position, new Vector2(Mathf.Abs(size.x * s.x) / 2, Mathf.Abs(size.y * s.y) / 2));
        }
    }

    public class Rigidbody2D : Component
    {
        internal Vector2? moveTo;
        public float gravityScale = 1;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public void MovePosition(Vector2 position) { moveTo = position; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public struct ContactFilter2D
    {
        public bool useTriggers;
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new();

        internal static IEnumerable<Collider2D> Colliders() =>
            Host.components.OfType<Collider2D>().Where(c => !c.destroyed && c.enabledValue && c.gameObject.activeInHierarchy);

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1) =>
            OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) =>
            Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Meets(point, radius)).ToArray();

        // One physics step: queued moves, then trigger enter and exit messages.
        internal static void Step()
        {
            foreach (var rb in Host.components.OfType<Rigidbody2D>().Where(r => r.moveTo != null).ToList())
            {
                rb.position = rb.moveTo.Value;
                rb.moveTo = null;
            }
            var all = Colliders().ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if ((all[i].isTrigger || all[j].isTrigger) && all[i].gameObject != all[j].gameObject && all[i].Meets(all[j]))
                        now.Add((all[i], all[j]));
            foreach (var (a, b) in touching.Where(p => !now.Contains(p)).ToList()) Message(a, b, "OnTriggerExit2D");
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList()) Message(a, b, "OnTriggerEnter2D");
            touching = now;
        }

        static void Message(Collider2D a, Collider2D b, string name)
        {
            if (a.destroyed || b.destroyed) return;
            foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Host.Send(m, name, b);
            foreach (var m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Host.Send(m, name, a);
        }

        internal static void Reset() => touching = new();
    }
}
