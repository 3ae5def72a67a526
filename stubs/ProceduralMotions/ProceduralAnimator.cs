// Stand-in for the third-party ProceduralMotions.ProceduralAnimator (procedural sway of a model and camera), written for this project.
using System;
using UnityEngine;

namespace ProceduralMotions
{
    // Keeps a value per named input; the motion it would drive is art, so nothing moves here.
    // The input names come from the scene: "fields":{"inputs":["Roll","PitchDelta",...]}.
    public class ProceduralAnimator : MonoBehaviour
    {
        public string[] inputs = new string[0];

        float[] values = new float[0];

        public bool HasInput(string name)
        {
            return IndexOf(GetInputHash(name)) >= 0;
        }

        // A fixed hash of the name, the same for every run.
        public int GetInputHash(string name)
        {
            uint hash = 2166136261u;
            if (name != null)
            {
                foreach (char c in name)
                {
                    hash ^= c;
                    hash *= 16777619u;
                }
            }
            return (int)hash;
        }

        // Ignored when no input has that hash.
        public void SetInput(int hash, float value)
        {
            int index = IndexOf(hash);
            if (index >= 0)
                values[index] = value;
        }

        int IndexOf(int hash)
        {
            if (inputs == null)
                return -1;
            if (values.Length != inputs.Length)
                Array.Resize(ref values, inputs.Length);
            for (int i = 0; i < inputs.Length; i++)
            {
                if (inputs[i] != null && GetInputHash(inputs[i]) == hash)
                    return i;
            }
            return -1;
        }
    }
}
