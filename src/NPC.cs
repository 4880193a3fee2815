/*
 * Provides an NPC whose scripted steps run as coroutines that other code can wait on.
 * MoveToWaypoint walks it horizontally to a waypoint's x at constant speed. PlayAnimation plays a
 * named state for the length of its clip. Both return the NPC to idle afterwards. A passenger
 * starts invisible, with its outline off and its interaction trigger paused, until ShowPassanger
 * reveals it.
 */
using System.Collections;
using System.Linq;

using DG.Tweening;

using UnityEngine;


[AddComponentMenu("Interactive/NPC")]
public class NPC : MonoBehaviour
{
    public bool IsPassanger;
    public float MoveSpeed = 3f;
    public Vector3[] Waypoints;

    private Animator _animator;
    private SpriteRenderer _renderer;
    private SpriteColorFX.SpriteColorOutline _outline;
    private Interactive _interactive;

    void Start()
    {
        _animator = gameObject.GetOrAddComponent<Animator>();
        _renderer = GetComponent<SpriteRenderer>();
        _outline = GetComponent<SpriteColorFX.SpriteColorOutline>();
        _interactive = GetComponent<Interactive>();

        if (IsPassanger)
        {
            if(_outline != null)
                _outline.enabled = false;
            // Alpha 0 hides the passenger. ShowPassanger's white colour brings alpha back to 1.
            _renderer.SetAlpha(0);
            
            if(_interactive != null)
                _interactive.Trigger.Paused = true;
        }
    }
   

    public IEnumerator MoveToWaypoint(int index)
    {
        // An invalid index logs an error and ends at once, so anything waiting on this coroutine
        // resumes immediately.
        if (index < 0 || index >= Waypoints.Length)
        {
            Debug.LogError(name + " caused: Waypoint with given index not found: " + index, this);
            yield break;
        }

        var moveToX = Waypoints[index].x;

        // The sprite faces left when the target is left of the NPC.
        _renderer.flipX = moveToX < transform.position.x;
        _animator.Play(GameManager.AnimHash.Walk);

        // Any tween already running on this transform is killed, so a new move replaces an earlier
        // one instead of competing with it.
        transform.DOKill();
        // SetSpeedBased makes MoveSpeed a speed in units per second, not a duration. A 6-unit walk
        // at 3 takes 2 seconds.
        yield return transform.DOMoveX(moveToX, MoveSpeed).SetSpeedBased().SetEase(Ease.Linear).WaitForCompletion();
        yield return null;
        _animator.Play(GameManager.AnimHash.Idle);
        yield return null;
    }

    public IEnumerator PlayAnimation(string animationName)
    {
        // Clips are matched by suffix, so "Action1" also finds a clip named "NPC_Action1". The
        // first match supplies the wait length, but Play uses the given name as the state name.
        var clipToPlay = _animator.runtimeAnimatorController.animationClips.FirstOrDefault(c => c.name.EndsWith(animationName));
        if (clipToPlay == null)
        {
            Debug.LogError(name + " caused: Animator Controller not contains animation with name " + animationName, this);
            yield break;
        }

        _animator.Play(animationName);
        yield return new WaitForSeconds(clipToPlay.length);
        _animator.Play(GameManager.AnimHash.Idle);
        yield return null;
    }

    public void ShowPassanger()
    {   
        if(_renderer != null)
            _renderer.color = Color.white;
        if(_outline != null)
            _outline.enabled = true;
        if(_interactive != null)
            _interactive.Trigger.Paused = false;
    }
}
