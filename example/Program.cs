// The start: does the mod loader's and the game's part for a scene read from standard input.
using System.Reflection;
using HarmonyLib;
using Il2CppScheduleOne.AvatarFramework;
using Il2CppScheduleOne.Interaction;
using Il2CppScheduleOne.NPCs;
using Il2CppScheduleOne.PlayerScripts;
using MelonLoader;
using UnityEngine;

var info = Assembly.Load("NPCInteract360_IL2Cpp").GetCustomAttribute<MelonInfoAttribute>();
var mod = (MelonMod)Activator.CreateInstance(info.SystemType);
mod.OnInitializeMelon();
mod.OnSceneWasInitialized(1, "Main");
var manager = new GameObject("InteractionManager").AddComponent<InteractionManager>();
manager.interaction_SearchMask.value = int.Parse(args.FirstOrDefault("-1"));
Call(manager, "Start");

// One root a line: its name, then NPC, Player, Collider:<name> or Interactable:<name>.
// A blank line or the end of the input ends a frame.
var avatars = new List<Avatar>();
for (string line = ""; line != null;)
{
    line = Console.ReadLine();
    if (string.IsNullOrWhiteSpace(line))
    {
        avatars.ForEach(avatar => Call(avatar, "LateUpdate"));
        mod.OnLateUpdate();
        continue;
    }
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    var root = new GameObject(words[0]);
    avatars.Add(Add<Avatar>(root, "Avatar"));
    foreach (var part in words[1..].Select(word => word.Split(':')))
    {
        Component added = part[0] switch
        {
            "NPC" => root.AddComponent<NPC>(),
            "Player" => root.AddComponent<Player>(),
            "Collider" => Add<Collider>(root, part[1]),
            "Interactable" => Add<InteractableObject>(root, part[1]),
            _ => throw new FormatException(part[0]),
        };
    }
}

foreach (var root in avatars.Select(avatar => avatar.transform.root))
{
    Console.WriteLine(root.name);
    foreach (var collider in root.GetComponentsInChildren<Collider>(true))
        Console.WriteLine($"  {collider.name}: layer {collider.gameObject.layer}");
    foreach (var interactable in root.GetComponentsInChildren<InteractableObject>(true))
        Console.WriteLine($"  {interactable.name}: LimitInteractionAngle {interactable.LimitInteractionAngle}");
}
Console.WriteLine($"search mask: 0x{manager.interaction_SearchMask.value:X8}");

// The engine calls the private Start and LateUpdate by name.
static void Call(object target, string method) => AccessTools.Method(target.GetType(), method).Invoke(target, null);

static T Add<T>(GameObject parent, string name) where T : Component, new() =>
    new GameObject(name) { transform = { parent = parent.transform } }.AddComponent<T>();
