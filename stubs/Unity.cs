// Stand-in for the Unity engine (UnityEngine and its UI, EventSystems, SceneManagement, Android and
// Events parts): only the members the game calls, plus Engine, the frame loop that the host drives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // Like Unity, a destroyed object counts as null.
        public static implicit operator bool(Object obj) => !(obj is null) && !obj.destroyed;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// The clone keeps the original's parent, unlike Unity, where this overload puts the clone
        /// at the root of the scene.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject clone = Engine.Clone(original, original.transform.parent);
            clone.name = original.name + "(Clone)";
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            Engine.AwakeAll();
            return clone;
        }

        /// <summary>
        /// Destruction is immediate, unlike Unity, which destroys the object at the end of the
        /// current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                Engine.Children(gameObject.transform).ForEach(Destroy);
                gameObject.components.ForEach(c => c.destroyed = true);
                Engine.Objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            this.components.Add(new Transform { gameObject = this });
            Engine.Objects.Add(this);
        }

        public Transform transform => (Transform)this.components.Find(c => c is Transform);
        public string Path => transform.parent is null ? name : transform.parent.gameObject.Path + "/" + name;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Inactive objects are found too, unlike Unity's GameObject.Find, which returns only
        /// active ones.
        /// </summary>
        public static GameObject Find(string path) => Engine.Objects.FirstOrDefault(o => o.Path == path || o.Path.EndsWith("/" + path));

        /// <summary>
        /// Only Awake runs on activation; OnEnable and OnDisable are never called, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            this.activeSelf = value;
            Engine.AwakeAll();
        }

        // A Transform subclass (RectTransform) replaces the Transform, so add it before any child.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            if (component is Transform)
            {
                this.components.RemoveAll(c => c is Transform);
            }
            foreach (FieldInfo field in typeof(T).GetFields())
            {
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(component) is null)
                {
                    field.SetValue(component, Activator.CreateInstance(field.FieldType));
                }
            }
            this.components.Add(component);
            Engine.AwakeAll();
            return component;
        }

        public T GetComponent<T>() => this.components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A method that no behaviour has is skipped silently, unlike Unity, whose default
        /// SendMessage logs an error when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in this.components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(behaviour, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken, started;

        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject target)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = target;
            copy.awoken = copy.started = false;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>
        /// Only the parent's position is added; parent rotation and scale are ignored, unlike
        /// Unity.
        /// </summary>
        public virtual Vector3 position
        {
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public Quaternion rotation
        {
            get => parent is null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent is null ? value : new Quaternion(-parent.rotation.x, -parent.rotation.y, -parent.rotation.z, parent.rotation.w) * value;
        }

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
    }

    // The position of a UI rect is its centre in screen pixels, counted from the nearest rect above it.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public override Vector3 position => parent is RectTransform rect ? rect.position + localPosition : localPosition;
    }

    // The host's side: the loaded scene's objects and the frame loop.
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour behaviour, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Func<bool>> tweens = new List<Func<bool>>();
        internal static bool building;
        internal static int frame;

        /// <summary>
        /// One FixedUpdate per frame and no LateUpdate, unlike Unity, which runs FixedUpdate on its
        /// own fixed clock and calls LateUpdate after Update.
        /// </summary>
        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                frame++;
                Run("Start");
                Run("FixedUpdate");
                Run("Update");
                foreach (var invoke in invokes.Where(v => v.due <= Time.time + 0.001f).ToList())
                {
                    invokes.Remove(invoke);
                    if (invoke.behaviour)
                    {
                        Call(invoke.behaviour, invoke.method);
                    }
                }
                tweens.RemoveAll(step => !step());
                GUI.Drawn.Clear();
                Run("OnGUI");
                Input.Clear();
            }
        }

        // Start runs once for each behaviour that has not started; the other methods only for started ones.
        static void Run(string method)
        {
            foreach (MonoBehaviour behaviour in ActiveComponents().OfType<MonoBehaviour>().Where(b => b.enabled))
            {
                if (behaviour && behaviour.started != (method == "Start"))
                {
                    behaviour.started = true;
                    Call(behaviour, method);
                }
            }
        }

        internal static void AwakeAll()
        {
            if (building)
            {
                return;
            }
            foreach (Component component in ActiveComponents().Where(c => !c.awoken))
            {
                component.awoken = true;
                Call(component, "Awake");
            }
        }

        internal static void Call(object target, string method, object arg = null)
        {
            MethodInfo info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            info?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, info.GetParameters().Length == 0 ? null : new[] { arg }, null);
        }

        // A copy: the handlers it is used for add, destroy and activate objects.
        internal static List<Component> ActiveComponents() => Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();

        internal static List<GameObject> Children(Transform parent) => Objects.Where(o => ReferenceEquals(o.transform.parent, parent)).ToList();

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject clone = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            clone.components = original.components.Select(c => c.CopyTo(clone)).ToList();
            clone.transform.parent = parent;
            Children(original.transform).ForEach(child => Clone(child, clone.transform));
            return clone;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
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

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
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

        // Unity's order: about z, then x, then y.
        public static Quaternion Euler(Vector3 euler) => Axis(new Vector3(0, 1, 0), euler.y) * Axis(new Vector3(1, 0, 0), euler.x) * Axis(new Vector3(0, 0, 1), euler.z);

        static Quaternion Axis(Vector3 axis, float degrees)
        {
            float half = degrees * MathF.PI / 360;
            Vector3 v = axis * MathF.Sin(half);
            return new Quaternion(v.x, v.y, v.z, MathF.Cos(half));
        }

        public static Quaternion LookRotation(Vector3 forward) => Euler(new Vector3(-MathF.Atan2(forward.y, MathF.Sqrt(forward.x * forward.x + forward.z * forward.z)), MathF.Atan2(forward.x, forward.z), 0) * (180 / MathF.PI));

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction * (1 / MathF.Sqrt(direction.x * direction.x + direction.y * direction.y + direction.z * direction.z));
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Inactive or disabled cameras count too, unlike Unity's Camera.main, which takes the
        /// first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Objects.FirstOrDefault(o => o.tag == "MainCamera")?.GetComponent<Camera>();
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        // 60 degree vertical field of view, looking along +z; the camera's rotation is ignored.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float scale = MathF.Tan(MathF.PI / 6) / (Screen.height / 2f);
            return new Ray(transform.position, new Vector3((pos.x - Screen.width / 2f) * scale, (pos.y - Screen.height / 2f) * scale, 1));
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public static class Physics
    {
        // Every active collider on the mask's layers is a horizontal plane at its object's height.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float nearest = float.PositiveInfinity;
            foreach (GameObject obj in Engine.Objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0 && o.GetComponent<Collider>()))
            {
                float distance = (obj.transform.position.y - ray.origin.y) / ray.direction.y;
                if (distance >= 0 && distance <= maxDistance && distance < nearest)
                {
                    nearest = distance;
                    hitInfo.point = ray.origin + ray.direction * distance;
                }
            }
            return nearest <= maxDistance;
        }

        // Host only: the two objects touch.
        public static void Contact(GameObject a, GameObject b)
        {
            Collider colliderA = a.GetComponent<Collider>(), colliderB = b.GetComponent<Collider>();
            if (colliderA.isTrigger || colliderB.isTrigger)
            {
                a.SendMessage("OnTriggerEnter", colliderB);
                b.SendMessage("OnTriggerEnter", colliderA);
            }
            else
            {
                a.SendMessage("OnCollisionEnter", new Collision { gameObject = b });
                b.SendMessage("OnCollisionEnter", new Collision { gameObject = a });
            }
        }
    }

    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Velocity is only stored: there is no gravity and no movement, unlike Unity's Rigidbody,
        /// which moves its object.
        /// </summary>
        public Vector3 velocity;

        // Mass 1: an impulse adds to the velocity.
        public void AddForce(Vector3 force, ForceMode mode) => velocity = velocity + force;
    }

    public class Texture : Object
    {
    }

    public class Material
    {
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        Material instance;
        public Material material => instance ?? (instance = new Material());
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
    }

    // The placeholder art: a blank asset named by its path.
    public static class Resources
    {
        /// <summary>
        /// Never null: a path with no asset still gives a new object, unlike Unity, which returns
        /// null.
        /// </summary>
        public static T Load<T>(string path) where T : Object, new() => new T { name = path };
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// The result falls on steps of a millionth of the range.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + random.Next(1000001) / 1000000f * (maxInclusive - minInclusive);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only, so values are lost when the process ends, unlike Unity, which saves
        /// them to disk.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080 by 1920 screen, unlike Unity, which reports the real one.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts 0.02 s, so Time.time after 50 frames is 1, unlike Unity, which
        /// measures real time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time => Engine.frame * 0.02f;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    // The setters are the host's: each holds for the next frame.
    public static class Input
    {
        static bool down, up;
        static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;

        /// <summary>
        /// The button argument is ignored, so every button reads the one pressed state, unlike
        /// Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => down;
        public static bool GetMouseButtonUp(int button) => up;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];

        public static void Press(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
            down = true;
        }

        public static void Release() => up = true;
        public static void SetTouch(TouchPhase phase, float x, float y) => touches = new[] { new Touch { phase = phase, position = new Vector2(x, y) } };

        internal static void Clear()
        {
            down = up = false;
            touches = new Touch[0];
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    // Immediate mode UI: what was drawn this frame is kept in Drawn; y counts from the top.
    public static class GUI
    {
        public delegate void WindowFunction(int id);
        public static readonly List<string> Drawn = new List<string>();
        static Vector2 origin;

        public static void Label(Rect position, string text) => Drawn.Add(text);

        /// <summary>
        /// True in the frame of the press, unlike Unity's GUI.Button, which returns true when the
        /// click is released over it.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            Drawn.Add("[" + text + "]");
            float x = Input.mousePosition.x - origin.x, y = Screen.height - Input.mousePosition.y - origin.y;
            return Input.GetMouseButtonDown(0) && x >= position.x && x <= position.x + position.width && y >= position.y && y <= position.y + position.height;
        }

        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text)
        {
            Drawn.Add(text);
            origin = new Vector2(clientRect.x, clientRect.y);
            func(id);
            origin = new Vector2(0, 0);
            return clientRect;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        void Awake() => current = this;

        public bool IsPointerOverGameObject()
        {
            List<RaycastResult> results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = Input.mousePosition }, results);
            return results.Count > 0;
        }

        // Every active text that is a raycast target and whose rect holds the position.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (UI.Graphic graphic in Engine.ActiveComponents().OfType<UI.Graphic>())
            {
                RectTransform rect = graphic.GetComponent<RectTransform>();
                Vector3 centre = rect.position;
                if (graphic.raycastTarget && MathF.Abs(eventData.position.x - centre.x) <= rect.sizeDelta.x / 2 && MathF.Abs(eventData.position.y - centre.y) <= rect.sizeDelta.y / 2)
                {
                    // The results carry no data, unlike Unity's, which name the hit object and its
                    // distance.
                    raycastResults.Add(new RaycastResult());
                }
            }
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The host registers a builder for each build index.
        public static readonly Dictionary<int, Action> Builders = new Dictionary<int, Action>();

        /// <summary>
        /// Loading is immediate, unlike Unity, which finishes a LoadScene in the next frame; every
        /// object is destroyed.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.Objects.ToList().ForEach(Object.Destroy);
            Engine.building = true;
            Builders[sceneBuildIndex]();
            Engine.building = false;
            Console.WriteLine("scene " + sceneBuildIndex + " loaded");
            Engine.AwakeAll();
        }
    }
}

namespace UnityEngine.Android
{
    public static class Permission
    {
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";
        public const string CoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
        public const string FineLocation = "android.permission.ACCESS_FINE_LOCATION";

        /// <summary>
        /// Only prints the request, unlike Unity, which shows the Android permission dialog.
        /// </summary>
        public static void RequestUserPermission(string permission) => Console.WriteLine("permission asked: " + permission);
    }
}

namespace UnityEngine.Events
{
}
