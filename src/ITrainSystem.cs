/*
 * Contract for a train system with a settable active flag and a power threshold looked up by
 * integer index.
 */
using UnityEngine;

public interface ITrainSystem
{
    bool IsActive
    {
        get;
        set;
    }
    int PowerTreshold(int index);
}
