// Stand-in for Zenject: [Inject] fields, a DiContainer with the binding forms the installer uses,
// MonoInstaller and a SceneContext that installs, injects the scene and makes the NonLazy bindings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field)]
    public class InjectAttribute : Attribute
    {
        public object Id { get; set; }
    }

    public class DiContainer
    {
        private readonly List<Binder> _bindings = new List<Binder>();
        /// <summary>AsSingle bindings of one prefab resource share its instance.</summary>
        internal readonly Dictionary<string, GameObject> SinglePrefabs = new Dictionary<string, GameObject>();

        public DiContainer()
        {
            Bind<DiContainer>().FromInstance(this).AsSingle();
        }

        public Binder Bind<TContract>()
        {
            var binder = new Binder(this, typeof(TContract));
            _bindings.Add(binder);
            return binder;
        }

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(typeof(TContract), null);
        }

        public TContract ResolveId<TContract>(object id)
        {
            return (TContract)Resolve(typeof(TContract), id);
        }

        internal object Resolve(Type contract, object id)
        {
            // The first matching binding wins. Zenject throws when more than one binding matches a
            // single Resolve.
            var binder = _bindings.FirstOrDefault(b => b.Contract == contract && Equals(b.Id, id));
            if (binder == null)
                throw new InvalidOperationException("Unable to resolve " + contract.Name + (id == null ? "" : " with id " + id));
            return binder.Get();
        }

        internal void ResolveNonLazy()
        {
            foreach (var binder in _bindings.Where(b => b.IsNonLazy).ToArray())
                binder.Get();
        }

        internal void Inject(object target)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var inject = field.GetCustomAttribute<InjectAttribute>();
                    if (inject != null)
                        field.SetValue(target, Resolve(field.FieldType, inject.Id));
                }
        }

        internal void InjectGameObject(GameObject root)
        {
            foreach (var behaviour in root.transform.Subtree(true).SelectMany(t => t.gameObject._components).OfType<MonoBehaviour>().ToArray())
                Inject(behaviour);
        }
    }

    /// <summary>One binding; each form returns the binder so the installer's chains read as in Zenject.</summary>
    public class Binder
    {
        private enum Source { Type, Instance, Resource, NewGameObject, Prefab }

        private readonly DiContainer _container;
        internal readonly Type Contract;
        internal object Id;
        internal bool IsNonLazy;
        private Type _concrete;
        private Source _source;
        private object _instance;
        private string _path;
        private Transform _parent;
        private string _gameObjectName;
        private bool _single;

        internal Binder(DiContainer container, Type contract)
        {
            _container = container;
            Contract = _concrete = contract;
        }

        public Binder To<TConcrete>()
        {
            _concrete = typeof(TConcrete);
            return this;
        }

        public Binder FromInstance(object instance)
        {
            _source = Source.Instance;
            _instance = instance;
            return this;
        }

        public Binder FromResource(string path)
        {
            _source = Source.Resource;
            _path = path;
            return this;
        }

        public Binder FromNewComponentOnNewGameObject()
        {
            _source = Source.NewGameObject;
            return this;
        }

        public Binder FromComponentInNewPrefabResource(string path)
        {
            _source = Source.Prefab;
            _path = path;
            return this;
        }

        public Binder UnderTransform(Transform parent)
        {
            _parent = parent;
            return this;
        }

        public Binder WithId(object id)
        {
            Id = id;
            return this;
        }

        public Binder WithGameObjectName(string name)
        {
            _gameObjectName = name;
            return this;
        }

        public Binder AsSingle()
        {
            _single = true;
            return this;
        }

        public Binder AsTransient()
        {
            _single = false;
            return this;
        }

        public Binder NonLazy()
        {
            IsNonLazy = true;
            return this;
        }

        internal object Get()
        {
            // The instance is kept per binding, except for prefabs. Zenject shares one AsSingle
            // instance among all bindings of the same concrete type.
            if (_single && _instance != null)
                return _instance;
            object made = Create();
            if (_single)
                _instance = made;
            return made;
        }

        private object Create()
        {
            switch (_source)
            {
                case Source.Instance:
                    return _instance;
                case Source.Resource:
                    return Resources.Load(_path, _concrete) ?? throw new InvalidOperationException("No resource " + _path);
                case Source.NewGameObject:
                    var go = new GameObject(_gameObjectName ?? _concrete.Name, false);
                    go.transform.SetParent(_parent, false);
                    var component = go.AddComponent(_concrete);
                    _container.Inject(component);
                    go.SetActive(true);
                    return component;
                case Source.Prefab:
                    if (!_single || !_container.SinglePrefabs.TryGetValue(_path, out var root))
                        root = Resources.Instantiate(_path, _parent, _concrete, _container.InjectGameObject);
                    if (_single)
                        _container.SinglePrefabs[_path] = root;
                    if (_gameObjectName != null)
                        root.name = _gameObjectName;
                    return root.transform.Subtree(true).SelectMany(t => t.gameObject._components).First(_concrete.IsInstanceOfType);
                default:
                    var instance = Activator.CreateInstance(_concrete);
                    _container.Inject(instance);
                    return instance;
            }
        }
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        public DiContainer Container { get; internal set; }

        public abstract void InstallBindings();
    }

    /// <summary>Runs the installers on its own object when it wakes, injects the scene, then makes the NonLazy bindings.</summary>
    public class SceneContext : MonoBehaviour
    {
        public DiContainer Container { get; } = new DiContainer();

        private void Awake()
        {
            foreach (var installer in gameObject._components.OfType<MonoInstaller>())
            {
                installer.Container = Container;
                installer.InstallBindings();
            }
            foreach (var go in Host.Objects.Where(g => g.transform.parent == null).ToArray())
                Container.InjectGameObject(go);
            Container.ResolveNonLazy();
        }
    }
}
