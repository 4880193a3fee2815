/*
 * Runs a heat-and-hit panel with five active dots that heat one at a time while a line sweeps back
 * and forth between two x positions. Pressing hit while the line is over a dot resets that dot's
 * heat, then pauses the line briefly and locks the button for a cooldown. Power is the average
 * heat of the dots. The line sweeps faster as power rises. Update runs every frame and snaps the
 * hidden idle line back, and it eases the pause factor back to zero after a cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using SolteTo;
using EventSystem = UnityEngine.EventSystems.EventSystem;

public class TrainCargoThreePanel : MonoBehaviour
{
    /// <summary>
    /// Anchored x bounds of the sweep, which is 215 units wide.
    /// </summary>
    private const float LeftLinePosition = -143f;
    private const float RightLinePosition = 72f;

    [SerializeField] private float[] _secondsToLock;
    [SerializeField] private int _activeStations;
    [SerializeField, Space] private RectTransform _movingLine;
    [SerializeField] private Transform _redDotsParent;
    [SerializeField, Space] private Button _hitButton;
    [SerializeField] private GameObject _sparks;
    [SerializeField, Space] private float _lineFastMoveTime = 1;
    [SerializeField] private float _lineSlowMoveTime = 3;
    [SerializeField] private bool _stopLineOnHit = true;
    [SerializeField] private float _hitButtonPauseLineStop = 0.2f;
    [SerializeField] private float _hitButtonPauseDelay = 0.5f;
    /// <summary>
    /// A dot is hit when the line is within half this width of the dot's x, so 20 means within 10
    /// units.
    /// </summary>
    [SerializeField] private float _hitboxWidth = 20;

    private float SecondsToLock => _secondsToLock[TrainController.Instance.TypeIndex];

    private TrainPowerConsumer _powerConsumer;
    private bool SystemEnabled { get; set; }
    
    private Coroutine _lineMovingCoroutine;
    private float LinePosition
    {
        get => _movingLine.anchoredPosition.x;
        set => _movingLine.anchoredPosition = _movingLine.anchoredPosition.SetX(value);
    }

    private readonly List<Image> _redDots = new List<Image>();
    /// <summary>
    /// _activeDots holds indices into _redDots, while _dotsHeat is indexed by the slot i of
    /// _activeDots and not by the image index.
    /// </summary>
    private readonly int[] _activeDots = new int[5];
    private readonly float[] _dotsHeat = new float[5];

    private System.Random _random;

    /// <summary>
    /// Slot in _dotsHeat that is heating now. It is replaced once that slot is full.
    /// </summary>
    private int _currentHeating;
    
    /// <summary>
    /// Mean of the five heats: 1, 1, 0.5, 0 and 0 give 0.5, which becomes 50 percent power.
    /// </summary>
    private float TotalHeat
    {
        get
        {
            float totalHeat = 0;
            for (int i = 0; i < _dotsHeat.Length; i++)
                totalHeat += _dotsHeat[i];
            totalHeat /= 5;
            return totalHeat;
        }
    }
    
    /// <summary>
    /// Keeps the current slot until its heat reaches 1, then picks a random unfilled slot by
    /// ordering the indices with random keys. Returns -1 without storing it when every slot is
    /// full.
    /// </summary>
    private int CurrentHeating
    {
        get
        {
            if (_currentHeating >= 0 && _dotsHeat[_currentHeating] < 1)
                return _currentHeating;
            
            foreach (var index in Enumerable.Range(0, _dotsHeat.Length).OrderBy(x => _random.Next()))
                if (_dotsHeat[index] < 1)
                {
                    _currentHeating = index;
                    return _currentHeating;
                }

            return -1;
        }
    }

    private Coroutine _hitButtonDisableCoroutine;
    
    private float _buttonPauseFactor;

    private void Awake()
    {
        _powerConsumer = GetComponent<TrainPowerConsumer>();
        _random = new System.Random();
        _currentHeating = UnityEngine.Random.Range(0, 5);

        // Order matters: every image is collected and cleared first, then only the chosen ones are
        // tinted white.
        InitDotImages();
        InitActiveDots();
        for (int i = 0; i < _activeDots.Length; i++)
            _redDots[_activeDots[i]].color = Color.white;
    }

    private void InitDotImages()
    {
        foreach (Transform child in _redDotsParent)
        {
            var image = child.GetComponent<Image>();
            if (image != null)
            {
                _redDots.Add(image);
                image.color = Color.clear;
            }
        }
    }

    /// <summary>
    /// The first index is 0 to 4, and each later one is 2 or 3 past the previous, because the
    /// integer Random.Range excludes its max. For example 1, 3, 6, 8, 11. The highest possible
    /// index is 16, so _redDotsParent needs that many Image children.
    /// </summary>
    private void InitActiveDots()
    {
        int minIndex = 0;
        for (int i = 0; i < _activeDots.Length; i++)
        {
            int index = 0;
            if(i == 0)
                index = UnityEngine.Random.Range(0, 5);
            else index = UnityEngine.Random.Range(minIndex + 2, minIndex + 4);
            minIndex = index;
            _activeDots[i] = index;
        }
    }

    private void Start()
    {
        SystemEnabled = TrainController.SystemIsBroken(_activeStations, SceneControlManager.CurrentSceneNumber);
        // The line is placed at the left end even when the panel is disabled.
        LinePosition = LeftLinePosition;
        if (!SystemEnabled)
            DisableSystem();
        else
            StartCoroutine(ActivateSystem());
    }
    
    private void DisableSystem()
    {
        _powerConsumer.PowerPercents = 0;
        _hitButton.interactable = false;
        for (int i = 0; i < _redDots.Count; i++)
            _redDots[i].color = Color.clear;
        Destroy(_sparks);
    }

    private IEnumerator ActivateSystem()
    {
        while (gameObject != null)
        {
            yield return null;
            if (CurrentHeating >= 0)
            {
                // Multiplying by 5 fills one dot in SecondsToLock / 5 seconds. With 10, each dot
                // fills in 2 s, and all five fill in 10 s.
                float heatOffset = Time.deltaTime / SecondsToLock * 5;
                _dotsHeat[CurrentHeating] = Mathf.Clamp01(_dotsHeat[CurrentHeating] + heatOffset);
            }

            UpdateDotImages();
            _powerConsumer.PowerPercents = (int)(TotalHeat * 100);
        }
    }

    /// <summary>
    /// Alpha stays 0 below heat 0.6, then rises linearly to 1 at full heat. Heat 0.8 gives (0.8 -
    /// 0.6) * 2.5 = 0.5.
    /// </summary>
    private void UpdateDotImages()
    {
        const float saturationDefault = 0.6f; //0.0 to 1.0
        const float saturationMultiplier = 1 / (1 - saturationDefault);
        for (int i = 0; i < _activeDots.Length; i++)
        {
            int index = _activeDots[i];
            float heatValue = _dotsHeat[i];
            float alphaValue = heatValue < saturationDefault
                ? 0
                : Mathf.Clamp01((heatValue - saturationDefault) * saturationMultiplier);
            
            _redDots[index].color = _redDots[index].color.WithAlphaSetTo(alphaValue);
        }
    }

    private void Update()
    {
        ReleaseMovingLine();
        ReleaseButtonPauseFactor();
    }

    /// <summary>
    /// Returns an idle, hidden line that has moved off the left end back to the start.
    /// </summary>
    private void ReleaseMovingLine()
    {
        if (_lineMovingCoroutine != null) return;
        if (LinePosition <= LeftLinePosition) return;
        if (_movingLine.gameObject.activeInHierarchy) return;
        
        LinePosition = LeftLinePosition;
    }

    public void OnPlayButtonClick()
    {
        if (!SystemEnabled) 
            return;
        
        // The play button toggles the sweep on and off.
        if (_lineMovingCoroutine != null)
            ReleaseCoroutine();
        else _lineMovingCoroutine = StartCoroutine(MoveLine());
    }

    public void OnHitButtonClick()
    {
        if (!SystemEnabled) 
            return;
        
        // A hit counts only while the line is moving and no cooldown is running.
        if (_lineMovingCoroutine == null) return;
        if (_hitButtonDisableCoroutine != null) return;

        for (int i = 0; i < _activeDots.Length; i++)
        {
            int index = _activeDots[i];
            var dot = _redDots[index];
            bool near = Mathf.Abs(LinePosition - dot.rectTransform.anchoredPosition.x) <= _hitboxWidth / 2;
            if(near)
                _dotsHeat[i] = 0;
        }
        
        _hitButtonDisableCoroutine = StartCoroutine(DisableHitButtonDelay());
    }

    /// <summary>
    /// Cooldown in two phases. First the pause factor rises from 0 to 1 over
    /// _hitButtonPauseLineStop, which slows the line to a stop when _stopLineOnHit is set. Then it
    /// waits _hitButtonPauseDelay, re-enables the button and gives it focus again.
    /// </summary>
    private IEnumerator DisableHitButtonDelay()
    {
        float elapsed = 0;
            
        _hitButton.interactable = false;
        EventSystem.current.SetSelectedGameObject(null);
        yield return null;
        while (_movingLine.gameObject.activeInHierarchy && elapsed <= _hitButtonPauseLineStop)
        {
            yield return null;
            elapsed += Time.deltaTime;

            if (_stopLineOnHit)
                _buttonPauseFactor = Mathf.Clamp01(elapsed / _hitButtonPauseLineStop);
        }
            
        elapsed = 0;
        while (_movingLine.gameObject.activeInHierarchy && elapsed <= _hitButtonPauseDelay)
        {
            yield return null;
            elapsed += Time.deltaTime;
        }
            
        _hitButton.interactable = true;
        EventSystem.current.SetSelectedGameObject(_hitButton.gameObject);
        _hitButtonDisableCoroutine = null;
    }

    /// <summary>
    /// After a cooldown the factor falls back to 0 over _hitButtonPauseLineStop, so the line speeds
    /// up again.
    /// </summary>
    private void ReleaseButtonPauseFactor()
    {
        if (_hitButtonDisableCoroutine != null) 
            return;
        if (Mathf.Approximately(_buttonPauseFactor, 0))
            return;

        _buttonPauseFactor = Mathf.Clamp01(_buttonPauseFactor - Time.deltaTime / _hitButtonPauseLineStop);
    }

    private void ReleaseCoroutine()
    {
        if (_lineMovingCoroutine != null)
        {
            StopCoroutine(_lineMovingCoroutine);
            _lineMovingCoroutine = null;
        }
    }

    private IEnumerator MoveLine()
    {
        // The starting direction is set from ClosestPointIsA applied to the two ends.
        bool moveRight = LinePosition.ClosestPointIsA(LeftLinePosition, RightLinePosition);
        float lineMoveWide = RightLinePosition - LeftLinePosition;
        while (_movingLine.gameObject.activeInHierarchy)
        {
            yield return null;

            // The direction flips only after an end has been passed, so the line can overshoot by
            // one frame's step.
            bool reachedRight = moveRight && LinePosition >= RightLinePosition;
            bool reachedLeft = !moveRight && LinePosition <= LeftLinePosition;
            if (reachedRight || reachedLeft)
                moveRight = !moveRight;

            // moveSpeed is the seconds for one full sweep, eased from the slow to the fast time by
            // power. At 50 percent with 3 and 1 it is 2 s, which is 107.5 units per second, scaled
            // down by the pause factor.
            float moveSpeed = Mathf.Lerp(_lineSlowMoveTime, _lineFastMoveTime, _powerConsumer.PowerPercents / 100f);
            float elapsedDistance = Time.deltaTime / moveSpeed * lineMoveWide * (1 - _buttonPauseFactor);
            LinePosition += moveRight ? elapsedDistance : -elapsedDistance;
        }
        
        ReleaseCoroutine();
    }
}
