// Stand-in for Unity's UnityEngine.HideInInspector (editor only).
using System;

namespace UnityEngine
{
    public sealed class HideInInspector : Attribute
    {
    }
}
