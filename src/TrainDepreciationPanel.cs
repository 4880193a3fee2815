/*
 * Runs a lock meter that rises on its own and is worked down by the player. UpdateState raises
 * LockPercents at the per-type rate, mirrors it on the fill image and bar spacing and passes it to
 * the TrainPowerConsumer, pausing while a drag or submit coroutine owns the handle. Dragging
 * drains the fill toward the pointer height, and repeated submits push the handle to the top,
 * where the fill drains; ResetHandle then tweens LockPercents back to 0. A clear scene bit in
 * _activeStations disables the panel at start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class TrainDepreciationPanel : MonoBehaviour {

  [HideInInspector] [SerializeField] int _activeStations;
  /// <summary>
  /// Seconds for LockPercents to climb from 0 to 100 for each train type, e.g. 20 adds 5 per
  /// second.
  /// </summary>
  [SerializeField] float[] _secondsToLock;  

  [Space]
  [MustBeAssigned] [SerializeField] Slider _handle;
  [SerializeField] [MustBeAssigned] Image _fillSlider;
  [SerializeField] float _handleDragFactor = 1;  

  [MustBeAssigned] [SerializeField] VerticalLayoutGroup _barsPanel;
  [SerializeField] float _spacingFree;
  [SerializeField] float _spacingClamp;
  [SerializeField] [MustBeAssigned] Image[] _lockedBars;

  [Space]
  [MustBeAssigned] [SerializeField] Transform _topMark;
  [MustBeAssigned] [SerializeField] Transform _bottomMark;  

  [SerializeField] GameObject _sparks;

  TrainPowerConsumer _powerConsumer;
  Coroutine _handleDragCoroutine;  

  bool _onSubmitted;
  Coroutine _handleSubmitCoroutine;
  Coroutine _delayResetCoroutine;
  bool _resetDelayed;
  bool _freezeSlider;
  bool _submitEnd;

  /// <summary>
  /// Starts at -1 so the first assignment, even 0, is not skipped by the equality check.
  /// </summary>
  float _lockPercents = -1f;
  public bool SystemLocked { get; private set; }
  bool SystemEnabled { get; set; }

  void Awake()
  {
    _powerConsumer = GetComponent<TrainPowerConsumer>();
  }

  void Start()
  {
    SystemEnabled = TrainController.SystemIsBroken(_activeStations, SceneControlManager.CurrentSceneNumber);
    if (!SystemEnabled)
      DisableSystem();
    else
      StartCoroutine(UpdateState());
  }

  void DisableSystem()
  {
    LockPercents = 0;
    _powerConsumer.PowerPercents = 0;
    _handle.interactable = false;
    _fillSlider.fillAmount = 0;
    Destroy(_sparks);
  }

  float LockPercents
  {
    get { return _lockPercents; }
    set
    {
      if (Mathf.Approximately(_lockPercents, value)) return;
      // Only the stored value is clamped; UpdatePanel and PowerPercents get the raw value, where
      // Lerp clamps its factor and the int cast truncates, e.g. 100.4 gives 100.
      _lockPercents = Mathf.Clamp(value, 0, 100);
      UpdatePanel(value);
      _powerConsumer.PowerPercents = (int)value;
    }
  }

  float HandlerValue
  {
    get
    {
      // Normalizes the pointer height between the two marks, e.g. bottom 100, top 300 and pointer
      // 250 give 0.75; outside the marks it is 0 or 1.
      var total = (_topMark.position.y - _bottomMark.position.y);
      var delta = Mathf.Clamp(Input.mousePosition.y, _bottomMark.position.y, _topMark.position.y) - _bottomMark.position.y;
      return delta / total;
    }
  }

  void UpdatePanel(float percents)
  {
    var spacing = Mathf.Lerp(_spacingFree, _spacingClamp, percents / 100);
    spacing = (float)Math.Round((decimal)spacing, 1);
    _barsPanel.spacing = spacing;

    if (spacing < 0)
    {
      // Negative spacing makes the bars overlap and doubles as the locked bars' alpha, e.g. -0.4
      // gives alpha 0.4.
      Array.ForEach(_lockedBars, b => b.SetAlpha(-spacing));
    }
    else
    {
      Array.ForEach(_lockedBars, b => b.SetAlpha(0));
    }
  }

  IEnumerator UpdateState()
  {
    Array.ForEach(_lockedBars, i => i.SetAlpha(0));
    while (gameObject != null)
    {
      yield return null;

      if (_handleDragCoroutine != null || _handleSubmitCoroutine != null) continue;
      if (!_submitEnd && !_freezeSlider)
        _fillSlider.fillAmount = LockPercents / 100f;
      SystemLocked = LockPercents > 95;

      if (!Mathf.Approximately(_handle.value, 0))
        _handle.value -= 4 * Time.deltaTime;
      LockPercents += Time.deltaTime / _secondsToLock[TrainController.Instance.TypeIndex] * 100;
    }
  }

  public void OnHandleDrag(bool on)
  {
    if (!SystemEnabled) return;
    _handle.interactable = true;
    if (_handleDragCoroutine != null)
    {
      StopCoroutine(_handleDragCoroutine);
      _handleDragCoroutine = null;
    }

    if (on) _handleDragCoroutine = StartCoroutine(HandleDrag());
  }

  public void OnHandleSubmit()
  {
    if (!SystemEnabled) return;
    if (_submitEnd) return;
    _onSubmitted = true;
    // Repeated submits only re-arm _onSubmitted; a single HandleSubmit coroutine consumes them.
    if (_handleSubmitCoroutine == null)
      _handleSubmitCoroutine = StartCoroutine(HandleSubmit());
  }

  public void OnHandleMove()
  {
    if (!SystemEnabled) return;
    if (_handleDragCoroutine == null && _handleSubmitCoroutine == null)
      _handle.value = 0;
  }

  IEnumerator HandleSubmit()
  {
    const float handlerDelta = 0.02f;
    const float onSubmitResetDelay = 0.2f;
    while (gameObject != null)
    {
      yield return null;
      GameManager.Input.Vibrate(_handle.value / 2);
      if (_onSubmitted)
      {
        _onSubmitted = false;
        _resetDelayed = true;
        if (_delayResetCoroutine != null) StopCoroutine(_delayResetCoroutine);
        // Each submit restarts the 0.2 s window during which the handle rises; outside that window
        // the handle falls at 1 per second.
        _delayResetCoroutine = StartCoroutine(DelayReset(onSubmitResetDelay));
      }

      if (!_resetDelayed)
        _handle.value -= Time.deltaTime;
      else
      {
        var rawChange = Time.deltaTime;
        // The rise slows as the handle nears the top, e.g. at 0.2 the rate is 0.8 per second, and
        // from 0.5 upward it is 0.5.
        var handleRate = Mathf.Clamp(1 - _handle.value, 0.5f, 1);
        _handle.value += rawChange * handleRate;
      }

      if (Mathf.Abs(1 - _handle.value) < handlerDelta)
      {
        _fillSlider.fillAmount -= 0.5f * Time.deltaTime;
        // Image clamps fillAmount to 0..1, so draining settles exactly at 0 and this check is
        // reached.
        if (Mathf.Approximately(_fillSlider.fillAmount, 0))
        {
          _submitEnd = true;
          ResetHandle(true);
          yield break;
        }
      }

      if (Mathf.Approximately(_handle.value, 0))
      {
        _handleSubmitCoroutine = null;
        yield break;
      }
    }
  }

  IEnumerator DelayReset(float time)
  {
    yield return new WaitForSeconds(time);
    _resetDelayed = false;
  }

  void ResetHandle(bool keepInteractive = false)
  {
    if (_handleDragCoroutine != null || _handleSubmitCoroutine != null)
    {
      if (_handleDragCoroutine != null)
        StopCoroutine(_handleDragCoroutine);
      if (_handleSubmitCoroutine != null)
        StopCoroutine(_handleSubmitCoroutine);
      // While frozen, UpdateState does not copy LockPercents to the fill, so the fill stays at 0
      // during the 0.5 s tween back to 0.
      _freezeSlider = true;
      _fillSlider.fillAmount = 0;
      DOTween.To(() => LockPercents, value => LockPercents = value, 0, 0.5f).OnComplete(() =>
      {
        _submitEnd = false;
        _freezeSlider = false;
      });

      _handleDragCoroutine = null;
      _handleSubmitCoroutine = null;
    }

    if (!keepInteractive)
      _handle.interactable = false;
  }

  IEnumerator HandleDrag()
  {
    const float handlerDelta = 0.02f;
    // The starting fill is kept so the handle can show the fraction drained so far, e.g. start 0.8
    // and fill 0.4 put the handle at 0.5.
    float initAmount = _fillSlider.fillAmount;
    float freezedHandlePosition = _handle.value;
    while (_handle.gameObject.activeInHierarchy)
    {
      yield return null;
      var newAmount = Mathf.Lerp(_fillSlider.fillAmount, 0, Time.deltaTime * _handleDragFactor);
      // The fill only drains while its eased next value stays above the pointer height; otherwise
      // the handle holds its last position.
      if (newAmount > HandlerValue)
      {
        _fillSlider.fillAmount = newAmount;
        _handle.value = 1 - _fillSlider.fillAmount / initAmount;
        freezedHandlePosition = _handle.value;
      }
      else
      {
        _handle.value = freezedHandlePosition;
      }

      if (_fillSlider.fillAmount <= handlerDelta)
      {
        ResetHandle(false);
        ReleaseMouseDrag();
      }
    }

    ReleaseMouseDrag();
  }

  void ReleaseMouseDrag()
  {
    var inputModule = UnityEngine.EventSystems.EventSystem.current.GetComponent<UnityEngine.EventSystems.StandaloneInputModule>();
    inputModule.DeactivateModule();
    OnHandleDrag(false);
  }
}
