/*
 * Simulates a row of vents whose fill amounts run from 0 to 1. UpdateVents keeps feeding heat to
 * the hottest vent at the per-type rate and maps that vent's fill above one half to the
 * TrainPowerConsumer's PowerPercents, e.g. 0.75 gives 50. Holding a button adds to a chosen vent
 * every frame, and a submit adds one burst; either pauses the automatic heating, which resumes on
 * the hottest vent 0.5 s later. AddToVent offsets each change with an even opposite change on the
 * other vents.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TrainVentPanel : MonoBehaviour {

  [SerializeField] [HideInInspector] int _activeStations;

  [SerializeField] float[] _percentsPerSecOnPressed;
  [SerializeField] float[] _secondsToHeat;
  [SerializeField] float[] _percentsOnSubmit;

  [Space]
  [SerializeField] Image[] _vents;
  [SerializeField] Button[] _buttons;
  [SerializeField] Color _highColor;
  [SerializeField] Color _lowColor;

  [SerializeField] GameObject _sparks;

  TrainPowerConsumer _powerConsumer;
  bool _wasInactive;
  bool _wasSubmited;
  Coroutine _ventPressedCoroutine;

  bool SystemEnabled { get; set; }

  void Awake()
  {
    _powerConsumer = GetComponent<TrainPowerConsumer>();
  }

  void Start()
  {
    SystemEnabled = TrainController.SystemIsBroken(_activeStations, SceneControlManager.CurrentSceneNumber);
    SetDefaultVentsColor();
    if (!SystemEnabled)
      DisableSystem();
    else
      StartCoroutine(UpdateVents());
  }

  void SetDefaultVentsColor()
  {
    for (int i = 0; i < _vents.Length; i++)
      _vents[i].color = Color.Lerp(_lowColor, _highColor, _vents[i].fillAmount);
  }

  void DisableSystem()
  {
    _powerConsumer.PowerPercents = 0;
    for (int i = 0; i < _buttons.Length; i++)
      _buttons[i].interactable = false;
    Destroy(_sparks);
  }

  void AddToVent(int ventId, float percent)
  {
    if (Mathf.Approximately(percent, 0)) return;
    float ratio = percent / 100;

    float difference = ratio >= 0 ? 1 - _vents[ventId].fillAmount : -_vents[ventId].fillAmount;
    // The change is capped to the room left, e.g. adding 0.3 to a vent at 0.8 adds 0.2.
    if (ratio > 0 && ratio > difference) ratio = difference;
    if (ratio < 0 && ratio < difference) ratio = difference;

    if (Mathf.Approximately(ratio, 0)) return;
    // Counts the other vents not already at the opposite bound (0 when adding, 1 when removing);
    // if none qualify, subratio is never used.
    int count = 0;
    for (int i = 0; i < _vents.Length; i++)
      if (i != ventId)
        if (!Mathf.Approximately(_vents[i].fillAmount, ratio > 0 ? 0 : 1))
          count++;
    // E.g. adding 0.1 to one vent while two others have room takes 0.05 from each of them.
    float subratio = ratio / count;

    for (int i = 0; i < _vents.Length; i++)
    {
      if (ventId == i)
        AddToVentFill(i, ratio);
      else if (!Mathf.Approximately(_vents[i].fillAmount, ratio > 0 ? 0 : 1))
        AddToVentFill(i, -subratio);
    }
  }

  void AddToVentFill(int index, float rate)
  {
    var vent = _vents[index];
    vent.fillAmount += rate;
    vent.color = Color.Lerp(_lowColor, _highColor, vent.fillAmount);
  }

  IEnumerator UpdateVents()
  {
    var mostHeated = GetMostHeatedVent();
    while (gameObject != null)
    {
      var fixedRaito = Mathf.Clamp((_vents[mostHeated].fillAmount - 0.5f) * 2, 0, 1);
      _powerConsumer.PowerPercents = (int)(fixedRaito * 100);
      yield return null;
      // Frames with a held button or a fresh submit skip heating and mark the panel as just used.
      if (_ventPressedCoroutine != null || _wasSubmited)
      {
        _wasSubmited = false;
        _wasInactive = true;
        mostHeated = GetMostHeatedVent();
        continue;
      }

      if (_wasInactive)
      {
        _wasInactive = false;
        mostHeated = GetMostHeatedVent();
        yield return new WaitForSeconds(0.5f);
      }

      AddToVent(mostHeated, Time.deltaTime / _secondsToHeat[TrainController.Instance.TypeIndex] * 100);
    }
  }

  int GetMostHeatedVent()
  {
    float maxFill = 0;
    int mostHeatedId = 0;
    bool hasFill = false;
    for (int i = 0; i < _vents.Length; i++)
    {
      var vent = _vents[i];
      // The strictly greater test keeps the first vent on ties, and all-zero vents give index 0.
      if (vent.fillAmount > maxFill)
      {
        maxFill = vent.fillAmount;
        mostHeatedId = i;
      }

      if (Mathf.Abs(vent.fillAmount - 0.5f) > 0.05f)
        hasFill = true;
    }

    // When every vent is within 0.05 of one half, a random vent from 0 to 3 is picked, since the
    // int Random.Range excludes its upper bound.
    return hasFill ? mostHeatedId : Random.Range(0, 4);
  }

  public void VentButtonOn(int ventId)
  {
    if (!SystemEnabled) return;
    ReleaseCoroutine();
    _ventPressedCoroutine = StartCoroutine(VentButtonPressed(ventId));
  }

  public void VentButtonOff(int ventId)
  {
    if (!SystemEnabled) return;
    ReleaseCoroutine();
  }

  public void VentOnSubmit(int ventId)
  {
    if (!SystemEnabled) return;
    AddToVent(ventId, _percentsOnSubmit[TrainController.Instance.TypeIndex]);
    _wasSubmited = true;
  }

  void ReleaseCoroutine()
  {
    if (_ventPressedCoroutine != null)
    {
      StopCoroutine(_ventPressedCoroutine);
      _ventPressedCoroutine = null;
    }
  }

  IEnumerator VentButtonPressed(int ventId)
  {
    while (_vents[0].gameObject.activeInHierarchy)
    {
      yield return null;
      AddToVent(ventId, _percentsPerSecOnPressed[TrainController.Instance.TypeIndex] * Time.deltaTime);
    }

    ReleaseCoroutine();
  }
}
