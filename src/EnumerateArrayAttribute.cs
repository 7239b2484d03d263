using System;
using UnityEngine;

/// <summary>
/// This class is used to mark an array list declaration and have the editor execute <see cref="EnumerateArrayDrawer"/> when displaying the inspector.
/// </summary>
public class EnumerateArrayAttribute : PropertyAttribute
{
    public readonly Type enumType;
	
    /// <summary>
    /// A non-enum type is only logged. It is still stored, so the drawer must handle it.
    /// </summary>
    public EnumerateArrayAttribute(Type enumType)
    {
        if (!enumType.IsEnum)
            Debug.LogError("Invalid Enum Type: " + enumType.ToString());

        this.enumType = enumType;
    }
}
