// Stand-in for the third-party ProceduralMotions.ProceduralAnimatorTarget (an object a ProceduralAnimator moves), written for this project.
using UnityEngine;

namespace ProceduralMotions
{
    // When overrideWeight is set, the animator's motion is applied with overrideWeightValue as its weight
    // (0 = held still). Nothing moves in the stand-in; the values are kept.
    public class ProceduralAnimatorTarget : MonoBehaviour
    {
        public bool overrideWeight;
        public float overrideWeightValue = 1f;
    }
}
