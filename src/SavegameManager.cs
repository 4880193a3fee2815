using System;
using System.Collections.Generic;
using UnityEngine;

public class SavegameManager : MonoBehaviour
{
    //Game loading and saving
    public Dictionary<string, int> PersistentInts = new Dictionary<string, int>();
    
    #region Saving Loading

    public event Action<ES2Writer, bool> OnSave;

    /// <summary>
    /// Looks for the checkpoint file of the current scene only, since its name is built from the
    /// scene id.
    /// </summary>
    public bool CPExists => ES2.Exists(SceneCPDataFile);

    public void SaveGame(bool saveAsCP = false, bool nextScene=false)
    {
        // Checkpoints are skipped while the player is dead, so a reload never restores a dead
        // state; global saves still go through.
        if (saveAsCP && GameManager.Player.IsDead)
            return;


        // Dont save home scene
        if (SceneControlManager.CurrentSceneIndex == GameManager.FirstSceneIndex)
            return;

        // Checkpoint saves go to a per-scene file and global saves to data.fss, so each can be
        // deleted without touching the other.
        string saveFileName = saveAsCP ? SceneCPDataFile : GlobalDataFile;

        // We delete the file to prevent overwriting it if any read->write error is thrown
        ES2.Delete(saveFileName);

        // Subscribers write their own data first, so they must read it back in the same order in
        // OnLoad.
        using (var writer = ES2Writer.Create(saveFileName))
        {
            if (OnSave != null)
                OnSave(writer, saveAsCP);

            // Save PersistentInts
            writer.Write(PersistentInts, "PersistentInts");

            // Save Current scene index
            var sceneIndex = SceneControlManager.CurrentSceneIndex + (nextScene ? 1 : 0);
            // With nextScene set the stored index is one higher, so the next load resumes in the
            // following scene.
            writer.Write(sceneIndex, "SceneIndex");

            // Saving async hardly drops fps, However it makes the scene continue to load on background, without waiting
            // to finishing saving, so save game data must be clerar before load scene is called for correct restoring
            writer.Save();
        }
    }

    public event Action<ES2Reader, bool> OnLoad;

    /// <summary>
    /// Trying to load CP, will return false if CP not exists
    /// </summary>

    public bool LoadGame(bool tryLoadCP)
    {
        // If we are not trying to load CP, then we should delte CP file to not overwrite it in SaveGame func
        if (!tryLoadCP) ES2.Delete(SceneCPDataFile);

        // Cant load game on home scene, no data available
        if (SceneControlManager.CurrentSceneIndex == GameManager.FirstSceneIndex)
            return false;

        // Cant load game on menu scene, no data available
        if (SceneControlManager.CurrentSceneIndex == 1)
            return false;

        // A missing checkpoint falls back to the global file even when a checkpoint was asked for.
        bool loadSceneCp = CPExists && tryLoadCP;
        string loadFileName = loadSceneCp ? SceneCPDataFile : GlobalDataFile;

        if (!ES2.Exists(loadFileName))
        {
            Debug.LogError("Failed to load game, "+ loadFileName + " not exists");
            return false;
        }

        // Load data
        using (var reader = ES2Reader.Create(loadFileName))
        {
            // PersistentInts is replaced, not merged, so values set before loading are lost.
            PersistentInts = reader.ReadDictionary<string, int>("PersistentInts");
            if (OnLoad != null)
                OnLoad(reader, loadSceneCp);
        }

        // True only when a checkpoint was restored; a global load also returns false, so callers
        // cannot tell it from failure by the result alone.
        if (loadSceneCp)
            return true;

        return false;
    }

    //deletes game data and creates new save state
    public void LoadDefaultState()
    {
        // Removes every save file, including all per-scene checkpoints, before writing a fresh
        // global save with intro items.
        ES2.DeleteDefaultFolder();
        GameManager.Items.LoadIntroItems();
        SaveGame(saveAsCP: false);
    }

    /// <summary>
    /// Global data file will be loaded after new game, or reloaded after death
    /// </summary>

    public static string GlobalDataFile => "data.fss";

    private string SceneCPDataFile => SceneControlManager.CurrentSceneId + "CPData.fss";

    #endregion
}
