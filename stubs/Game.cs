// Stand-in for the game's classes that the mod reads and patches; the engine calls LateUpdate and Start.
using UnityEngine;

namespace Il2CppScheduleOne.AvatarFramework
{
    public class Avatar : MonoBehaviour { private void LateUpdate() { } }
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
    public class InteractableObject : MonoBehaviour { public bool LimitInteractionAngle = true; }

    public class InteractionManager : MonoBehaviour
    {
        public LayerMask interaction_SearchMask;
        private void Start() { }
    }
}
