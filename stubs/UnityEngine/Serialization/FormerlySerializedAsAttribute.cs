// Stand-in for Unity's UnityEngine.Serialization.FormerlySerializedAsAttribute (the scripts import the namespace).
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true, Inherited = false)]
    public class FormerlySerializedAsAttribute : Attribute
    {
    }
}
