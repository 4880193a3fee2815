// Stand-in for the helper kit's WaitForUnscaledSeconds (a general-purpose helper library, not in
// the repository): a coroutine wait that runs in unscaled time, so it ends while timeScale is 0.
using UnityEngine;

public class WaitForUnscaledSeconds : WaitForSecondsRealtime
{
    public WaitForUnscaledSeconds(float seconds) : base(seconds)
    {
    }
}
