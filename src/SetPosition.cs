/*
 * Behavior tree action that moves an object, or the player, to another object's position plus an
 * offset, changing only the chosen axes and always keeping z.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Level Logic")]

public class SetPosition : Action
{
    public SharedGameObject Translated;
    public bool TranslatePlayer;
    public SharedGameObject TranslateToPosition;
    public float OffsetX;
    public float OffsetY;
    
    public bool SetX = true;
    public bool SetY = true;
    

    public override TaskStatus OnUpdate()
    {

        // TranslatePlayer takes precedence; otherwise an empty Translated gives null and the task
        // fails below.
        Transform translated = TranslatePlayer ? GameManager.Player.transform : Translated.Value == null ? null : Translated.Value.transform;
        Transform translateTo;

        if(TranslateToPosition.Value!=null)
            translateTo = TranslateToPosition.Value.transform;
        else
        {
            // With no target, the offset is applied to the object's own position, for example x=3
            // and OffsetX=2 moves it to 5.
            translateTo = translated;
        }

        if (translated == null)
        {
            Debug.LogError(FriendlyName + " caused: Translated is null on SetPosition Action");
            return TaskStatus.Failure;
        }
        var posOffset = translateTo.position.OffsetXY(OffsetX, OffsetY);
        // A cleared SetX or SetY keeps that coordinate unchanged.
        translated.position = new Vector3(SetX ? posOffset.x : translated.position.x, SetY ? posOffset.y : translated.position.y, translated.position.z);

        return TaskStatus.Success;
    }
}
