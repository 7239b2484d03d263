using UnityEngine;
using System.Collections.Generic;
using System;

static class Extensions
{
    /// <summary>
    /// Creates a deep copy of the list and all its elements. If the element type doesn't correspond to ISellariaClonable, it simply gets copied.
    /// </summary>
    public static List<T> Clone<T>(this List<T> list)
    {
        List<T> newList = new List<T>(list.Count);

        foreach(T obj in list)
        {
            // Elements that are not ISellariaClonable are added by reference, so the copy shares
            // them.
            if(obj is ISellariaClonable)
                newList.Add((T)(obj as ISellariaClonable).Clone());
            else
                newList.Add(obj);
        }

        return newList;
    }

    /// <summary>
    /// Same as <see cref="Clone{T}"/>, but the contents of <param name="destination"/> are cleared and receive the copies instead and the reference to this list isn't modified.
    /// </summary>
    public static void Clone<T>(this List<T> list, List<T> destination)
    {
        destination.Clear();

        foreach (T obj in list)
        {
            if (obj is ISellariaClonable)
                destination.Add((T)(obj as ISellariaClonable).Clone());
            else
                destination.Add(obj);
        }
    }

    /// <summary>
    /// Randomizes the positions within this list.
    /// </summary>
    public static void Shuffle<T>(this List<T> list)
    {
        // Fisher–Yates shuffle. Index i swaps with a random index in [0, i], inclusive because
        // Random.Range on ints excludes the maximum.
        for(int i = list.Count - 1; i > 0; i--)
        {
            int randomIndex = UnityEngine.Random.Range(0, i + 1);

            T temp = list[randomIndex];
            list[randomIndex] = list[i];
            list[i] = temp;
        }
    }

    /// <summary>
    /// Returns default(T) on unknown, null or empty names instead of throwing.
    /// </summary>
    public static T ToEnum<T>(this string name)
    {
        try
        { return (T)Enum.Parse(typeof(T), name); }
        catch(Exception e)
        {
            #pragma warning disable 168
            e.ToString(); // get rid of warning
            return default(T); 
            #pragma warning restore 168
        }
    }

    
}
