// Stand-in for MelonLoader, the mod loader this machine lacks: just the calls the mod makes.
using System.Reflection;

namespace MelonLoader
{
    public sealed class MelonInfoAttribute(Type type, string name, string version, string author, string downloadLink) : Attribute
    {
        public Type SystemType => type;
        public string Name => name;
        public string Version => version;
    }

    public sealed class MelonGameAttribute(string developer, string name) : Attribute;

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
        /// <summary>
        /// Writes just "[name] text" to Console.Out; MelonLoader's own logger also adds a timestamp
        /// to each line.
        /// </summary>
        public void Msg(string text) => Console.WriteLine($"[{name}] {text}");
    }
}
