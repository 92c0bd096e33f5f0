/*
 * Throws with msg when the condition is false; calls are removed unless DEBUG is defined.
 */
using UnityEngine;
using System.Diagnostics;
using System;

public static class DebugUtils
{
    [Conditional("DEBUG")]
    public static void Assert(bool condition, string msg) {
        if (!condition) {
            throw new Exception(msg);
        }
    }
}
