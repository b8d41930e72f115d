// Stand-in for the Unity engine this machine lacks: a plain object hierarchy with just the calls the mod makes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject
    {
        internal readonly List<Component> components = new();
        public string name;
        public int layer;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;

        // Each search looks at this object first, then up or down the hierarchy.
        public T GetComponentInParent<T>()
        {
            for (var at = transform; at != null; at = at.parent)
                foreach (var found in at.gameObject.components.OfType<T>()) return found;
            return default;
        }

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive) =>
            transform.SelfAndBelow().SelectMany(at => at.gameObject.components.OfType<T>()).ToArray();
    }

    public class Transform : Component
    {
        readonly List<Transform> children = new();

        public Transform parent
        {
            get;
            set { field = value; value?.children.Add(this); }
        }

        public Transform root => parent == null ? this : parent.root;

        internal IEnumerable<Transform> SelfAndBelow() => children.SelectMany(child => child.SelfAndBelow()).Prepend(this);
    }

    public class MonoBehaviour : Component { }

    public class Collider : Component { }

    public struct LayerMask
    {
        public int value { get; set; }
    }
}
