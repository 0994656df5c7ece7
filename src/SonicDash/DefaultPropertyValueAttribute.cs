/*
 * Gives a bindable UI property the value it shows before its source is set (an editor preview
 * value). Data binding reads it through Value.
 */
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class DefaultPropertyValueAttribute : Attribute
{
    public DefaultPropertyValueAttribute(object value)
    {
        Value = value;
    }

    public object Value { get; private set; }
}
