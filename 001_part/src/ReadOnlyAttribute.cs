using System;

/// <summary>
/// Marks a field that the inspector shows but does not let the user edit.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class ReadOnlyAttribute : Attribute
{
}
