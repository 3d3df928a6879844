// Stand-in for the Unity engine (UnityEngine), which cannot run here: a plain scene of objects and
// components, their messages called by name, frames played by Host.Frame, boxes for raycasts and
// contacts, and the math and storage the game's scripts call. Called members only.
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

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        static Quaternion Turn(float degrees, Vector3 axis)
        {
            var half = degrees * Math.PI / 360;
            var s = (float)Math.Sin(half);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        // Unity's order: around z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) =>
            Turn(y, Vector3.up) * Turn(x, Vector3.right) * Turn(z, Vector3.forward);

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = Vector3.Cross(u, v) * 2;
            return v + t * q.w + Vector3.Cross(u, t);
        }

        // Interpolates the short way round.
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            var dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            var sign = dot < 0 ? -1f : 1f;
            dot *= sign;
            float wa = 1 - t, wb = t * sign;
            // Here t is not clamped, unlike Unity's Slerp, which clamps t to 0..1.
            if (dot < 0.9995f)
            {
                var angle = Math.Acos(dot);
                wa = (float)(Math.Sin(wa * angle) / Math.Sin(angle));
                wb = (float)(Math.Sin(t * angle) / Math.Sin(angle)) * sign;
            }
            var q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
            var n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }
    }

    public enum Space { World, Self }

    public struct Bounds
    {
        public Vector3 center, size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Random
    {
        static readonly System.Random _random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => _random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble stays below 1, so neither this Range nor value ever returns its upper end,
        /// unlike Unity, where both can return it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)_random.NextDouble() * (max - min);
        public static float value => (float)_random.NextDouble();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>
    /// Instantiate here can copy only a GameObject, and any other Object fails the cast; Unity can
    /// clone any Object.
    /// </summary>
    public class Object
    {
        public string name;

        // A fresh copy of a prefab with its components and children, in the scene.
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Host.Clone((GameObject)(Object)original);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)components[0];
        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            Add(new Transform(), false);
            Host.objects.Add(this);
        }

        /// <summary>
        /// No OnEnable or OnDisable message is sent here, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (!value)
            {
                Host.Forget(this);
            }
        }

        internal Component Add(Component component, bool awake)
        {
            component.gameObject = this;
            components.Add(component);
            // Awake is sent here even when the object is inactive; Unity delays Awake until the
            // object is first active.
            if (awake)
            {
                (component as MonoBehaviour)?.Send("Awake");
            }
            return component;
        }

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T(), true);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class MonoBehaviour : Component
    {
        static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool started;

        // Unity's messages are found by name at any access level.
        internal void Send(string message, params object[] args)
        {
            var key = (GetType(), message);
            if (!_messages.TryGetValue(key, out var method))
            {
                _messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
        }
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        // Setting the parent keeps the world position and rotation.
        public Transform parent
        {
            get => _parent;
            set
            {
                var p = position;
                var r = rotation;
                Attach(value);
                position = p;
                rotation = r;
            }
        }

        internal void Attach(Transform parent)
        {
            _parent?.children.Remove(this);
            _parent = parent;
            parent?.children.Add(this);
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        internal Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(rotation) * (p - position);
            var s = lossyScale;
            return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }

        // Self moves along the rotated axes; scale does not stretch the step.
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.Self ? rotation * translation : translation;
        }
    }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class Material : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshRenderer : Component
    {
        public Material material;
        public Bounds bounds;
    }

    // No trail is drawn here.
    public class TrailRenderer : Component
    {
        public void Clear()
        {
        }
    }

    // No audio device here: only whether the source plays.
    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Component
    {
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Component
    {
        public LightShadows shadows;
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        // Stand-in only: the host registers an asset; a GameObject leaves the scene and becomes a prefab.
        public static void Register(string path, Object asset)
        {
            _assets[path] = asset;
            if (asset is GameObject prefab)
            {
                Host.Unlist(prefab);
            }
        }

        public static T Load<T>(string path) where T : Object => _assets.TryGetValue(path, out var asset) ? asset as T : null;
    }

    // No dynamics here: the push is not simulated.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // The box in the world: its centre, its unit axes and its half sizes along them.
        internal void World(out Vector3 c, out Vector3[] axes, out float[] half)
        {
            var t = transform;
            c = t.TransformPoint(center);
            axes = new[] { t.right, t.rotation * Vector3.up, t.forward };
            var s = Vector3.Scale(size, t.lossyScale);
            half = new[] { Math.Abs(s.x) / 2, Math.Abs(s.y) / 2, Math.Abs(s.z) / 2 };
        }

        internal Vector3 Closest(Vector3 p)
        {
            World(out var c, out var axes, out var half);
            var r = c;
            for (int i = 0; i < 3; i++)
            {
                r += axes[i] * Math.Clamp(Vector3.Dot(p - c, axes[i]), -half[i], half[i]);
            }
            return r;
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Transform transform;
        public ContactPoint[] contacts;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction * (1 / direction.magnitude);
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Vector3 point;
        public float distance;
    }

    public struct LayerMask
    {
        // The project's layers, numbered as they are first named.
        static readonly List<string> _names = new List<string> { "Default" };
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string layerName)
        {
            // Unity returns -1 for a name not set up in the project; here any name is added, so no
            // name ever gives -1.
            if (!_names.Contains(layerName))
            {
                _names.Add(layerName);
            }
            return _names.IndexOf(layerName);
        }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);

        // The nearest active box on the mask's layers; a ray that starts inside a box misses it, as in Unity.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            foreach (var box in Host.Boxes().Where(b => (layerMask & (1 << b.gameObject.layer)) != 0))
            {
                box.World(out var c, out var axes, out var half);
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    float o = Vector3.Dot(ray.origin - c, axes[i]), d = Vector3.Dot(ray.direction, axes[i]);
                    float t1 = (-half[i] - o) / d, t2 = (half[i] - o) / d;
                    if (d == 0)
                    {
                        t1 = Math.Abs(o) > half[i] ? float.PositiveInfinity : float.NegativeInfinity;
                        t2 = float.PositiveInfinity;
                    }
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near >= 0 && near <= far && near <= hitInfo.distance)
                {
                    hitInfo = new RaycastHit { transform = box.transform, point = ray.origin + ray.direction * near, distance = near };
                }
            }
            return hitInfo.transform != null;
        }

        // Separating axis test of two boxes.
        internal static bool Overlap(BoxCollider a, BoxCollider b)
        {
            a.World(out var ca, out var aa, out var ha);
            b.World(out var cb, out var ab, out var hb);
            foreach (var axis in aa.Concat(ab).Concat(aa.SelectMany(u => ab.Select(v => Vector3.Cross(u, v)))))
            {
                if (axis.sqrMagnitude < 1e-8f)
                {
                    continue;
                }
                float ra = 0, rb = 0;
                for (int i = 0; i < 3; i++)
                {
                    ra += ha[i] * Math.Abs(Vector3.Dot(aa[i], axis));
                    rb += hb[i] * Math.Abs(Vector3.Dot(ab[i], axis));
                }
                if (Math.Abs(Vector3.Dot(cb - ca, axis)) > ra + rb)
                {
                    return false;
                }
            }
            return true;
        }
    }

    // Stand-in only: plays Unity's part, the scene and its frames.
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        // Tweens and timers, run each frame until they answer false.
        internal static readonly List<Func<float, bool>> tickers = new List<Func<float, bool>>();
        static readonly HashSet<(BoxCollider, BoxCollider)> _touching = new HashSet<(BoxCollider, BoxCollider)>();

        // An empty scene, no saved prefs, no tweens or timers: a fresh start of the player.
        public static void Reset()
        {
            objects.Clear();
            tickers.Clear();
            _touching.Clear();
            PlayerPrefs.values.Clear();
        }

        // One frame: Start, Update, tweens and timers, contacts, LateUpdate on the active objects;
        // objects made during the frame wait for the next.
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds;
            var behaviours = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
            foreach (var b in behaviours.Where(b => !b.started && b.gameObject.activeInHierarchy))
            {
                b.started = true;
                b.Send("Start");
            }
            Send(behaviours, "Update");
            foreach (var ticker in tickers.ToArray())
            {
                if (!ticker(seconds))
                {
                    tickers.Remove(ticker);
                }
            }
            // Contacts are found after Update and the tweens, unlike Unity, where physics and its
            // trigger and collision messages run before Update.
            Contacts();
            Send(behaviours, "LateUpdate");
        }

        static void Send(IEnumerable<MonoBehaviour> behaviours, string message, object arg = null)
        {
            foreach (var b in behaviours.Where(b => b.gameObject.activeInHierarchy))
            {
                b.Send(message, arg);
            }
        }

        internal static IEnumerable<BoxCollider> Boxes() =>
            objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<BoxCollider>()).Where(b => b != null);

        // Boxes of objects with a Rigidbody against every other box: messages when two start or stop overlapping.
        static void Contacts()
        {
            var boxes = Boxes().ToArray();
            foreach (var a in boxes.Where(b => b.GetComponent<Rigidbody>() != null))
            {
                foreach (var b in boxes.Where(b => b != a))
                {
                    var trigger = a.isTrigger || b.isTrigger;
                    if (Physics.Overlap(a, b))
                    {
                        // A pair already touching is skipped, so no OnTriggerStay or
                        // OnCollisionStay is ever sent, unlike Unity.
                        if (!_touching.Add((a, b)))
                        {
                            continue;
                        }
                        if (trigger)
                        {
                            Tell(a, "OnTriggerEnter", b);
                            Tell(b, "OnTriggerEnter", a);
                        }
                        else
                        {
                            // Projecting back and forth between the two boxes nears a point of their overlap.
                            var p = a.transform.position;
                            for (int i = 0; i < 8; i++)
                            {
                                p = a.Closest(b.Closest(p));
                            }
                            var point = new[] { new ContactPoint { point = p } };
                            Tell(a, "OnCollisionEnter", new Collision { transform = b.transform, contacts = point });
                            Tell(b, "OnCollisionEnter", new Collision { transform = a.transform, contacts = point });
                        }
                    }
                    else if (_touching.Remove((a, b)) && trigger)
                    {
                        Tell(a, "OnTriggerExit", b);
                        Tell(b, "OnTriggerExit", a);
                    }
                }
            }
        }

        static void Tell(Component to, string message, object arg) =>
            Send(to.gameObject.components.OfType<MonoBehaviour>().ToArray(), message, arg);

        // A pair whose object goes inactive is forgotten without a message.
        internal static void Forget(GameObject gameObject) =>
            _touching.RemoveWhere(p => p.Item1.gameObject == gameObject || p.Item2.gameObject == gameObject);

        internal static void Unlist(GameObject gameObject)
        {
            objects.Remove(gameObject);
            gameObject.transform.children.ForEach(c => Unlist(c.gameObject));
        }

        // Public fields are copied as Unity serializes them, references inside the prefab pointing to their copies;
        // the copies then wake.
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, null, map);
            foreach (var (from, to) in map.Where(p => p.Key is Component))
            {
                foreach (var field in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    var value = field.GetValue(from);
                    // Other reference fields, such as lists, are not copied; the copy keeps what
                    // its own constructor made. Unity would copy a serialized list's items.
                    if (value is Object o)
                    {
                        field.SetValue(to, map.TryGetValue(o, out var mapped) ? mapped : o);
                    }
                    else if (field.FieldType.IsValueType || value is string)
                    {
                        field.SetValue(to, value);
                    }
                }
            }
            foreach (var b in map.Values.OfType<MonoBehaviour>().ToArray())
            {
                b.Send("Awake");
            }
            return copy;
        }

        static GameObject Copy(GameObject from, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, without the "(Clone)" that Unity adds.
            var to = new GameObject(from.name) { tag = from.tag, layer = from.layer };
            to.SetActive(from.activeSelf);
            to.transform.Attach(parent);
            map[from] = to;
            map[from.transform] = to.transform;
            foreach (var c in from.components.Skip(1))
            {
                map[c] = to.Add((Component)Activator.CreateInstance(c.GetType(), true), false);
            }
            foreach (var child in from.transform.children)
            {
                Copy(child.gameObject, to.transform, map);
            }
            return to;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
