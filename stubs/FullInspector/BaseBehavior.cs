// Stand-in for FullInspector.BaseBehavior (Full Inspector asset): a MonoBehaviour whose inspector is drawn by Full Inspector; here plain.
using UnityEngine;

namespace FullInspector
{
    public class BaseBehavior : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnValidate()
        {
        }
    }
}
