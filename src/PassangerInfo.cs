/*
 * ScriptableObject asset for one passenger, holding the photo, start flags, injury flag, reward
 * and identity set in the Inspector; name and profession are localization terms built from the
 * asset's own name.
 */
using I2.Loc;
using UnityEngine;

[CreateAssetMenu]
public class PassangerInfo : ScriptableObject 
{
    [SerializeField] private Sprite _photo;

    public Sprite Photo => _photo;
    
    /// <summary>
    /// The key comes from the asset name, e.g. an asset named Doctor yields "Passanger/DoctorName",
    /// so renaming the asset changes the key.
    /// </summary>
    public string Name => ScriptLocalization.Get($"Passanger/{name}Name");

    public string Profession => ScriptLocalization.Get($"Passanger/{name}Profession");

    public PassangerIdentity Identity => _identity;

    /// <summary>
    /// Both start flags are read only on a passenger's first run, in
    /// PassangerRequirementsSystem.RestorePassengerSaveState.
    /// </summary>
    [SerializeField] private bool _hungerOnStart;
    [SerializeField] private bool _injuredOnStart;

    public bool HungerOnStart => _hungerOnStart;
    public bool InjuredOnStart => _injuredOnStart;

    /// <summary>
    /// Unlike _injuredOnStart, this flag drains health on every tick and drives the injured icon.
    /// </summary>
    [SerializeField, Space] private bool _injured;

    public bool Injured => _injured;

    [SerializeField, Space] private PassangerReward _reward;

    public PassangerReward Reward => _reward;

    [SerializeField, Space] private PassangerIdentity _identity = PassangerIdentity.None;
}
