// Stand-in for the Unity engine: only what src/ calls, and the frame loop that the engine runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// Any index other than 0 or 1 gives z here; Unity's Vector3 indexer throws for an index
        /// outside 0 to 2.
        /// </summary>
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public float magnitude => (float)Math.Sqrt(Dot(this, this));
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    // Only the turn about the vertical axis, in degrees.
    public struct Quaternion
    {
        public float angle;
    }

    public enum Space { World, Self }

    public struct Color
    {
        public float r, g, b, a;
        public static Color red = new Color { r = 1, a = 1 };
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public static float Exp(float f) => (float)Math.Exp(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Sin(float f) => (float)Math.Sin(f);
    }

    public static class Random
    {
        /// <summary>
        /// NextSingle stays below 1, so max is never returned, whereas Unity's float Range includes
        /// max.
        /// </summary>
        public static float Range(float min, float max) => min + System.Random.Shared.NextSingle() * (max - min);
    }

    public static class Debug
    {
        // There is no renderer: draws nothing.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public class Object
    {
        // A new object of the same name, tag and layer, with new components whose public fields of
        // value types and engine objects are copied, as the engine's serializer would.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component c in original.components)
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = copy;
                copy.components.Add(n);
                foreach (FieldInfo f in c.GetType().GetFields())
                {
                    // Array, list and string fields keep whatever the new component's initializers
                    // gave them, unlike Unity's Instantiate, which copies serialized fields of
                    // those kinds too.
                    if (f.FieldType.IsValueType || typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        f.SetValue(n, f.GetValue(c));
                    }
                }
            }
            return copy;
        }

        public static void Destroy(GameObject obj)
        {
            Engine.destroyed.Add(obj);
        }
    }

    public class GameObject : Object
    {
        public string name, tag = "Untagged";
        public int layer;
        public Transform transform = new Transform();
        internal List<Component> components = new List<Component>();

        // A prefab is made with inScene false: it gets no messages and Find does not see it.
        public GameObject(string name, bool inScene = true)
        {
            this.name = name;
            if (inScene)
            {
                Engine.scene.Add(this);
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity calls Awake as soon as a component is added; this stub calls nothing until
            // Frame sends Start.
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public static GameObject Find(string name) => Engine.scene.Find(g => g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class Transform
    {
        public Vector3 position;
        public Quaternion rotation;
        // Turn 0 faces +z, 90 faces +x.
        public Vector3 forward
        {
            get
            {
                float turn = rotation.angle * (float)Math.PI / 180;
                return new Vector3(Mathf.Sin(turn), 0, Mathf.Cos(turn));
            }
        }

        // Every Rotate in src/ turns only about y.
        public void Rotate(float x, float y, float z)
        {
            rotation.angle += y;
        }
    }

    // An axis-aligned box of this size around its object's position.
    public class Collider : Component
    {
        public Vector3 size;

        internal bool Overlaps(Collider other)
        {
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(transform.position[i] - other.transform.position[i]) >= (size[i] + other.size[i]) / 2)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public struct LayerMask
    {
        public int value;
        // Layer 3 is the project's own layer.
        static string[] names = { "Default", "TransparentFX", "Ignore Raycast", "car" };

        public static implicit operator int(LayerMask mask) => mask.value;

        public static LayerMask GetMask(params string[] layerNames)
        {
            LayerMask mask = new LayerMask();
            foreach (string name in layerNames)
            {
                int i = Array.IndexOf(names, name);
                if (i >= 0)
                {
                    mask.value |= 1 << i;
                }
            }
            return mask;
        }
    }

    public struct RaycastHit
    {
        public float distance;
    }

    public static class Physics
    {
        // The nearest collider on the masked layers that the ray enters; one holding the origin is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            direction = direction * (1 / direction.magnitude);
            bool found = false;
            foreach (Collider c in Engine.All<Collider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                float near = 0, far = float.PositiveInfinity;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    float o = origin[i] - c.transform.position[i], d = direction[i], h = c.size[i] / 2;
                    inside &= Math.Abs(o) < h;
                    if (d == 0)
                    {
                        far = Math.Abs(o) > h ? -1 : far;
                        continue;
                    }
                    float t1 = (-h - o) / d, t2 = (h - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (!inside && near <= far && near <= maxDistance)
                {
                    maxDistance = near;
                    hitInfo.distance = near;
                    found = true;
                }
            }
            return found;
        }
    }

    // The engine's own part: the scene and the frame loop.
    public static class Engine
    {
        public static List<GameObject> scene = new List<GameObject>();
        internal static List<GameObject> destroyed = new List<GameObject>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static List<T> All<T>() => scene.SelectMany(g => g.components).OfType<T>().ToList();

        static void Send(Component script, string message, params object[] args)
        {
            script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args);
        }

        // One frame: Start for new scripts, FixedUpdate, OnTriggerEnter once per entry, Update, then
        // the Destroyed objects leave the scene.
        public static void Frame()
        {
            foreach (MonoBehaviour script in All<MonoBehaviour>().Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            // FixedUpdate runs exactly once per Frame here, while Unity runs it on its fixed
            // timestep, zero or several times per rendered frame.
            All<MonoBehaviour>().ForEach(s => Send(s, "FixedUpdate"));
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<Collider> colliders = All<Collider>();
            foreach (Collider a in colliders)
            {
                foreach (Collider b in colliders.Where(b => b.gameObject != a.gameObject && a.Overlaps(b)))
                {
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                    {
                        // Sent for every new overlap of any two colliders; Unity sends
                        // OnTriggerEnter only when one collider is a trigger and a Rigidbody is
                        // involved.
                        a.gameObject.components.ForEach(s => Send(s, "OnTriggerEnter", b));
                    }
                }
            }
            touching = now;
            All<MonoBehaviour>().ForEach(s => Send(s, "Update"));
            scene.RemoveAll(destroyed.Contains);
            destroyed.Clear();
        }
    }
}
