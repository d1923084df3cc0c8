// Stand-in for the Unity engine (namespace UnityEngine): only what the plugin, the other
// stand-ins and the host (example, tests) call. No rendering, no real physics engine.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<GameObject> s_live = new List<GameObject>();
        private static int s_nextInstanceID;
        private int m_instanceID = ++s_nextInstanceID;
        private bool m_destroyed;

        public virtual string name { get; set; } = "";

        public int GetInstanceID() => m_instanceID;

        /// <summary>A live copy of the object and each of its components, woken in order.</summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.transform.localScale;
            // Components are shallow copies, so a class-typed field such as a list is shared with
            // the original; Unity copies serialized fields, giving the clone its own lists.
            foreach (Component component in original.m_components.Skip(1))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.m_instanceID = ++s_nextInstanceID;
                copy.Attach(clone);
            }
            foreach (Component component in copy.m_components) component.Wake();
            return copy;
        }

        /// <summary>
        /// Takes effect at once and leaves children alive; Unity destroys at the end of the frame
        /// and takes child objects with it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.m_destroyed = true;
            if (obj is GameObject gameObject)
            {
                foreach (Component component in gameObject.m_components) component.m_destroyed = true;
                s_live.Remove(gameObject);
            }
        }

        /// <summary>The components of type T on live objects.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component =>
            s_live.SelectMany(gameObject => gameObject.m_components.OfType<T>()).ToArray();

        private static bool IsNull(Object obj) => ReferenceEquals(obj, null) || obj.m_destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object obj) => !IsNull(obj);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        private bool m_isPrefab;

        public GameObject(string name = "")
        {
            this.name = name;
            Attach(new Transform());
            s_live.Add(this);
        }

        public Transform transform => (Transform)m_components[0];

        /// <summary>Marks content that the game builds: never woken, never found in the world.</summary>
        internal void MarkPrefab()
        {
            m_isPrefab = true;
            s_live.Remove(this);
        }

        internal void Attach(Component component)
        {
            component.m_gameObject = this;
            m_components.Add(component);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Attach(component);
            if (!m_isPrefab) component.Wake();
            return component;
        }

        public T GetComponent<T>() where T : Component => m_components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// includeInactive is ignored, since nothing here is ever inactive.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
        {
            var found = new List<T>(m_components.OfType<T>());
            foreach (GameObject child in s_live.Where(other => other.transform.parent == transform))
                found.AddRange(child.GetComponentsInChildren<T>(includeInactive));
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public override string name { get => m_gameObject.name; set => m_gameObject.name = value; }

        public T GetComponent<T>() where T : Component => m_gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() where T : Component => m_gameObject.GetComponentsInChildren<T>();

        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform at = transform; at != null; at = at.parent)
            {
                T found = at.GetComponent<T>();
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>Runs the component's own Awake, as the engine does when it wakes an object.</summary>
        internal void Wake()
        {
            for (System.Type type = GetType(); type != null; type = type.BaseType)
            {
                MethodInfo awake = type.GetMethod("Awake", BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (awake == null) continue;
                awake.Invoke(this, null);
                return;
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        /// <summary>Where the object looks; set directly, as the host points the camera.</summary>
        public Vector3 forward { get; set; } = new Vector3(0f, 0f, 1f);
        public Transform parent { get; set; }
    }

    /// <summary>A box of a set size around its transform.</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Unity's Collider is abstract and has no size, which BoxCollider holds; here the box's
        /// bounds also ignore rotation and scale.
        /// </summary>
        public Vector3 size { get; set; } = new Vector3(2f, 2f, 2f);
        public Bounds bounds => new Bounds(transform.position, size);
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Sprite : Object
    {
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        /// <summary>
        /// Any axis but 0 or 1 gives z; Unity throws for an index outside 0 to 2.
        /// </summary>
        public float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(System.Math.Min(a.x, b.x), System.Math.Min(a.y, b.y), System.Math.Min(a.z, b.z));
        public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(System.Math.Max(a.x, b.x), System.Math.Max(a.y, b.y), System.Math.Max(a.z, b.z));

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)System.Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion identity => new Quaternion { w = 1f };
    }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 min => center - size * 0.5f;
        public Vector3 max => center + size * 0.5f;

        public void Encapsulate(Bounds bounds)
        {
            Vector3 low = Vector3.Min(min, bounds.min), high = Vector3.Max(max, bounds.max);
            center = (low + high) * 0.5f;
            size = high - low;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    /// <summary>Rays and spheres against the boxes of the enabled colliders of live objects.</summary>
    public static class Physics
    {
        /// <summary>
        /// layerMask is ignored, and a box that contains the origin is hit at distance 0, whereas
        /// Unity's raycast misses colliders it starts inside.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float nearest = maxDistance;
            foreach (Collider collider in Object.FindObjectsOfType<Collider>().Where(c => c.enabled))
            {
                Bounds box = collider.bounds;
                float enter = 0f, exit = nearest;
                for (int axis = 0; axis < 3 && enter <= exit; axis++)
                {
                    if (System.Math.Abs(direction[axis]) < 1e-6f)
                    {
                        if (origin[axis] < box.min[axis] || origin[axis] > box.max[axis]) exit = -1f;
                        continue;
                    }
                    float a = (box.min[axis] - origin[axis]) / direction[axis], b = (box.max[axis] - origin[axis]) / direction[axis];
                    enter = System.Math.Max(enter, System.Math.Min(a, b));
                    exit = System.Math.Min(exit, System.Math.Max(a, b));
                }
                if (enter > exit) continue;
                nearest = enter;
                hitInfo = new RaycastHit { point = origin + direction * enter, collider = collider };
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Object.FindObjectsOfType<Collider>().Where(collider => collider.enabled
                && Vector3.Distance(position, Vector3.Max(collider.bounds.min, Vector3.Min(position, collider.bounds.max))) <= radius).ToArray();
    }

    public static class Random
    {
        private static readonly System.Random s_random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => s_random.Next(minInclusive, maxExclusive);
    }

    /// <summary>
    /// time is a writable field here; Unity's Time.time is read-only and advanced by the engine
    /// each frame.
    /// </summary>
    public static class Time
    {
        /// <summary>Game seconds; the host advances them.</summary>
        public static float time;
    }
}
