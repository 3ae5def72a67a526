// Stand-in for Unity's UnityEngine.AnimationCurve, written for this project.
using System;

namespace UnityEngine
{
    // Evaluates linearly between keys (Unity's Hermite tangents are not applied) and holds the first and last
    // values outside the keys. `keys` is a public field so that scene JSON can fill it: {"keys":[{...},...]}.
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve()
        {
            keys = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys != null ? (Keyframe[])keys.Clone() : new Keyframe[0];
            SortKeys();
        }

        void SortKeys()
        {
            Array.Sort(keys, (a, b) => a.time.CompareTo(b.time));
        }

        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0)
                return 0f;
            // Keys filled from data may come unsorted.
            int last = keys.Length - 1;
            for (int i = 0; i < last; i++)
            {
                if (keys[i].time > keys[i + 1].time)
                {
                    SortKeys();
                    break;
                }
            }
            if (time <= keys[0].time)
                return keys[0].value;
            if (time >= keys[last].time)
                return keys[last].value;
            for (int i = 0; i < last; i++)
            {
                Keyframe a = keys[i];
                Keyframe b = keys[i + 1];
                if (time <= b.time)
                {
                    float span = b.time - a.time;
                    if (span <= 0f)
                        return b.value;
                    return a.value + (b.value - a.value) * ((time - a.time) / span);
                }
            }
            return keys[last].value;
        }
    }
}
