/*
 * An empty behaviour; the root loader holds four fields of this type.
 */
using UnityEngine;
using FullInspector;

public class Loading_Sequence : BaseBehavior
{
}
