/*
 * Marks a tutorial panel and records which input closes it; TutorialSystem reads closeCommandType
 * in Update.
 */
using UnityEngine;
namespace Holoville.GameLib.GameplaySystems.TutorialSystems
{
    public class TutorialBox : MonoBehaviour
    {
        public CloseCommandType closeCommandType;

        public enum CloseCommandType
        {
            Enter,
            Jump,
            Evade,
            TurnLeft,
            TurnRight,
            Boost
        }
    }
}
