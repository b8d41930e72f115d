// Stand-in for the one call of the mod loader's Harmony fork that Lib.Harmony lacks; the patching is Lib.Harmony's.
using System.Reflection;

namespace HarmonyLib
{
    public static class HarmonyExtensions
    {
        extension(Harmony)
        {
            public static Harmony CreateAndPatchAll(Assembly assembly)
            {
                var harmony = new Harmony(assembly.GetName().Name);
                harmony.PatchAll(assembly);
                return harmony;
            }
        }
    }
}
