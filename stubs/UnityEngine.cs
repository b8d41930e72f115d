// Stand-in for the Unity engine this machine lacks: a plain object hierarchy with just the calls the mod makes.
namespace UnityEngine
{
    public class GameObject(string name)
    {
        internal readonly List<Component> components = new();
        public string name = name;
        public int layer;
        public Transform transform => field ??= AddComponent<Transform>();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    // Each search looks at this object first, then up or down the hierarchy.
    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string name => gameObject.name;

        public T GetComponentInParent<T>() where T : class =>
            gameObject.components.OfType<T>().FirstOrDefault() ?? transform.parent?.GetComponentInParent<T>();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();

        /// <summary>
        /// This stub ignores includeInactive; Unity skips inactive objects when it is false.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.components.OfType<T>()
            .Concat(transform.children.SelectMany(child => child.GetComponentsInChildren<T>(includeInactive))).ToArray();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new();
        /// <summary>
        /// Unlike Unity, reparenting here leaves the transform in its old parent's children.
        /// </summary>
        public Transform parent { get; set { field = value; value?.children.Add(this); } }
        public Transform root => parent == null ? this : parent.root;
    }

    public class MonoBehaviour : Component { }
    public class Collider : Component { }
    public struct LayerMask { public int value; }
}
