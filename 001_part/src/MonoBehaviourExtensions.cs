using System;
using System.Collections;
using UnityEngine;

public static class MonoBehaviourExtensions
{
    /// <summary>
    /// Runs the action after the delay in seconds, on a coroutine of the MonoBehaviour.
    /// </summary>
    public static void Invoke(this MonoBehaviour monoBehaviour, Action action, float delay)
    {
        monoBehaviour.StartCoroutine(InvokeAfterDelay(action, delay));
    }

    private static IEnumerator InvokeAfterDelay(Action action, float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }
        action();
    }
}
