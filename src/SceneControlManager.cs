/*
 * Moves the player between scenes and restores state when each scene starts. LoadScene turns a
 * SceneToLoad value into a build index and logs the inventory. It then either returns to the main
 * menu, for index 0 or below, or runs LoadSceneCoroutine: fade out, optional save, preload event,
 * async load, then OnSceneStart. Start runs the same OnSceneStart for a scene opened directly, so
 * both paths restore save data and fade in the same way. Scene number and train type are derived
 * from the active scene's name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneControlManager : MonoBehaviour
{
    public event Action OnScenePreload;
    public event Action OnExitToMainMenu;

    /// <summary>
    /// Maps the scene number onto fixed ranges: 0–7 Empty, 8–17 Type1, 18–19 Empty, 20–31 Type3,
    /// 32–43 Type4, and anything above 43 Empty.
    /// </summary>
    public TrainController.TrainType CurrentTrainType
    {
        get
        {
            if (CurrentSceneNumber <= 7) return TrainController.TrainType.Empty;
            if (CurrentSceneNumber <= 17) return TrainController.TrainType.Type1;
            if (CurrentSceneNumber <= 19) return TrainController.TrainType.Empty;
            if (CurrentSceneNumber <= 31) return TrainController.TrainType.Type3;
            if (CurrentSceneNumber <= 43) return TrainController.TrainType.Type4;
            return TrainController.TrainType.Empty;
        }
    }

    public static string CurrentSceneName
    {
        get
        {
            return SceneManager.GetActiveScene().name;
        }
    }

    public static int CurrentSceneIndex
    {
        get
        {
            return SceneManager.GetActiveScene().buildIndex;
        }
    }

    public static string CurrentSceneId
    {
        get
        {
            // Takes the text before the first space, or the whole name if it has no space.
            return CurrentSceneName.Split(' ')[0];
        }
    }

    public static int CurrentSceneNumber
    {
        get
        {
            // Strips every non-digit from the id, so an id such as "A07b" gives "07" and then 7.
            // int.Parse throws if the id holds no digits.
            return int.Parse(new Regex("[^0-9]").Replace(CurrentSceneId, string.Empty));
        }
    }

    public static SceneType CurrentSceneType
    {
        get
        {
            return GameManager.CurrentScene.Type;
        }
    }

    private void Start()
    {
        // A scene opened directly never asks for a checkpoint.
        StartCoroutine(OnSceneStart(false));
    }

    public void MainMenu()
    {
        StartCoroutine(OnMainMenu());
    }

    IEnumerator OnMainMenu()
    {
        yield return StartCoroutine(GameManager.Interface.Fader.ScreenFade(1.0f, 0, false, true));

        // Raised after the fade-out finishes, so listeners run while the screen is faded and
        // before build index 0 loads.
        if (OnExitToMainMenu != null) OnExitToMainMenu();

        SceneManager.LoadScene(0);
    }

    public void LoadScene(SceneToLoad scene, bool loadCPIfAny = false, bool saveGame = true)
    {
        // A checkpoint may only be requested when reloading the current scene or starting from the
        // first one.
        if (loadCPIfAny && scene != SceneToLoad.Same && scene != SceneToLoad.First)
        {
            Debug.LogError("Attempt to load CP, but loaded scene is not the same");
            return;
        }

        // The enum value is used as an offset from the active build index, so Same must equal 0
        // and a negative value moves back; First always jumps to build index 1.
        int sceneIndex = scene == SceneToLoad.First ? 1 : CurrentSceneIndex + (int)scene;

        // Starting items are loaded before LogLevelChange, so the log already shows the new-game
        // inventory.
        if (scene == SceneToLoad.First) GameManager.Items.LoadStartGameItems();

        LogLevelChange(CurrentSceneIndex, sceneIndex);

        // For example, an offset of -1 from build index 1 gives 0, which routes through MainMenu
        // rather than loading index 0 directly.
        if (sceneIndex <= 0)
        {
            MainMenu();
            return;
        }

        StartCoroutine(LoadSceneCoroutine(sceneIndex, loadCPIfAny, saveGame));
    }

    void LogLevelChange(int currentSceneIndex, int nextSceneIndex)
    {
        TeldaliaBox.MyLogger.LogIt($"LoadScene caled: Load from {currentSceneIndex} to {nextSceneIndex}");

        // A reload of the same index logs only the line above, with no inventory summary.
        if (currentSceneIndex == nextSceneIndex) return;

        StringBuilder passangers_builder = new StringBuilder();
        var passangers = GameManager.Items.GetPassangers(false);
        for (int i = 0; i < passangers.Length; i++)
        {
            passangers_builder.Append(passangers[i].Name);
            if (i != passangers.Length - 1) passangers_builder.Append(", ");
        }
        TeldaliaBox.MyLogger.LogIt(string.Format("Money: {0}, \nMedkits: {1}, \nFood: {2}, \nAmmo: {3},{4} \nPassangers: {5}",
        GameManager.Items.Have(ItemType.Money),
        GameManager.Items.Have(ItemType.MedKit),
        GameManager.Items.Have(ItemType.Food),
        GameManager.Items.Have(ItemType.PistolAmmo),
        GameManager.Items.Have(ItemType.ShotgunAmmo),
        passangers_builder
        ));
    }

    IEnumerator LoadSceneCoroutine(int sceneIndex, bool loadCPIfAny, bool saveGame)
    {
        yield return StartCoroutine(GameManager.Interface.Fader.ScreenFade(1.0f, 0, false, true));

        if (!loadCPIfAny && saveGame) GameManager.Savegame.SaveGame(false, true);

        yield return null;

        if (OnScenePreload != null) OnScenePreload();

        // The intro hooks wrap the load only on a fresh start at index 1, not on a checkpoint
        // reload.
        bool loadFirstScene = sceneIndex == 1 && !loadCPIfAny;

        if (loadFirstScene && GameIntro.Instance != null)
        {
            yield return StartCoroutine(GameIntro.Instance.FirstSceneLoadStart());
        }

        yield return SceneManager.LoadSceneAsync(sceneIndex);

        if (loadFirstScene && GameIntro.Instance != null)
        {
            yield return StartCoroutine(GameIntro.Instance.FirstSceneLoadEnd());
        }

        yield return StartCoroutine(OnSceneStart(loadCPIfAny));
    }

    IEnumerator OnSceneStart(bool loadCPIfAny)
    {
        // load game
        var cpLoaded = GameManager.Savegame.LoadGame(loadCPIfAny);

        // LoadGame reports whether checkpoint data was restored. That result later chooses between
        // running the start sequence and showing the level info panel.
        GameManager.Items.ForceUpdateEvents();

        yield return null;

        bool enableStartSequence = cpLoaded == false;

        // Logic sequence 0 runs only when no checkpoint was restored, because a restored
        // checkpoint already carries the scene's progress state.
        if (enableStartSequence) GameManager.CurrentScene.EnableLogicSequence(0, false);

        yield return null;

        // Reverses the earlier fade, bringing the new scene into view after restoration is done.
        yield return StartCoroutine(GameManager.Interface.Fader.ScreenFade(0, 1.0f, false, false));

        if (cpLoaded)
        {
            GameManager.Interface.LevelInfoPanel.Show();
        }
    }
}
