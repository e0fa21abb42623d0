// Stand-in for the Unity player: Host runs the frame loop (Start, Update, coroutines, Invoke,
// tweens) and the scenes; Resources loads the project's assets from the output's Resources
// folder: ScriptableObjects from JSON, prefabs from small layout files, blank placeholders for
// missing art. Host is the stand-in's own entry for the example and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>();
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static string _pendingScene;
        private static bool _inFrame;

        /// <summary>What Application.OpenURL was handed.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>Exceptions thrown by the project's messages, logged as Unity logs them.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static void RegisterScene(string name, Action build)
        {
            _scenes[name] = build;
        }

        /// <summary>The key reads as pressed during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            _pressed.Add(key);
        }

        public static void Run(float seconds, float deltaTime = 1f / 30f)
        {
            for (float t = 0f; t < seconds - 1e-4f; t += deltaTime)
                Step(deltaTime);
        }

        /// <summary>
        /// Each frame here calls Start and Update but, unlike Unity's player loop, never
        /// FixedUpdate, LateUpdate or OnGUI.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.frameCount++;
            KeysDown.Clear();
            KeysDown.UnionWith(_pressed);
            _pressed.Clear();
            _inFrame = true;
            var behaviours = Live();
            foreach (var mb in behaviours.Where(b => !b._started))
                if (mb._live)
                {
                    mb._started = true;
                    Lifecycle.Call(mb, "Start");
                }
            foreach (var mb in behaviours)
                if (mb._live)
                    Lifecycle.Call(mb, "Update");
            foreach (var mb in Live())
                Guard(() =>
                {
                    foreach (var co in mb._coroutines.ToArray())
                        if (mb._live && mb._coroutines.Contains(co))
                            co.Tick(mb);
                    Lifecycle.RunInvokes(mb);
                });
            DG.Tweening.DOTween.Tick(deltaTime);
            _inFrame = false;
            if (_pendingScene != null)
                LoadScene(_pendingScene);
        }

        /// <summary>Destroys every object and clears what the player keeps between scenes.</summary>
        public static void Reset()
        {
            // Until none is left: an OnDestroy may create an object.
            while (Objects.Count > 0)
                Objects[0].DestroyTree();
            PlayerPrefs.Values.Clear();
            Resources.Cache.Clear();
            DG.Tweening.DOTween.Clear();
            OpenedUrls.Clear();
            global::Amplitude.Instance.Events.Clear();
            Exceptions.Clear();
            _pressed.Clear();
        }

        internal static void LoadScene(string name)
        {
            if (_inFrame)
            {
                _pendingScene = name;
                return;
            }
            _pendingScene = null;
            foreach (var go in Objects.Where(g => g.transform.parent == null && !g._keep).ToArray())
                go.DestroyTree();
            _scenes[name]();
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.WriteLine("Exception: " + e);
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e is TargetInvocationException t ? t.InnerException : e);
            }
        }

        private static List<MonoBehaviour> Live()
        {
            return Objects.ToArray().SelectMany(g => g._components).OfType<MonoBehaviour>().Where(b => b._live).ToList();
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();

        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter(), new Art<Sprite>(), new Art<Texture2D>(), new Art<AudioClip>() }
        };

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>
        /// Unlike Unity's Resources.Load, which gives null for a path with no asset, a Sprite,
        /// Texture2D or AudioClip here is always a blank placeholder, file or not, and a GameObject
        /// or any other type not handled below gives null even where a prefab exists.
        /// </summary>
        internal static Object Load(string path, Type type)
        {
            var key = type.FullName + ":" + path;
            if (Cache.TryGetValue(key, out var cached))
                return cached;
            var file = Find(path);
            Object result;
            if (type == typeof(TextAsset))
                result = file == null ? null : new TextAsset { text = File.ReadAllText(file) };
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
                result = file == null ? null : (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, Options);
            else if (type == typeof(Sprite))
                result = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            else
                result = type == typeof(Texture2D) ? new Texture2D(1, 1) : type == typeof(AudioClip) ? new AudioClip() : null;
            if (result != null)
                result.name = Path.GetFileName(path);
            return Cache[key] = result;
        }

        private static string Find(string path)
        {
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            return Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
        }

        /// <summary>
        /// Makes a copy of a prefab from its layout file (or, without one, an object with the given
        /// component), binds each empty reference field of its behaviours to the child named like
        /// it (made blank when the layout has none), hands it to <paramref name="inject"/>, then
        /// activates it, so Awake runs after injection.
        /// </summary>
        internal static GameObject Instantiate(string path, Transform parent, Type component, Action<GameObject> inject)
        {
            var root = new GameObject(Path.GetFileName(path), false);
            var file = Find(path);
            var active = true;
            if (file != null)
                active = Build(root, JsonDocument.Parse(File.ReadAllText(file)).RootElement);
            else if (!component.IsInterface)
                root.AddComponent(component);
            if (parent != null)
                root.transform.SetParent(parent, false);
            BindFields(root);
            inject(root);
            root.SetActive(active);
            return root;
        }

        private static bool Build(GameObject go, JsonElement node)
        {
            if (node.TryGetProperty("prefab", out var prefab))
                Build(go, JsonDocument.Parse(File.ReadAllText(Find(prefab.GetString()))).RootElement);
            if (node.TryGetProperty("components", out var components))
                foreach (var entry in components.EnumerateArray())
                {
                    if (entry.ValueKind == JsonValueKind.String)
                    {
                        go.AddComponent(TypeNamed(entry.GetString()));
                        continue;
                    }
                    var c = go.AddComponent(TypeNamed(entry.GetProperty("type").GetString()));
                    foreach (var p in entry.EnumerateObject().Where(p => p.Name != "type"))
                    {
                        var field = c.GetType().GetField(p.Name);
                        field.SetValue(c, JsonSerializer.Deserialize(p.Value.GetRawText(), field.FieldType, Options));
                    }
                }
            if (node.TryGetProperty("children", out var children))
                foreach (var childNode in children.EnumerateArray())
                {
                    var child = new GameObject(childNode.TryGetProperty("name", out var n) ? n.GetString() : "GameObject");
                    child.transform.SetParent(go.transform, false);
                    child.SetActive(Build(child, childNode));
                }
            return !node.TryGetProperty("active", out var active) || active.GetBoolean();
        }

        private static void BindFields(GameObject root)
        {
            var queue = new Queue<Component>(root.transform.Subtree(true).SelectMany(t => t.gameObject._components));
            while (queue.Count > 0)
            {
                var c = queue.Dequeue();
                for (var type = c.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
                    foreach (var field in type.GetFields(Lifecycle.Flags | BindingFlags.DeclaredOnly))
                    {
                        var ft = field.FieldType;
                        if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null || field.GetValue(c) != null)
                            continue;
                        if (ft == typeof(Texture2D) || ft == typeof(Sprite))
                            field.SetValue(c, Load(field.Name, ft));
                        if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft))
                            continue;
                        var child = c.transform.Subtree(true).Skip(1).FirstOrDefault(t => t.gameObject.name == field.Name);
                        if (child == null)
                        {
                            child = new GameObject(field.Name).transform;
                            child.SetParent(c.transform, false);
                        }
                        object value = child.gameObject;
                        if (typeof(Component).IsAssignableFrom(ft))
                            value = child.gameObject.GetComponent(ft);
                        if (value == null)
                            queue.Enqueue((Component)(value = child.gameObject.AddComponent(ft)));
                        field.SetValue(c, value);
                    }
            }
        }

        private static Type TypeNamed(string name)
        {
            if (!_types.TryGetValue(name, out var type))
                _types[name] = type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .First(t => typeof(Component).IsAssignableFrom(t) && (t.Name == name || t.FullName == name));
            return type;
        }

        /// <summary>An art field in a data file names its asset; the asset is a blank placeholder.</summary>
        private class Art<T> : JsonConverter<T> where T : Object
        {
            public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                return Load<T>(reader.GetString());
            }

            public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
            {
                throw new NotSupportedException();
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Unity finishes a scene load in the next frame and logs an error for a scene not in the
        /// build; here a call made during a frame runs when that frame ends, a call made outside
        /// one runs at once, and a name never registered throws.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Host.LoadScene(sceneName);
        }
    }
}
