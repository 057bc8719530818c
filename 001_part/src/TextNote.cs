/*
 * Stores a free-text note, edited in a 5-to-50-line inspector box.
 */
using UnityEngine;

public class TextNote : MonoBehaviour
{
    [TextArea(5, 50)]
    public string Note = "Write your note here :)";
}
