using System;
using System.IO;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using Il2CppScheduleOne.AvatarFramework;
using Il2CppScheduleOne.Interaction;
using Il2CppScheduleOne.NPCs;
using Il2CppScheduleOne.PlayerScripts;
using NPCInteract360;
using UnityEngine;
using Xunit;

// The loader's part: the mod is made and initialized once, which applies its patches.
public class LoadedMod
{
    public readonly Core Core = new();
    public readonly string Log;

    public LoadedMod() => Log = Capture(Core.OnInitializeMelon);

    public static string Capture(Action act)
    {
        var was = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { act(); } finally { Console.SetOut(was); }
        return log.ToString().TrimEnd();
    }
}

public class ModTests(LoadedMod mod) : IClassFixture<LoadedMod>
{
    // The engine calls LateUpdate and Start by name.
    static void Call(object target, string method) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);

    static GameObject Child(GameObject root, string name)
    {
        var child = new GameObject(name);
        child.transform.parent = root.transform;
        return child;
    }

    static Avatar Root<T>() where T : Component, new()
    {
        var root = new GameObject("Root");
        root.AddComponent<T>();
        return Child(root, "Avatar").AddComponent<Avatar>();
    }

    static T Add<T>(Avatar avatar, string name) where T : Component, new() =>
        Child(avatar.transform.root.gameObject, name).AddComponent<T>();

    [Fact]
    public void LoadLogsVersionAndAppliesPatches()
    {
        Assert.Equal("[NPCInteract360_IL2Cpp] Mod Initialized. Version 1.1.1", mod.Log);
        Assert.Equal(["LateUpdate", "Start"], Harmony.GetAllPatchedMethods().Select(method => method.Name).Order());
    }

    [Fact]
    public void LateUpdateFreesNpcsOfNonPlayerRoots()
    {
        Avatar npc = Root<NPC>(), player = Root<Player>(), other = Root<MonoBehaviour>();
        var capsule = Add<Collider>(npc, "CapsuleCollider");
        var head = Add<Collider>(npc, "Head");
        var interaction = Add<InteractableObject>(npc, "INTERACTION");
        var talk = Add<InteractableObject>(npc, "Talk");
        var playerInteraction = Add<InteractableObject>(player, "interaction");
        var otherCapsule = Add<Collider>(other, "CapsuleCollider");
        var otherInteraction = Add<InteractableObject>(other, "interaction");

        foreach (var avatar in new[] { npc, player, other }) Call(avatar, "LateUpdate");

        Assert.Equal(31, capsule.gameObject.layer);
        Assert.Equal(0, head.gameObject.layer);
        Assert.False(interaction.LimitInteractionAngle);
        Assert.True(talk.LimitInteractionAngle);
        Assert.True(playerInteraction.LimitInteractionAngle);
        Assert.Equal(0, otherCapsule.gameObject.layer);
        Assert.False(otherInteraction.LimitInteractionAngle);
    }

    [Theory]
    [InlineData(-1, 0x7FFFFFFF)]
    [InlineData(0x00FF00FF, 0x00FF00FF)]
    public void StartDropsLayer31FromSearchMask(int mask, int expected)
    {
        var manager = new GameObject("Manager").AddComponent<InteractionManager>();
        manager.interaction_SearchMask = new LayerMask { value = mask };
        Call(manager, "Start");
        Assert.Equal(expected, manager.interaction_SearchMask.value);
    }

    [Fact]
    public void LateUpdateReportsSceneTotalThenNewRoots()
    {
        mod.Core.OnSceneWasInitialized(1, "Main");
        var first = Root<NPC>();
        Call(first, "LateUpdate");
        Call(Root<NPC>(), "LateUpdate");
        Assert.Equal("[NPCInteract360_IL2Cpp] 2 NPCs patched.", LoadedMod.Capture(mod.Core.OnLateUpdate));

        Call(first, "LateUpdate");
        Call(Root<NPC>(), "LateUpdate");
        Assert.Equal("[NPCInteract360_IL2Cpp] 1 NPC patched.", LoadedMod.Capture(mod.Core.OnLateUpdate));

        Call(first, "LateUpdate");
        Assert.Equal("", LoadedMod.Capture(mod.Core.OnLateUpdate));
    }
}
