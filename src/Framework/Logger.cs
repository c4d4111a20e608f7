/*
 * Logger passes messages to Unity's Debug log, errors and exceptions at error level; SysUtil makes
 * GUID strings and gets or adds a component.
 */
using System;
using UnityEngine;

internal static class Logger
{
    public static void LogMsg(string msg)
    {
        Debug.Log(msg);
    }

    public static void LogError(string msg)
    {
        Debug.LogError(msg);
    }

    public static void LogException(Exception e)
    {
        Debug.LogError(e.ToString());
    }

    public static void LogException(Exception e, string msg)
    {
        Debug.LogError(msg + ": " + e);
    }
}

internal static class SysUtil
{
    public static string CreateGUID()
    {
        // Format N gives 32 hex digits without hyphens.
        return Guid.NewGuid().ToString("N");
    }

    /// <summary>
    /// The object's component of that type, added when it has none.
    /// </summary>
    public static T GetComponent<T>(GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        // Unity's bool test also treats a destroyed component as missing.
        return comp ? comp : go.AddComponent<T>();
    }
}
