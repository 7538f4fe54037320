// Stand-in for the Unity engine (UnityEngine): only what the IPTV player's scripts and its start call.
// Objects and components with their messages (Awake, OnEnable, Start, Update, OnDisable), serialized fields
// filled as a loaded scene fills them, coroutines run at once, WWW as a real HTTP GET, PlayerPrefs in a file.
// What a person would see is printed through Application.Output, one line each.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public enum KeyCode
    {
        Escape
    }

    public class Object
    {
        internal bool destroyed;
        private string objectName = "";

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        private static bool Dead(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !Dead(o);
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Destroying a GameObject here takes effect at once and sends OnDisable but never
        /// OnDestroy, whereas Unity delays destruction to the end of the frame and sends OnDestroy.
        /// A destroyed component is only marked dead and stays in its object's component list,
        /// where Unity removes it.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (o is GameObject g)
            {
                g.SetActive(false);
                g.transform.SetParent(null);
                Remove(g);
            }
            o.destroyed = true;
        }

        internal static void Remove(GameObject g)
        {
            g.transform.children.ForEach(child => Remove(child.gameObject));
            g.components.ForEach(c => c.destroyed = true);
            g.destroyed = true;
            Engine.objects.Remove(g);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = source.Clone(map, parent);
            foreach (Component c in map.Values.OfType<Component>())
            {
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped))
                        {
                            f.SetValue(c, mapped);
                        }
                    }
                }
            }
            if (copy.activeInHierarchy)
            {
                copy.Propagate(true);
            }
            return (T)map[original];
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            IEnumerable<GameObject> found = Engine.objects.Where(g => includeInactive || g.activeInHierarchy);
            return found.OfType<T>().Concat(found.SelectMany(g => g.components).OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform = new Transform();

        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public override string ToString()
        {
            return name + (activeSelf ? " shown" : " hidden");
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            Application.Output?.Invoke((value ? "[shown] " : "[hidden] ") + name);
            if (wasActive != activeInHierarchy)
            {
                Propagate(value);
            }
        }

        internal void Propagate(bool on)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                if (on && !b.awoken)
                {
                    b.awoken = true;
                    b.Send("Awake");
                }
                b.Send(on ? "OnEnable" : "OnDisable");
            }
            foreach (Transform child in transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Propagate(on);
                }
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Unity leaves an added component's object references null, but here Engine.Fill gives
        /// every empty serialized field a value, creating child GameObjects (hidden ones for
        /// GameObject fields) and components.
        /// </summary>
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            Engine.Fill(c, this, 0);
            components.Add(c);
            if (activeInHierarchy && c is MonoBehaviour b)
            {
                b.awoken = true;
                b.Send("Awake");
                b.Send("OnEnable");
            }
            return c;
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal GameObject Clone(Dictionary<Object, Object> map, Transform parent)
        {
            GameObject copy = new GameObject(name);
            copy.activeSelf = activeSelf;
            copy.transform.localScale = transform.localScale;
            copy.transform.SetParent(parent);
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (Component c in components)
            {
                Component cc = c.Copy();
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(map, copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            Component c = (Component)MemberwiseClone();
            if (c is MonoBehaviour b)
            {
                b.awoken = false;
                b.started = false;
            }
            return c;
        }
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localScale = Vector3.one;

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class Coroutine
    {
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        internal void Send(string message)
        {
            MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                if (m?.Invoke(this, null) is IEnumerator routine)
                {
                    StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>
        /// Runs the routine to its end before returning and ignores what it yields, so a
        /// WaitForSeconds does not wait and a yielded IEnumerator is not run as a nested step.
        /// Unity instead resumes a coroutine over later frames.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            while (routine.MoveNext())
            {
            }
            return new Coroutine();
        }

        /// <summary>
        /// Does nothing here, since every routine has already finished by the time StartCoroutine
        /// returns; in Unity it stops the running ones.
        /// </summary>
        public void StopAllCoroutines()
        {
        }
    }

    /// <summary>The host loop: what the engine does between the scene and the frames.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();

        public static void Reset()
        {
            foreach (GameObject g in objects.ToList())
            {
                Object.Remove(g);
            }
            Application.isPlaying = true;
        }

        public static void Frame(KeyCode? key)
        {
            Input.pressed = key;
            List<MonoBehaviour> live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in live.Where(b => !b.started && b.gameObject.activeInHierarchy))
            {
                b.started = true;
                b.Send("Start");
            }
            foreach (MonoBehaviour b in live.Where(b => !b.destroyed && b.gameObject.activeInHierarchy))
            {
                b.Send("Update");
            }
            Input.pressed = null;
        }

        // What a loaded scene gives a component: serialized classes, lists and strings, and the objects it refers to.
        internal static object Fill(object owner, GameObject holder, int depth)
        {
            foreach (FieldInfo f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type t = f.FieldType;
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(owner) != null || depth > 5)
                {
                    continue;
                }
                object value = null;
                if (t == typeof(string))
                {
                    value = "";
                }
                else if (t == typeof(GameObject))
                {
                    GameObject panel = new GameObject(f.Name);
                    panel.transform.SetParent(holder.transform);
                    panel.activeSelf = false;
                    value = panel;
                }
                else if (typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Engine).Assembly)
                {
                    GameObject piece = new GameObject(f.Name);
                    piece.transform.SetParent(holder.transform);
                    value = piece.AddComponent(t);
                }
                else if (typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Engine).Assembly)
                {
                    value = Activator.CreateInstance(t);
                    ((Object)value).name = f.Name;
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    value = Activator.CreateInstance(t);
                }
                else if (t.IsClass && t.IsDefined(typeof(SerializableAttribute)) && !typeof(Object).IsAssignableFrom(t))
                {
                    value = Fill(Activator.CreateInstance(t), holder, depth + 1);
                }
                f.SetValue(owner, value);
            }
            return owner;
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

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }

        public static Vector3 operator *(Vector3 v, float f)
        {
            return new Vector3(v.x * f, v.y * f, v.z * f);
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"({x}, {y}, {z})");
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

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1, 1, 1, 1); }
        }

        public static Color black
        {
            get { return new Color(0, 0, 0, 1); }
        }
    }

    public static class Screen
    {
        public static bool fullScreen;

        /// <summary>
        /// Width and height are ignored and only the full-screen flag is stored, where Unity also
        /// changes the resolution.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            fullScreen = fullscreen;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Empty by default, so PlayerPrefs uses "/PlayerPrefs.json" until a host sets this; Unity
        /// gives a per-application folder.
        /// </summary>
        public static string persistentDataPath = "";
        public static bool isPlaying = true;
        public static Action<string> Output;

        /// <summary>
        /// Only prints and clears isPlaying, which ends the example's input loop; Unity closes the
        /// player.
        /// </summary>
        public static void Quit()
        {
            Output?.Invoke("[quit]");
            isPlaying = false;
        }
    }

    public static class Input
    {
        internal static KeyCode? pressed;

        /// <summary>
        /// True only for the key passed to the current Engine.Frame call.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return pressed == key;
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> prefs;
        private static string loadedFrom;

        private static Dictionary<string, string> Prefs
        {
            get
            {
                string file = Application.persistentDataPath + "/PlayerPrefs.json";
                if (loadedFrom != file)
                {
                    loadedFrom = file;
                    prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        private static void Save()
        {
            // Every SetString, SetInt and DeleteAll writes the file at once, where Unity writes to
            // disk on quit or on PlayerPrefs.Save.
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(prefs));
        }

        public static bool HasKey(string key)
        {
            return Prefs.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return Prefs.TryGetValue(key, out string value) ? value : "";
        }

        public static int GetInt(string key)
        {
            // Int and string values share one store here, so a key set with SetString("n", "5")
            // reads back as 5 from GetInt, where Unity returns the default 0 for a key of another
            // type.
            return int.TryParse(GetString(key), out int value) ? value : 0;
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value ?? "";
            Save();
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Built on System.Text.Json with fields included, so unlike Unity's JsonUtility it also
        /// reads dictionaries, top-level arrays and numbers given as strings.
        /// </summary>
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, NumberHandling = JsonNumberHandling.AllowReadingFromString };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }
    }

    public class WaitForSeconds
    {
        /// <summary>
        /// The delay is ignored, because coroutines run straight through.
        /// </summary>
        public WaitForSeconds(float seconds)
        {
        }
    }

    public class WaitForEndOfFrame
    {
    }

    /// <summary>A real HTTP GET, done when it is made.</summary>
    public class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        public readonly string error;
        public readonly string text = "";
        public readonly byte[] bytes = new byte[0];

        /// <summary>
        /// The request is made and finished inside the constructor, blocking for up to 20 seconds,
        /// where Unity's WWW runs in the background until yielded. A failed status sets error to
        /// the code and reason, such as "404 Not Found", and leaves text empty.
        /// </summary>
        public WWW(string url)
        {
            try
            {
                HttpResponseMessage reply = client.GetAsync(url).Result;
                if (reply.IsSuccessStatusCode)
                {
                    bytes = reply.Content.ReadAsByteArrayAsync().Result;
                    text = Encoding.UTF8.GetString(bytes);
                }
                else
                {
                    error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = (e.InnerException ?? e).Message;
            }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Keeps the image's bytes; width and height come from a PNG's header.</summary>
    public class Texture2D : Object
    {
        public int width, height;
        private byte[] data = new byte[0];

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Nothing is decoded. Width and height are read as big-endian integers from bytes 16 to
        /// 23, the PNG IHDR fields, and the result is true for any non-empty input, where Unity
        /// returns false for data that is not a valid image.
        /// </summary>
        public bool LoadImage(byte[] bytes)
        {
            data = bytes;
            if (bytes.Length >= 24)
            {
                width = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
                height = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
            }
            return bytes.Length > 0;
        }

        /// <summary>
        /// Does nothing here; Unity uploads the pixels to the GPU.
        /// </summary>
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            // Returns the loaded bytes unchanged rather than encoding pixels.
            return data;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, name = "texture " + texture.width + "x" + texture.height };
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent<T>
    {
        private readonly List<Action<T>> listeners = new List<Action<T>>();

        public void AddListener(Action<T> listener)
        {
            listeners.Add(listener);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke(T value)
        {
            foreach (Action<T> listener in listeners.ToList())
            {
                listener(value);
            }
        }
    }
}

namespace UnityEngine.UI
{
    // Stand-in for Unity's UI components: the values a person reads and sets, and their change events.
    public class Text : Component
    {
        public string text = "";

        public override string ToString()
        {
            return text;
        }
    }

    public class InputField : Component
    {
        public string text = "";

        /// <summary>
        /// Does nothing here; Unity gives the field keyboard focus.
        /// </summary>
        public void ActivateInputField()
        {
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class Image : Component
    {
        public Sprite sprite;

        public override string ToString()
        {
            return sprite?.name ?? "";
        }
    }

    public class Button : Component
    {
        public readonly Events.UnityEvent<Button> onClick = new Events.UnityEvent<Button>();
    }

    public class ToggleGroup : Component
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Toggle : Component
    {
        public readonly Events.UnityEvent<bool> onValueChanged = new Events.UnityEvent<bool>();
        private bool on;
        private ToggleGroup toggleGroup;

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                toggleGroup = value;
                value.toggles.Add(this);
            }
        }

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                {
                    return;
                }
                on = value;
                foreach (Toggle other in value && group != null ? group.toggles.Where(t => t != this).ToList() : new List<Toggle>())
                {
                    other.isOn = false;
                }
                onValueChanged.Invoke(value);
            }
        }

        public override string ToString()
        {
            return isOn.ToString();
        }
    }

    public class Dropdown : Component
    {
        public readonly Events.UnityEvent<int> onValueChanged = new Events.UnityEvent<int>();
        private int selected;

        public int value
        {
            get { return selected; }
            set
            {
                if (selected != value)
                {
                    selected = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }
}

namespace UnityEngine.EventSystems
{
    // Stand-in for Unity's pointer events.
    public class PointerEventData
    {
        public enum InputButton
        {
            Left,
            Right
        }

        public InputButton button;
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
