/*
 * Exercises the mod's patches by building GameObject hierarchies, invoking the game's private
 * Start and LateUpdate by reflection as the engine would, and checking layers, flags, search masks
 * and console output. One StringWriter captures all output, and each action's log is taken and
 * cleared so assertions compare exact lines.
 */
using HarmonyLib;
using Il2CppScheduleOne.AvatarFramework;
using Il2CppScheduleOne.Interaction;
using Il2CppScheduleOne.NPCs;
using Il2CppScheduleOne.PlayerScripts;
using NPCInteract360;
using UnityEngine;
using Xunit;

// These tests share the mod's static state. As the loader does, OnInitializeMelon applies the patches once.
public class ModTests
{
    static readonly StringWriter output = new();
    static readonly Core mod = new();
    /// <summary>
    /// Declared after output, since static initializers run in textual order and Logged needs that
    /// writer.
    /// </summary>
    static readonly string initLog = Logged(mod.OnInitializeMelon);

    static string Logged(Action act)
    {
        Console.SetOut(output);
        act();
        var log = output.ToString().TrimEnd();
        // Clearing makes each call return only its own lines; an action that logs nothing yields
        // an empty string.
        output.GetStringBuilder().Clear();
        return log;
    }

    // The engine calls the private LateUpdate and Start by name.
    static void Call(object target, string method) => AccessTools.Method(target.GetType(), method).Invoke(target, null);

    static string Frame(params Avatar[] avatars)
    {
        foreach (var avatar in avatars) Call(avatar, "LateUpdate");
        return Logged(mod.OnLateUpdate);
    }

    static T Add<T>(Component parent, string name) where T : Component, new() =>
        new GameObject(name) { transform = { parent = parent.transform } }.AddComponent<T>();

    static Avatar Root<T>() where T : Component, new() => Add<Avatar>(new GameObject("Root").AddComponent<T>(), "Avatar");

    [Fact]
    public void LoadLogsVersionAndAppliesPatches()
    {
        Assert.Equal("[NPCInteract360_IL2Cpp] Mod Initialized. Version 1.1.1", initLog);
        Assert.Equal(["LateUpdate", "Start"], Harmony.GetAllPatchedMethods().Select(method => method.Name).Order());
    }

    [Fact]
    public void LateUpdateFreesNpcsOfNonPlayerRoots()
    {
        Avatar npc = Root<NPC>(), player = Root<Player>(), other = Root<MonoBehaviour>();
        var colliders = new[] { Add<Collider>(npc, "CapsuleCollider"), Add<Collider>(npc, "Head"), Add<Collider>(other, "CapsuleCollider") };
        var interactables = new[] { Add<InteractableObject>(npc, "INTERACTION"), Add<InteractableObject>(npc, "Talk"),
            Add<InteractableObject>(player, "interaction"), Add<InteractableObject>(other, "interaction") };
        Frame(npc, player, other);
        // Only the NPC root's collider named CapsuleCollider moves to layer 31; Head and the plain
        // root's collider stay at 0.
        Assert.Equal([31, 0, 0], colliders.Select(collider => collider.gameObject.layer));
        // The angle limit is lifted under the NPC root for any name or case and under the plain
        // root, but kept under the Player root.
        Assert.Equal([false, true, true, false], interactables.Select(interactable => interactable.LimitInteractionAngle));
    }

    [Theory]
    [InlineData(-1, 0x7FFFFFFF)]
    [InlineData(0x00FF00FF, 0x00FF00FF)]
    public void StartDropsLayer31FromSearchMask(int mask, int expected)
    {
        var manager = new GameObject("Manager").AddComponent<InteractionManager>();
        manager.interaction_SearchMask.value = mask;
        Call(manager, "Start");
        Assert.Equal(expected, manager.interaction_SearchMask.value);
    }

    [Fact]
    public void LateUpdateReportsSceneTotalThenNewRoots()
    {
        mod.OnSceneWasInitialized(1, "Main");
        var first = Root<NPC>();
        // After scene init both new NPC roots count, the next frame counts only the unseen one,
        // and a frame of known roots logs nothing.
        Assert.Equal("[NPCInteract360_IL2Cpp] 2 NPCs patched.", Frame(first, Root<NPC>()));
        Assert.Equal("[NPCInteract360_IL2Cpp] 1 NPC patched.", Frame(first, Root<NPC>()));
        Assert.Empty(Frame(first));
    }
}
