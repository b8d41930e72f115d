/*
 * Applies Harmony patches so that every avatar root that is not a player gets its child
 * interactables named "interaction" freed from their angle limit, and NPC colliders whose names
 * contain "capsule" are moved to layer 31. The interaction manager's search mask then drops layer
 * 31. A shared set makes sure each root is handled once per scene. The scene reset in Core clears
 * that set along with the counters that the LateUpdate logging reads.
 */
using HarmonyLib;
using Il2CppScheduleOne.AvatarFramework;
using Il2CppScheduleOne.Interaction;
using Il2CppScheduleOne.NPCs;
using Il2CppScheduleOne.PlayerScripts;
using MelonLoader;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Avatar = Il2CppScheduleOne.AvatarFramework.Avatar;

[assembly: IgnoresAccessChecksTo("Assembly-CSharp")]
[assembly: AssemblyVersion("1.1.1.0")]
[assembly: MelonInfo(typeof(NPCInteract360.Core), "NPCInteract360_IL2Cpp", "1.1.1", null, null)]
[assembly: MelonGame("TVGS", "Schedule I")]
namespace NPCInteract360
{
    // ── Core ──────────────────────────────────────────────────────────────────
    public class Core : MelonMod
    {
        // ── Patch counters — reset on scene init ──────────────────────────────
        static internal int totalPatches;
        static internal int framePatches;     // patches that arrived after the scene init count was printed
        static internal bool sceneInitComplete;  // true once scene init block has been printed

        // ── Layer constants ────────────────────────────────────────────────────
        internal const int IgnoreNPCLayer = 31;

        public override void OnInitializeMelon()
        {
            // Patches every [HarmonyPatch] class in this assembly, which covers both postfixes
            // below.
            Harmony.CreateAndPatchAll(typeof(Core).Assembly);
            Log.Msg($"Mod Initialized. Version {Info.Version}");
        }

        public override void OnSceneWasInitialized(int buildIndex, string sceneName)
        {
            base.OnSceneWasInitialized(buildIndex, sceneName);
            totalPatches = 0;
            framePatches = 0;
            sceneInitComplete = false;
            // Clearing the set lets avatars in the new scene be patched again and drops the old
            // scene's Transforms from it.
            Patch_Avatar_LateUpdate.adjusted.Clear();
        }

        public override void OnLateUpdate()
        {
            // Example: if 12 roots are counted before the flag is set, the log reads "12 NPCs
            // patched."; a root added later then shows up through framePatches as "1 NPC patched."
            if (!sceneInitComplete && totalPatches > 0)
            {
                sceneInitComplete = true;
                Log.Msg($"{totalPatches} NPCs patched.");
            }
            if (framePatches > 0)
            {
                Log.Msg($"{framePatches} NPC{(framePatches > 1 ? "s" : "")} patched.");
                framePatches = 0;
            }
        }
    }

    // ── Avatar LateUpdate — patch NPC colliders and interaction objects ────────
    [HarmonyPatch(typeof(Avatar), "LateUpdate")]
    public static class Patch_Avatar_LateUpdate
    {
        internal static readonly HashSet<Transform> adjusted = new HashSet<Transform>();

        private static void Postfix(Avatar __instance)
        {
            Transform root = __instance.transform?.root;
            // This runs every LateUpdate, so each root is handled once a scene and then found in the set.
            if (root == null || adjusted.Contains(root)) return;

            // Skips player avatars. The isNPC check limits the collider change to roots holding an
            // NPC, while the interaction change below applies to any non-player root.
            if (root.GetComponentInParent<Player>() != null) return;
            bool isNPC = root.GetComponentInChildren<NPC>() != null;

            // Passing true includes inactive children, so colliders that are disabled right now
            // are still moved.
            foreach (var col in root.GetComponentsInChildren<Collider>(true))
            {
                var go = col.gameObject;
                string name = go.name.ToLowerInvariant();

                if (isNPC && name.Contains("capsule"))
                {
                    go.layer = Core.IgnoreNPCLayer;
                }
            }

            foreach (var interaction in root.GetComponentsInChildren<InteractableObject>(true))
            {
                if (interaction == null) continue;
                string name = interaction.name.ToLowerInvariant();

                // This is an exact match after lowercasing, so other interactables keep their
                // angle limit.
                if (name == "interaction")
                    interaction.LimitInteractionAngle = false;
            }

            // The root is recorded even when nothing matched, so it is not scanned again.
            adjusted.Add(root);
            Core.totalPatches++;
            if (Core.sceneInitComplete) Core.framePatches++;
        }
    }

    // ── Interaction search mask — skip the ignored NPC layer ──────────────────
    [HarmonyPatch(typeof(InteractionManager), "Start")]
    public static class Patch_InteractionManager_Start
    {
        private static void Postfix(InteractionManager __instance)
        {
            // Rebuilds the LayerMask with bit 31 cleared and every other bit kept as it was.
            __instance.interaction_SearchMask = new LayerMask
            {
                value = __instance.interaction_SearchMask.value & ~(1 << Core.IgnoreNPCLayer)
            };
        }
    }

    // ── Log helper ────────────────────────────────────────────────────────────
    internal static class Log
    {
        public static void Msg(string msg) => Melon<Core>.Logger.Msg(msg);
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Defines the attribute used by the assembly-level IgnoresAccessChecksTo at the top; its
    /// constructor ignores the assembly name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal sealed class IgnoresAccessChecksToAttribute : Attribute
    {
        internal IgnoresAccessChecksToAttribute(string assemblyName)
        {
        }
    }
}
