// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement). Unity is not
// rebuilt: this is one plain world of GameObjects, run frame by frame by a host through Engine.Frame, with only
// the members that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed, keep;

        // Unity's equality: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = Engine.Copy(original, null);
            copy.name += "(Clone)";
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(Object obj, float t = 0f) => Engine.destroys.Add((obj, Time.time + t));
        public static void DontDestroyOnLoad(Object target) => target.keep = true;
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found)
                    return found;
            return default;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        /// <summary>
        /// A message with no receiving method does nothing here, while Unity by default logs an
        /// error for a missing receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray())
                Engine.Call(m, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Field values are copied as they are; the copy belongs to its new GameObject.
        internal virtual Component CopyTo(GameObject owner)
        {
            // Unlike Unity's Instantiate, which points references to objects inside the copied
            // hierarchy at their copies, references here still point at the originals.
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Routine { owner = this, steps = routine });
        public void StartCoroutine(string methodName) => Engine.Step(new Engine.Routine { owner = this, name = methodName, steps = (IEnumerator)Engine.Call(this, methodName) });
        public void StopCoroutine(string methodName) => Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName);

        internal override Component CopyTo(GameObject owner)
        {
            MonoBehaviour m = (MonoBehaviour)base.CopyTo(owner);
            m.awoken = m.started = false;
            return m;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; internal set; }
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            // World position is the parent's position plus localPosition only; unlike Unity, the
            // parent's rotation and scale are not applied.
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        /// <summary>
        /// Always world up whatever the rotation, unlike Unity's, which follows the transform's
        /// rotation.
        /// </summary>
        public Vector3 up => Vector3.up;
        public Transform root => parent is null ? this : parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            Vector3 stays = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = stays;
        }
    }

    /// <summary>The host's side of the stand-in: scenes, the player's press, and one frame at a time.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string scene, pendingScene;
        internal static int frame;

        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator steps;
            public float wakeAt;
        }

        public static void AddScene(string name, Action build) => scenes[name] = build;

        /// <summary>The player presses; the game sees it during the next frame.</summary>
        public static void Press() => Input.pressed = true;

        public static void Frame()
        {
            if (pendingScene != null)
            {
                foreach (GameObject g in objects.ToArray())
                    if (g.transform.parent is null && !g.keep)
                        Kill(g);
                scene = pendingScene;
                pendingScene = null;
                scenes[scene]();
            }
            Input.down = Input.pressed;
            Input.pressed = false;

            // Unlike Unity, which runs Awake inside Instantiate or AddComponent, a behaviour made
            // during a frame gets Awake only at the start of the next frame.
            foreach (MonoBehaviour m in Behaviours())
                if (!m.awoken && m.gameObject.activeInHierarchy)
                {
                    m.awoken = true;
                    Call(m, "Awake");
                }
            foreach (MonoBehaviour m in Behaviours())
                if (m.awoken && !m.started && m.enabled && m.gameObject.activeInHierarchy)
                {
                    m.started = true;
                    Call(m, "Start");
                }
            Each("Update");

            foreach (Routine r in routines.ToArray())
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
                    routines.Remove(r);
                else if (Time.time >= r.wakeAt)
                    Step(r);

            // Bodies only integrate velocity, gravity and yaw; unlike Unity's physics, nothing
            // collides here and no collision or trigger messages are sent.
            foreach (GameObject g in objects.ToArray())
                foreach (Rigidbody body in g.components.OfType<Rigidbody>())
                    if (!body.isKinematic && g.activeInHierarchy)
                        body.Move();

            Each("LateUpdate");
            DG.Tweening.Tweener.TickAll();

            foreach ((Object obj, float at) d in destroys.ToArray())
                if (Time.time >= d.at)
                {
                    destroys.Remove(d);
                    if (d.obj is GameObject g)
                        Kill(g);
                    // A destroyed component is only flagged. Unlike Unity, it stays in its
                    // GameObject's component list, so GetComponent and SendMessage can still reach
                    // it.
                    d.obj.destroyed = true;
                }
            frame++;
        }

        internal static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.rotation = original.transform.rotation;
            if (parent != null)
            {
                copy.transform.parent = parent;
                parent.children.Add(copy.transform);
            }
            foreach (Component c in original.components)
                if (!(c is Transform))
                    copy.components.Add(c.CopyTo(copy));
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, copy.transform);
            return copy;
        }

        internal static void Step(Routine r)
        {
            routines.Remove(r);
            if (r.steps.MoveNext())
            {
                // Anything but WaitForSeconds, null included, sets no delay. A routine started in
                // Update therefore steps again in the same frame's routine pass, where Unity would
                // wait for the next frame.
                r.wakeAt = Time.time + ((r.steps.Current as WaitForSeconds)?.seconds ?? 0f);
                routines.Add(r);
            }
        }

        internal static object Call(MonoBehaviour m, string name, object argument = null)
        {
            (Type, string) key = (m.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
                methods[key] = method = m.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method?.Invoke(m, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { argument }, null);
        }

        static MonoBehaviour[] Behaviours() => objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

        static void Each(string method)
        {
            foreach (MonoBehaviour m in Behaviours())
                if (m.started && m.enabled && m.gameObject.activeInHierarchy)
                    Call(m, method);
        }

        static void Kill(GameObject g)
        {
            foreach (Transform child in g.transform.children.ToArray())
                Kill(child.gameObject);
            g.transform.parent?.children.Remove(g.transform);
            g.destroyed = true;
            foreach (Component c in g.components)
                c.destroyed = true;
            objects.Remove(g);
        }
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
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    /// <summary>Only a yaw is needed: no rotation math is done.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => default;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => maxExclusive > minInclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + random.Next(0, 16777217) / 16777216f * (maxInclusive - minInclusive);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s, so 50 frames make a second; Unity's deltaTime is the measured frame
        /// time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time => Engine.frame * deltaTime;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }

    public static class Input
    {
        internal static bool pressed, down;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        // There is no browser: the link is printed.
        public static void OpenURL(string url) => Debug.Log("[open url] " + url);
    }

    public static class Resources
    {
        public static void UnloadUnusedAssets() { }
    }

    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, int> values;

        /// <summary>
        /// Unlike Unity's storage, values live in a key=value text file beside the program, and
        /// only ints are kept.
        /// </summary>
        static Dictionary<string, int> Values => values ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void Save() => File.WriteAllLines(file, Values.Select(p => p.Key + "=" + p.Value));

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspector : Attribute { }

    public struct RaycastHit { }

    public enum ForceMode { Force, Impulse }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true, isKinematic;
        public float mass = 1f;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += mode == ForceMode.Impulse ? force / mass : force * Time.deltaTime / mass;
        public void AddTorque(Vector3 torque) => angularVelocity += torque * Time.deltaTime;

        internal void Move()
        {
            if (useGravity)
                velocity += Physics.gravity * Time.deltaTime;
            transform.position += velocity * Time.deltaTime;
            transform.rotation.eulerAngles.y += angularVelocity.y * 57.29578f * Time.deltaTime;
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { }
    public class MeshCollider : Collider { }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Camera : Behaviour
    {
        public static Camera main => Engine.objects.FirstOrDefault(g => g.tag == "MainCamera" && g.activeInHierarchy)?.GetComponent<Camera>();
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        /// <summary>
        /// Unity's material getter makes a copy for this renderer; here it returns the shared
        /// material itself.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
    }

    public class Material : Object
    {
        public Material(string name) => this.name = name;
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        public void PlayOneShot(AudioClip clip)
        {
            if (!mute)
                Debug.Log("[sound] " + clip.name);
        }
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName, int layer, float normalizedTime) => Debug.Log("[animation] " + gameObject.name + ": " + stateName);
    }

    public class ParticleSystem : Component { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Slider : Behaviour
    {
        float current, max = 1f;

        public float maxValue
        {
            get => max;
            set
            {
                max = value;
                this.value = current;
            }
        }

        public float value { get => current; set => current = Math.Clamp(value, 0f, max); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };

        // Carried out at the start of the next frame, as in Unity.
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
