/*
 * Holds serialized references to the tutorial box for each stage, from startup through walls,
 * gaps, dividers, corners and boost to the end.
 */
using UnityEngine;

namespace Holoville.GameLib.GameplaySystems.TutorialSystems
{
    public class TutorialContent : MonoBehaviour
    {
        public TutorialBox startupBox;
        public TutorialBox wallBox;
        public TutorialBox gapBox;
        public TutorialBox dividerBox;
        public TutorialBox cornerBox;
        public TutorialBox boostStartBox;
        public TutorialBox boostEndBox;
        public TutorialBox endTutorialBox;
    }
}
