// Stand-in for the Unity engine's object model (Object, GameObject, Component, MonoBehaviour and
// its lifecycle, coroutines, Invoke), written from what the project calls. Host runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool _destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._destroyed, bNull = b is null || b._destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Unity's Destroy also takes a component or asset and removes just that, and delays
        /// destruction to the end of the frame; this stub casts to GameObject, so anything else
        /// throws, and tears the object down at once.
        /// </summary>
        public static void Destroy(Object obj)
        {
            ((GameObject)obj).DestroyTree();
        }

        /// <summary>
        /// Unity's DontDestroyOnLoad only acts on a root GameObject or a component on one and warns
        /// otherwise; this stub marks the root of whatever hierarchy the object sits in.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            go.transform.root.gameObject._keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.Objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g._components).OfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _keep;

        public GameObject(string name = "New Game Object") : this(name, true) { }

        internal GameObject(string name, bool active)
        {
            this.name = name;
            _activeSelf = active;
            // Every GameObject here gets a RectTransform as its transform, where a new GameObject
            // in Unity gets a plain Transform.
            transform = (Transform)Attach(typeof(RectTransform));
            Host.Objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Unity's GameObject.Find treats a name containing '/' as a path through the hierarchy;
        /// this stub only matches whole object names.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Host.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
                return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy)
                transform.PropagateActive(activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.Type) == null)
                    AddComponent(r.Type);
            var c = Attach(type);
            if (activeInHierarchy)
                c.SetLive(true);
            return c;
        }

        private Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            _components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return _components.FirstOrDefault(type.IsInstanceOfType);
        }

        /// <summary>
        /// When no component has the method, Unity's SendMessage logs an error by default, since it
        /// requires a receiver; this stub then does nothing.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var c in _components.ToArray())
                c.GetType().GetMethod(methodName, Lifecycle.Flags)?.Invoke(c, new[] { value });
        }

        internal void DestroyTree()
        {
            if (_destroyed)
                return;
            if (activeInHierarchy)
                transform.PropagateActive(false);
            foreach (var child in transform.Children.ToArray())
                child.gameObject.DestroyTree();
            transform.SetParent(null, false);
            foreach (var c in _components)
            {
                if (c is MonoBehaviour m && m._awoken)
                    Lifecycle.Call(m, "OnDestroy");
                c._destroyed = true;
            }
            _destroyed = true;
            Host.Objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return transform.Subtree(false).SelectMany(t => t.gameObject._components).OfType<T>().FirstOrDefault();
        }

        internal virtual void SetLive(bool live) { }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                SetLive(value);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _live;
        internal bool _started;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();
        internal readonly List<Lifecycle.Timer> _invokes = new List<Lifecycle.Timer>();

        internal override void SetLive(bool live)
        {
            if (live && !_destroyed && gameObject.activeInHierarchy)
            {
                if (!_awoken)
                {
                    _awoken = true;
                    Lifecycle.Call(this, "Awake");
                }
                if (enabled && !_live && !_destroyed && gameObject.activeInHierarchy)
                {
                    _live = true;
                    Lifecycle.Call(this, "OnEnable");
                }
            }
            else if (!live && _live)
            {
                _live = false;
                Lifecycle.Call(this, "OnDisable");
                if (!gameObject.activeInHierarchy)
                    _coroutines.Clear();
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because " + name + " is inactive");
                return null;
            }
            var co = new Coroutine(routine);
            _coroutines.Add(co);
            co.Step(this);
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            _coroutines.Remove(routine);
        }

        public void StopAllCoroutines()
        {
            _coroutines.Clear();
        }

        public void Invoke(string methodName, float time)
        {
            _invokes.Add(new Lifecycle.Timer { Method = methodName, Left = time, Repeat = -1 });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            _invokes.Add(new Lifecycle.Timer { Method = methodName, Left = time, Repeat = repeatRate });
        }

        public void CancelInvoke()
        {
            _invokes.Clear();
        }
    }

    public class ScriptableObject : Object { }

    public class Camera : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha = 1f;
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> Done = () => true;
        public bool isDone => Done();
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly IEnumerator _routine;
        private float _wait;
        private AsyncOperation _operation;
        internal int LastFrame = -1;

        internal Coroutine(IEnumerator routine)
        {
            _routine = routine;
        }

        /// <summary>Advances the routine when what it waits for is over; false once it has ended.</summary>
        internal void Tick(MonoBehaviour owner)
        {
            if (LastFrame == Time.frameCount)
                return;
            _wait -= Time.deltaTime;
            if (_wait > 0f || (_operation != null && !_operation.isDone))
                return;
            Step(owner);
        }

        internal void Step(MonoBehaviour owner)
        {
            LastFrame = Time.frameCount;
            _operation = null;
            _wait = 0f;
            if (!_routine.MoveNext())
            {
                owner._coroutines.Remove(this);
                return;
            }
            // Yielding another Coroutine here resumes the routine on the next frame, whereas Unity
            // waits until that coroutine has finished; only WaitForSeconds and AsyncOperation make
            // this stub wait longer than one frame.
            if (_routine.Current is WaitForSeconds w)
                _wait = w.Seconds;
            _operation = _routine.Current as AsyncOperation;
        }
    }

    /// <summary>Calls the engine's messages by name, as Unity does, and runs the timers.</summary>
    internal static class Lifecycle
    {
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal class Timer
        {
            public string Method;
            public float Left;
            public float Repeat;
        }

        internal static void Call(Component target, string method)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var m = type.GetMethod(method, Flags | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null)
                    continue;
                try
                {
                    m.Invoke(target, null);
                }
                catch (TargetInvocationException e)
                {
                    Host.Report(e.InnerException);
                }
                return;
            }
        }

        internal static void RunInvokes(MonoBehaviour mb)
        {
            foreach (var t in mb._invokes.ToArray())
            {
                t.Left -= Time.deltaTime;
                if (t.Left > 0f || !mb._invokes.Contains(t))
                    continue;
                if (t.Repeat < 0f)
                    mb._invokes.Remove(t);
                else
                    t.Left += t.Repeat;
                Call(mb, t.Method);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type Type;

        public RequireComponent(Type type)
        {
            Type = type;
        }
    }
}
