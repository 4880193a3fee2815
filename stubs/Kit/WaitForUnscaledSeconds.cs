// Stand-in for the helper kit's WaitForUnscaledSeconds (a general-purpose helper library, not in
// the repository): a coroutine wait that runs in unscaled time, so it ends while timeScale is 0.
using UnityEngine;

public class WaitForUnscaledSeconds : CustomYieldInstruction
{
    private readonly float _until;

    public WaitForUnscaledSeconds(float seconds)
    {
        _until = Time.unscaledTime + seconds;
    }

    public override bool keepWaiting
    {
        get { return Time.unscaledTime < _until; }
    }
}
