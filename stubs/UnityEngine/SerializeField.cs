// Stand-in for Unity's UnityEngine.SerializeField (a non-public field that is serialized).
using System;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute
    {
    }
}
