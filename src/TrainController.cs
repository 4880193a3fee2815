/*
 * Holds the scene-wide train instance. It applies the train type, then each frame sums the power
 * drawn by active panel consumers plus fixed per-type cargo and console loads, and turns
 * ITrainSystem components on or off against their per-type thresholds. The per-type arrays here
 * and in the panels are indexed by TypeIndex. TypeIndex is set from the scene manager during
 * Awake, so panels can read it from Start onward.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityQuery;

public class TrainController : MonoBehaviour {
  public enum TrainType { Type1, Empty, Type3, Type4 }

  public static TrainController Instance { get; private set; }
  [SerializeField] int[] _defaultDisabledChatContacts;
  [SerializeField] int[] _lastChatContactDialogs;

  #region power consumption
  [SerializeField] int[] _cargoPowerConsumption; 
  [SerializeField] int[] _consolePowerConsumption; 
  [SerializeField] int[] _batteryAmount; 

  public TrainPowerConsumer DepreciationSystem { get; private set; }
  public TrainPowerConsumer VentSystem { get; private set; }

  public int CargoPowerConsumption { get {return _cargoPowerConsumption[TypeIndex]; } }
  public int ConsolePowerConsumption { get {return _consolePowerConsumption[TypeIndex]; } }
  public int BatteryAmount { get { return  _batteryAmount[TypeIndex]; } }
  #endregion


  readonly Dictionary<TextMeshProUGUI, int> _displayedEnergyPanels = new Dictionary<TextMeshProUGUI, int>();

  public Transform ChatterZone { get; private set; }
  /// <summary>
  /// Equals the integer value of the TrainType, e.g. Type3 gives 2, so every per-type array must
  /// have an entry at that index.
  /// </summary>
  public int TypeIndex { get; private set; }
  [SerializeField] TrainType _type;
  [SerializeField] Transform[] _toBake;
  [MustBeAssigned] [SerializeField] Transform _leftBorder;
  [MustBeAssigned] [SerializeField] Transform _rightBorder;

  public TrainBakedState[] BakedStates;

  public void ChangeTrainTo(TrainType type)
  {
    _type = type;
    TypeIndex = (int)_type;
    BakedStates[TypeIndex].Restore(_toBake);
  }

  public bool DialogDisabled(int contactId, int dialogId)
  {
    // True only when dialogId equals the last dialog listed for that contact; contactId indexes
    // the array directly, so it must be in range.
    return _lastChatContactDialogs[contactId] == dialogId;
  }

  TrainPowerConsumer[] _powerConsumers;
  ITrainSystem[] _powerSystems;
  public int ConsumedPower { get; private set; }
  
  bool _firstPass = true;
	
  void Awake ()
  {
    Instance = this;
    DepreciationSystem = GetComponentInChildren<TrainDepreciationPanel>().GetComponent<TrainPowerConsumer>();
    VentSystem = GetComponentInChildren<TrainVentPanel>().GetComponent<TrainPowerConsumer>();
    // The cargo panels are searched with includeInactive, so they are found even when disabled;
    // CalculateConsumedPower then skips the inactive ones.
    var cargoOne = GetComponentInChildren<TrainCargoOnePanel>(true).GetComponent<TrainPowerConsumer>();
    var cargoTwo = GetComponentInChildren<TrainCargoTwoPanel>(true).GetComponent<TrainPowerConsumer>();
    var cargoThree = GetComponentInChildren<TrainCargoThreePanel>(true).GetComponent<TrainPowerConsumer>();

    ChatterZone = GameObject.Find("Chatter Zone").transform;

    _powerConsumers = new[] {DepreciationSystem, VentSystem, cargoOne, cargoTwo, cargoThree};
    _powerSystems = GetComponents<ITrainSystem>();

    ChangeTrainTo(GameManager.SceneManager.CurrentTrainType);
    GameManager.Background.LeftLevelBorder = _leftBorder.position.x - 3;
    GameManager.Background.RightLevelBorder = _rightBorder.position.x + 3;
  }

  void Start()
  {
    for (int i = 0; i < _defaultDisabledChatContacts.Length; i++)
    {
      // Keys are the one-based index padded to two digits, e.g. i = 0 gives ChatContact01; values
      // already saved are left untouched.
      var key = "ChatContact" + (i + 1).ToString("00");
      if (!GameManager.Savegame.PersistentInts.ContainsKey(key))
        GameManager.Savegame.PersistentInts.Add(key, _defaultDisabledChatContacts[i]);
    }
  }

  void Update()
  {
    ConsumedPower = CalculateConsumedPower();
    SwitchActiveSystems();
  }


  int CalculateConsumedPower()
  {
    int sum = 0;
    for (int i = 0; i < _powerConsumers.Length; i++)
      if (_powerConsumers[i].gameObject.activeInHierarchy && _powerConsumers[i].IsWorking)
        sum += _powerConsumers[i].ConsumedPower;
    sum += CargoPowerConsumption;
    sum += ConsolePowerConsumption;

    return sum;
  }

  void SwitchActiveSystems()
  {
    for (int i = 0; i < _powerSystems.Length; i++)
    {
      var system = _powerSystems[i];
      // The comparison is strict, so a threshold of 10 with 10 consumed deactivates the system.
      var shouldActivate = system.PowerTreshold(TypeIndex) > ConsumedPower;
      // True exactly when the wanted state differs from the current one; on the first pass every
      // system is assigned once regardless, so IsActive starts in a known state.
      var shouldToggleState = shouldActivate && !system.IsActive || !shouldActivate && system.IsActive;
      if (shouldToggleState || _firstPass)
        system.IsActive = shouldActivate;
    }

    _firstPass = false;
  }

  public static bool SystemIsBroken(int systemMask, int sceneNumber)
  {
    // Each pair of scene numbers shares one bit, e.g. scenes 6 and 7 both test bit 2 (mask value
    // 4).
    var bit = sceneNumber / 2 - 1;
    return (systemMask & 1<<bit) != 0;
  }

  public void DisplayEnergyTo(int toDisplay, TextMeshProUGUI uiText, bool withPlus = false)
  {
    if (uiText == null) return;
    if (_displayedEnergyPanels.ContainsKey(uiText) && _displayedEnergyPanels[uiText] == toDisplay)
      return;

    // Formats as the number followed by v, e.g. 12 becomes 12v, or +12v with withPlus.
    string toText = toDisplay + "v";
    if (withPlus) toText = "+" + toText;

    uiText.text = toText;
    _displayedEnergyPanels[uiText] = toDisplay;
  }
}
