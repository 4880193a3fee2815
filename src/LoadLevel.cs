using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

[TaskCategory("Level Logic")]

public class LoadLevel : Action
{
    public SceneToLoad SceneToLoad = SceneToLoad.Next;

    public override void OnStart()
    {
        // Lets not reset pass booleans or anything during possible CPReloading
        GameManager.SceneManager.LoadScene(SceneToLoad, loadCPIfAny: false, saveGame: true);
    }
}
