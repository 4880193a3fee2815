// Stand-in for the helper kit's MyLogger (a general-purpose helper library, not in the
// repository): the game's log line.
using UnityEngine;

public static class MyLogger
{
    /// <summary>Writes one line to the game's log (standard output here).</summary>
    public static void LogIt(string message)
    {
        Debug.Log(message);
    }
}
