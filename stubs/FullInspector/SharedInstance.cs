// Stand-in for FullInspector.SharedInstance<T> (Full Inspector asset): an asset holding one shared value of T.
using UnityEngine;

namespace FullInspector
{
    public class SharedInstance<T> : ScriptableObject
    {
        public T Instance;
    }
}
