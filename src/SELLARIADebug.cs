/*
 * Prefixes every message with sTag before passing it to Unity's log, warning or error output. The
 * Assert variants log only when the condition is false, so a failed check is reported without
 * stopping execution.
 */
using System.Diagnostics;

/// <summary>
/// All calls and their argument building are removed unless SELLARIA_DEBUG is defined.
/// </summary>
public class SELLARIADebug
{
    /// <summary>
    /// Joined to each message by plain concatenation with no separator added, so the tag text
    /// supplies its own spacing.
    /// </summary>
    static string sTag = "Doodle Jump SB - ";

    [Conditional("SELLARIA_DEBUG")]
    public static void Log(string msg)
    { UnityEngine.Debug.Log(sTag + msg); }

    [Conditional("SELLARIA_DEBUG")]
    public static void LogWarning(string msg)
    { UnityEngine.Debug.LogWarning(sTag + msg); }

    [Conditional("SELLARIA_DEBUG")]
    public static void LogError(string msg)
    { UnityEngine.Debug.LogError(sTag + msg); }

    [Conditional("SELLARIA_DEBUG")]
    public static void AssertLog(bool condition, string msg)
    { if(condition == false) UnityEngine.Debug.Log(sTag + msg); }

    [Conditional("SELLARIA_DEBUG")]
    public static void AssertWarning(bool condition, string msg)
    { if(condition == false) UnityEngine.Debug.LogWarning(sTag + msg); }

    [Conditional("SELLARIA_DEBUG")]
    public static void AssertError(bool condition, string msg)
    { if(condition == false) UnityEngine.Debug.LogError(sTag + msg); }
}
