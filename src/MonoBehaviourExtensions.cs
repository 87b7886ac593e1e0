/*
 * Extension helpers: delayed actions run as coroutines on the given MonoBehaviour, a no-repeat
 * random integer that remembers used values in a static list, and word spacing at capital letters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class MonoBehaviourExtensions
{
    private static List<int> _usedInts = new List<int>();

    /// <summary>
    /// The coroutine belongs to obj, so disabling or destroying its GameObject cancels the pending
    /// action.
    /// </summary>
    public static void DelayedStart(this MonoBehaviour obj, Action action, float delay)
    {
        obj.StartCoroutine(DelayedStartCoroutine(action, delay));
    }

    public static void DelayedStartPause(this MonoBehaviour obj, Action action, float delay)
    {
        obj.StartCoroutine(DelayedStartPauseCoroutine(action, delay));
    }

    public static void DelayedStart(this MonoBehaviour obj, Action action, YieldInstruction delay)
    {
        obj.StartCoroutine(DelayedStartCoroutine(action, delay));
    }

    private static IEnumerator DelayedStartCoroutine(Action action, float delay)
    {
        yield return new WaitForSeconds(delay*Time.timeScale);
        action();
    }

    private static IEnumerator DelayedStartPauseCoroutine(Action action, float delay)
    {
        var pauseEndTime = Time.realtimeSinceStartup + delay;
        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return 0;
        }
        action();
    }

    private static IEnumerator DelayedStartCoroutine(Action action, YieldInstruction delay)
    {
        yield return delay;
        action();
    }

    /// <summary>
    /// current joins the shared list, and the draw repeats until a value outside the list appears.
    /// For example, with {2} used, min 0 and max 3, the result is 0 or 1. Once every value in [min,
    /// max) is used, the loop never ends, so pass clean as true to reset.
    /// </summary>
    public static int GetNextRandom(this int current, int min, int max, bool clean = false)
    {
        if (clean)
        {
            _usedInts = new List<int>();
        }
        _usedInts.Add(current);

        var next = current;
        while (_usedInts.Any(i=>i == next))
        {
            next = UnityEngine.Random.Range(min, max);
        }
        return next;
    }

    public static string SplitByUppercase(this string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return string.Empty;
        }
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        foreach (char c in str)
        {
            // Each capital except a leading one gets a space before it, so "USTowers" becomes "U S
            // Towers".
            if (Char.IsUpper(c) && builder.Length > 0)
            {
                builder.Append(" " + c);
            }
            else
            {
                builder.Append(c);
            }
        }
        return builder.ToString();
    }
}
