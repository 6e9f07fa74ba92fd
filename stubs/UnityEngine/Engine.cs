// A stand-in for Unity's engine, not Unity: the plain part of the UnityEngine API that the game's scripts call,
// with the frame loop that the start (src/Game.cs) drives. No renderer, no editor, no scene files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The host's loop: one fixed step of 0.02 s a frame.
    public static class Engine
    {
        /// <summary>
        /// Each Frame runs exactly one FixedUpdate, one physics step of dt and one Update. Unity
        /// instead runs fixed steps by elapsed real time, none or several per rendered frame.
        /// </summary>
        public const float dt = 0.02f;
        internal static float time;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal static List<GameObject> doomed = new List<GameObject>();

        // A new, empty scene.
        public static void Clear()
        {
            objects.Clear();
            coroutines.Clear();
            doomed.Clear();
            Physics2D.touching.Clear();
            time = 0;
        }

        // Takes a template out of the scene: it is never woken, updated or simulated, only copied.
        public static GameObject Prefab(GameObject template)
        {
            template.prefab = true;
            return template;
        }

        public static void Frame()
        {
            var behaviours = Behaviours();
            foreach (var behaviour in behaviours.Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                behaviour.Send("Awake");
            }

            foreach (var behaviour in behaviours.Where(b => !b.started && b.isActiveAndEnabled))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }

            Call("FixedUpdate");
            Physics2D.Step();
            Call("Update");

            foreach (var (owner, routine) in coroutines.ToList())
            {
                var waiting = routine.Current is WaitForSeconds wait && time < wait.until;
                if (!owner.gameObject.activeInHierarchy || !waiting && !routine.MoveNext())
                {
                    coroutines.Remove((owner, routine));
                }
            }

            foreach (var gameObject in doomed)
            {
                gameObject.destroyed = true;
                gameObject.transform.parent = null;
            }

            doomed.Clear();
            objects.RemoveAll(o => o.gone);
            time += dt;
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        static void Call(string message)
        {
            foreach (var behaviour in Behaviours().Where(b => b.started && b.isActiveAndEnabled))
            {
                behaviour.Send(message);
            }
        }
    }

    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// The rotation argument is ignored here, unlike Unity, which gives the copy that rotation.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = Instantiate(original);
            copy.transform.position = position;
            return copy;
        }

        // Copies the object with its children and components; references to the copied objects point at their copies.
        public static GameObject Instantiate(GameObject original)
        {
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Copy(original, copies);
            foreach (var copy in copies.Values)
            {
                Relink(copy, copies);
            }

            var root = (GameObject)copies[original];
            root.name += "(Clone)";
            root.prefab = false;
            return root;
        }

        static void Copy(GameObject original, Dictionary<object, object> copies)
        {
            var copy = (GameObject)original.MemberwiseClone();
            copies[original] = copy;
            Engine.objects.Add(copy);
            foreach (var component in original.components)
            {
                copies[component] = component.MemberwiseClone();
            }

            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject, copies);
            }
        }

        static void Relink(object copy, Dictionary<object, object> copies)
        {
            Func<object, object> at = v => v != null && copies.TryGetValue(v, out var c) ? c : v;
            for (var type = copy.GetType(); type != null; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(copy);
                    if (value is Array array)
                    {
                        var list = (Array)array.Clone();
                        for (int i = 0; i < list.Length; i++)
                        {
                            list.SetValue(at(list.GetValue(i)), i);
                        }

                        value = list;
                    }
                    else if (value is IList items)
                    {
                        var list = (IList)Activator.CreateInstance(value.GetType());
                        foreach (var item in items)
                        {
                            list.Add(at(item));
                        }

                        value = list;
                    }

                    field.SetValue(copy, at(value));
                }
            }
        }

        // Takes effect, on the object and its children, at the end of the frame.
        public static void Destroy(GameObject gameObject)
        {
            Engine.doomed.Add(gameObject);
        }

        public static T[] FindObjectsOfType<T>()
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        public static T FindObjectOfType<T>()
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool prefab;
        internal bool destroyed;

        public GameObject(string name)
        {
            this.name = name;
            this.transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null ? !prefab : transform.parent.gameObject.activeInHierarchy);
        internal bool gone => destroyed || transform.parent != null && transform.parent.gameObject.gone;

        public void SetActive(bool value)
        {
            // This stub only sets the flag. Unlike Unity, it sends no OnEnable or OnDisable, and a
            // newly active script gets its Awake only at the next Engine.Frame.
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unlike Unity, adding a script here sends no Awake at once; that waits for the next
            // Engine.Frame.
            var component = new T();
            component.owner = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;

        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public bool TryGetComponent<T>(out T component)
        {
            return owner.TryGetComponent(out component);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return owner.components.OfType<T>().Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
        }
    }

    // A child moves with its parent; setting the parent keeps the world position.
    public class Transform : Component
    {
        public Vector3 localPosition;
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // The world position is the parents' positions added up. Unlike Unity, a parent's
            // rotation or scale is not applied.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                var worldPosition = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
                position = worldPosition;
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken;
        internal bool started;

        // Runs until its first yield now, then after Update each frame while its object stays active.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Engine.coroutines.Add((this, routine));
            }
        }

        // Calls the script's message method of that name, private or not, where it has one.
        internal void Send(string message, object argument = null)
        {
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }

            method?.Invoke(this, argument == null ? null : new[] { argument });
        }
    }

    public class WaitForSeconds
    {
        internal float until;

        public WaitForSeconds(float seconds)
        {
            until = Engine.time + seconds;
        }
    }

    public enum KeyCode
    {
        LeftArrow,
        RightArrow,
        Space,
        R,
    }

    public static class Input
    {
        // The keys held in this frame; the start sets them.
        public static ICollection<KeyCode> held = new List<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        public static int Range(int min, int max)
        {
            return generator.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // The result can be min but never max, whereas Unity's float Range can return max. A
            // given seed also gives a different sequence from Unity's generator.
            return min + (float)generator.NextDouble() * (max - min);
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            // Math.Clamp throws ArgumentException when min is greater than max, where Unity's
            // Mathf.Clamp returns a value instead.
            return Math.Clamp(value, min, max);
        }

        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);
        public float magnitude => MathF.Sqrt(Dot(this, this));

        public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 back => new Vector3(0, 0, -1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        /// <summary>
        /// Unity's identity is (0, 0, 0, 1); this struct holds no rotation at all, and Instantiate
        /// ignores it.
        /// </summary>
        public static Quaternion identity => new Quaternion();
    }
}
