using UnityEngine;

public class LadderObject : MonoBehaviour
{
    /// <summary>
    /// Gets the starting point.
    /// </summary>
    /// <returns>The start point.</returns>
    public Vector3 GetStartPoint()
    {
        // Bottom sits half the y scale below the pivot, e.g. y scale 4 puts it 2 units down.
        Vector3 startPoint = transform.position - transform.up * transform.localScale.y / 2;

        return startPoint;
    }

    /// <summary>
    /// Gets the end point.
    /// </summary>
    /// <returns>The end point.</returns>
    public Vector3 GetEndPoint()
    {
        // Top reaches 1.5 times the half height, e.g. y scale 4 puts it 3 units up.
        Vector3 endPoint = transform.position + transform.up * transform.localScale.y / 2 * 1.5f;

        return endPoint;
    }
}
