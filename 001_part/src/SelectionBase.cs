using UnityEngine;

/// <summary>
/// Marks the root of an object made of several parts, so that TrailerPointer follows the whole object instead of the part it overlaps.
/// </summary>
public class SelectionBase : MonoBehaviour
{
}
