// Stand-in for UnityEngine.Serialization.FormerlySerializedAsAttribute (Unity engine): a marker for renamed fields.
using System;

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
    }
}
