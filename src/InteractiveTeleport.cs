/*
 * Teleports the player to Destination on interaction and refuses a new interaction while a
 * teleport is running.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu ("Interactive/Teleport")]
public class InteractiveTeleport : MonoBehaviour, IInteractive 
{
    public Transform Destination;

    private bool _inProcess;

    void Awake()
    {
    }

    public bool ReadyToInteract
    {
        get { return !_inProcess; }
    }

    public void OnInteracted()
    {
        if (_inProcess)
        {
            return;
        }

        StartCoroutine (TranslationSequence());
    }

    IEnumerator TranslationSequence()
    {
        // _inProcess covers the whole teleport coroutine, so ReadyToInteract is false until it
        // finishes.
        _inProcess = true;
        yield return StartCoroutine (GameManager.Player.TeleportPlayerTo (Destination.position));
        _inProcess = false;
    }
    
    void OnDrawGizmosSelected()
    {
        if (Destination == null)
        {
            return;
        }

        Gizmos.color = Color.yellow;
        // Shows the teleport's target as a yellow line while the object is selected.
        Gizmos.DrawLine (transform.position, Destination.position);
    }
}
