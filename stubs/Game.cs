// Stand-in for the game's classes that the mod reads and patches; the game itself is not on this machine.
// The engine calls Avatar.LateUpdate and InteractionManager.Start; the mod's postfixes run after them.
using UnityEngine;

namespace Il2CppScheduleOne.AvatarFramework
{
    public class Avatar : MonoBehaviour
    {
        private void LateUpdate() { }
    }
}

namespace Il2CppScheduleOne.NPCs
{
    public class NPC : MonoBehaviour { }
}

namespace Il2CppScheduleOne.PlayerScripts
{
    public class Player : MonoBehaviour { }
}

namespace Il2CppScheduleOne.Interaction
{
    public class InteractableObject : MonoBehaviour
    {
        public bool LimitInteractionAngle = true;
    }

    public class InteractionManager : MonoBehaviour
    {
        public LayerMask interaction_SearchMask;

        private void Start() { }
    }
}
