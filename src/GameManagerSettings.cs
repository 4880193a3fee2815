/*
 * Holds debug and start-up switches in a ScriptableObject asset; LoadSavegame is hidden from the
 * inspector and is cleared by GameManager.Start once it has been read.
 */
using UnityEngine;

[System.Serializable]
public class GameManagerSettings : ScriptableObject
{
    public bool GodMode;
    public bool DisableInterface;
    public bool DisableDevGUI;
    public bool ShowAllPassangers;
    public bool EnemiesDisabled;
    public bool HideFores;
    public bool SkipArrivial;
    [Space] public bool Pistol;
    public bool Shotgun;
    [Space] public string[] InitPassangers;

    [HideInInspector]
    public bool LoadSavegame;
}
