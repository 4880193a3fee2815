// Stand-in for the helper kit's inspector attributes (a general-purpose helper library, not in the
// repository): MustBeAssigned, Separator, DisplayInspector, ConditionalField, ReadOnly. They only
// change how the editor's inspector draws a field, so here they are markers keeping their
// arguments.
using System;
using UnityEngine;

/// <summary>The editor reports the field when it is left unassigned.</summary>
[AttributeUsage(AttributeTargets.Field)]
public class MustBeAssignedAttribute : PropertyAttribute
{
}

/// <summary>A separator line above the field, with an optional title.</summary>
[AttributeUsage(AttributeTargets.Field)]
public class SeparatorAttribute : PropertyAttribute
{
    public readonly string Title;
    public readonly bool WithOffset;

    public SeparatorAttribute()
    {
    }

    public SeparatorAttribute(string title, bool withOffset = true)
    {
        Title = title;
        WithOffset = withOffset;
    }
}

/// <summary>The referenced object's own fields are drawn inline, with or without its script
/// field.</summary>
[AttributeUsage(AttributeTargets.Field)]
public class DisplayInspectorAttribute : PropertyAttribute
{
    public readonly bool DisplayScript;

    public DisplayInspectorAttribute(bool displayScript)
    {
        DisplayScript = displayScript;
    }
}

/// <summary>The field is drawn only while the named bool field is true.</summary>
[AttributeUsage(AttributeTargets.Field)]
public class ConditionalFieldAttribute : PropertyAttribute
{
    public readonly string FieldToCheck;

    public ConditionalFieldAttribute(string fieldToCheck)
    {
        FieldToCheck = fieldToCheck;
    }
}

/// <summary>The field is shown but cannot be edited.</summary>
[AttributeUsage(AttributeTargets.Field)]
public class ReadOnlyAttribute : PropertyAttribute
{
}
