// Stand-in for Unity's UnityEngine.Keyframe, written for this project.
namespace UnityEngine
{
    // Public fields (Unity has properties of the same names) so that scene JSON can fill them:
    // {"time":0,"value":1}.
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            this.inTangent = 0f;
            this.outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }
}
