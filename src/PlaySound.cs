using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Level Logic")]
public class PlaySound : Action
{
    public AudioClip SoundToPlay;
    public SharedObject AudioClipObject;
    public override void OnStart()
    {
        // The inspector clip wins; the shared object is used only when no clip is set and it holds
        // an AudioClip, read anew on each run.
        var clip = SoundToPlay;
        if (clip == null && AudioClipObject.Value != null)
            clip = AudioClipObject.Value as AudioClip;

        GameManager.Audio.Play(Sound.Wrap(clip), 1, 1);
    }

    public override TaskStatus OnUpdate()
    {
        return TaskStatus.Success;
    }
}
