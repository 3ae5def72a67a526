// Stand-in for Unity's UnityEngine.Keyframe, written for this project.
namespace UnityEngine
{
    // Public fields (Unity has properties of the same names) so that scene JSON can fill them:
    // {"time":0,"value":1}.
    public struct Keyframe
    {
        public float time;
        public float value;
    }
}
