using System;

/// <summary>
/// Marks a field that the inspector shows only while the named field has one of the given values.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
public class ShowWhenAttribute : Attribute
{
    public readonly string ConditionFieldName;
    public readonly object[] ComparedValues;

    public ShowWhenAttribute(string conditionFieldName, params object[] comparedValues)
    {
        ConditionFieldName = conditionFieldName;
        ComparedValues = comparedValues;
    }
}
