/*
 * Turns a 0 to 100 power percentage set by a panel into a consumption between the per-type minimum
 * and maximum, which TrainController sums each frame. Each change updates the base, overuse and
 * full readouts. It also fades between the overuse text and the OK image below 5 percent, and
 * shows the exclamation icon at or above the warning percent.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityQuery;
using DG.Tweening;

public class TrainPowerConsumer : MonoBehaviour {

  [SerializeField] int[] _minConsumption;
  [SerializeField] int[] _maxConsumption;
  [SerializeField] int[] _warningPercent;

  [Space]
  [SerializeField] TextMeshProUGUI _displayBase;
  [MustBeAssigned] [SerializeField] TextMeshProUGUI _displayOveruse;
  [SerializeField] TextMeshProUGUI _displayFull;
  [MustBeAssigned] [SerializeField] Image _okImage;

  IconsSystem _icons;


  int MinConsumption { get { return _minConsumption[TrainController.Instance.TypeIndex]; } }
  int MaxConsumption { get { return _maxConsumption[TrainController.Instance.TypeIndex]; } }

  public int WarningPercent { get { return _warningPercent[TrainController.Instance.TypeIndex]; } }
  public bool IsWorking { get { return true; } }
	
  int _powerPercents = -1;

  public int PowerPercents {
    get { return _powerPercents; }
    set {
      if (_powerPercents == value) return;
      _powerPercents = value;
      // E.g. min 10, max 30 and 50 percent give 20, shown as 10v base, +10v overuse and 20v full;
      // Mathf.Lerp clamps the factor, so values above 100 give max.
      ConsumedPower = (int)Mathf.Lerp(MinConsumption, MaxConsumption, value / 100f);
      ToggleOkIcon(value < 5);
      SetExclamationIcon();
    }
  }

  int _consumedPower;
  /// <summary>
  /// Forces the first assignment through even when it equals the default 0, so the readouts are
  /// filled once.
  /// </summary>
  bool _consumedPowerSetOnce;
  public int ConsumedPower {
    get {return _consumedPower; }
    private set {
      if (_consumedPower == value && _consumedPowerSetOnce) return;
      _consumedPowerSetOnce = true;
      _consumedPower = value;
      TrainController.Instance.DisplayEnergyTo(MinConsumption, _displayBase);
      TrainController.Instance.DisplayEnergyTo(value - MinConsumption, _displayOveruse, true);
      TrainController.Instance.DisplayEnergyTo(value, _displayFull);
    }
  }

  bool _okIconShown;
  bool _okIconToggledOnce;
  void ToggleOkIcon(bool on)
  {
    if (_okIconShown == on && _okIconToggledOnce) return;
    _okIconToggledOnce = true;
    _okIconShown = on;
    // Finishing running fades first keeps an old tween from fighting the new one; SetTarget below
    // is what lets DOComplete find them.
    _displayOveruse.DOComplete();
    _okImage.DOComplete();

    var overuseAlpha = on ? 0 : 1;
    var okAlpha = on ? 1 : 0;
    DOTween.To(() => _displayOveruse.color.a, a => _displayOveruse.color = _displayOveruse.color.WithAlphaSetTo(a), overuseAlpha, 1).SetTarget(_displayOveruse);
    DOTween.To(() => _okImage.color.a, a => _okImage.color = _okImage.color.WithAlphaSetTo(a), okAlpha, 1).SetTarget(_okImage);

  }

  void SetExclamationIcon()
  {
    if (PowerPercents >= WarningPercent) _icons.SetIcon(Icon.Exclamation, false, true);
    else _icons.RemoveIcon(Icon.Exclamation);
  }

  void Awake()
  {
    _icons = gameObject.GetOrAddComponent<IconsSystem>();
  }
}
