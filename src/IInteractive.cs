/*
 * Contract for interactive objects, exposing a ready flag and a callback for when an interaction
 * happens.
 */
using UnityEngine;

public interface IInteractive
{
    bool ReadyToInteract
    {
        get;
    }

    void OnInteracted();
}
