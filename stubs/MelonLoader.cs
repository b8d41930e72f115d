// Stand-in for MelonLoader, the mod loader this machine lacks: just the calls the mod makes.
using System;
using System.Reflection;

namespace MelonLoader
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class MelonInfoAttribute : Attribute
    {
        public MelonInfoAttribute(Type type, string name, string version, string author, string downloadLink)
        {
            SystemType = type;
            Name = name;
            Version = version;
        }

        public Type SystemType { get; }
        public string Name { get; }
        public string Version { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class MelonGameAttribute : Attribute
    {
        public MelonGameAttribute(string developer, string name) { }
    }

    public abstract class MelonMod
    {
        public MelonInfoAttribute Info => GetType().Assembly.GetCustomAttribute<MelonInfoAttribute>();
        public virtual void OnInitializeMelon() { }
        public virtual void OnSceneWasInitialized(int buildIndex, string sceneName) { }
        public virtual void OnLateUpdate() { }
    }

    public static class Melon<T> where T : MelonMod
    {
        public static MelonLogger Logger { get; } = new(typeof(T).Assembly.GetCustomAttribute<MelonInfoAttribute>().Name);
    }

    public sealed class MelonLogger(string name)
    {
        public void Msg(string text) => Console.WriteLine($"[{name}] {text}");
    }
}
