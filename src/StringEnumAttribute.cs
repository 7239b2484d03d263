using System;
using UnityEngine;

/// <summary>
/// Create a dopdownlist out of an enum.
/// </summary>
public class StringEnumAttribute : PropertyAttribute
{
    public Type EnumType;

    public StringEnumAttribute(Type enumType)
    {
        EnumType = enumType;
    }
}
