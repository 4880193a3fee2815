/*
 * Runs a keypad. Digits from UI buttons or number keys fill the text slots left to right. Once as
 * many digits as the parent CodeConsumer's code has are entered, the entry is checked. A wrong
 * entry blinks and clears. A right one blinks in the ok colour, sets _preSuccessed at once and
 * sets Successed after the close delay. Input is ignored while the pad is unpowered, during a
 * blink or after success.
 */
using System;
using System.Collections;

using TeldaliaBox;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class PadController : MonoBehaviour
{
    private const float _blinkTime = 0.1f;
    private const float _closeTime = 2f;
    
    [SerializeField, MustBeAssigned]private Button _firstSelected;
    
    [SerializeField, MustBeAssigned, Space]
    private Text[] _numTexts;

    [SerializeField]private Color _initColor;
    [SerializeField]private Color _blinkColor;
    [SerializeField]private Color _okColor;

    [HideInInspector]public bool Successed;
    
    private bool _preSuccessed;
    private int _currentIndex;
    private string _correctCode;

    private PadTrigger _pad;
    private Coroutine _blinkCoroutine;

    /// <summary>
    /// This is true from the moment a correct code is confirmed, which is about 2.3 s before
    /// Successed: three 0.1 s blinks plus 2 s.
    /// </summary>
    public bool IsSuccessed { get { return Successed || _preSuccessed; } }
    
    public void NumPressed(int num)
    {
        if (_pad.Powered == false) return;
        // A running blink blocks input, so new digits cannot land in slots that are being flashed
        // or cleared.
        if (_blinkCoroutine != null || Successed) return;

        _numTexts[_currentIndex++].text = num.ToString();

        // The length of the code decides how many digits complete an entry.
        if (_currentIndex >= _correctCode.Length)
        {
            if (CheckCode())
            {
                _blinkCoroutine = StartCoroutine(BlinkOk());
            }
            else
            {
                _blinkCoroutine = StartCoroutine(BlinkClear());
            }
            
            // The index resets straight away. The slot texts are cleared later by BlinkClear,
            // while the blink guard blocks typing.
            _currentIndex = 0;
        }
    }

    void Start()
    {
        Array.ForEach(_numTexts, t => t.text = string.Empty);
        // The code and the pad are fetched once, from parent components.
        _correctCode = GetComponentInParent<CodeConsumer>().Code;
        _pad = GetComponentInParent<PadTrigger>();
    }

    void OnEnable()
    {
        StartCoroutine(MyCoroutine.DelayedAction(_blinkTime, () => EventSystem.current.SetSelectedGameObject(_firstSelected.gameObject)));
        // Disabling a behaviour stops the coroutines it started. Clearing the handle here keeps a
        // blink cut short by a disable from blocking input forever.
        _blinkCoroutine = null;
    }
    
    void OnDisable()
    {   
        EventSystem.current.SetSelectedGameObject(null);
    }

    void Update()
    {
        // Only keys 1 to 9 are polled, so 0 cannot be typed from the keyboard.
        if (GameManager.Input.IsNum(1)) NumPressed(1);
        if (GameManager.Input.IsNum(2)) NumPressed(2);
        if (GameManager.Input.IsNum(3)) NumPressed(3);
        if (GameManager.Input.IsNum(4)) NumPressed(4);
        if (GameManager.Input.IsNum(5)) NumPressed(5);
        if (GameManager.Input.IsNum(6)) NumPressed(6);
        if (GameManager.Input.IsNum(7)) NumPressed(7);
        if (GameManager.Input.IsNum(8)) NumPressed(8);
        if (GameManager.Input.IsNum(9)) NumPressed(9);
    }
    
    private bool CheckCode()
    {
        for (var i = 0; i < _correctCode.Length; i++)
        {
            // The code is compared one character per slot. Code "472" passes only with slots "4",
            // "7", "2".
            if (_correctCode [i].ToString() != _numTexts [i].text)
                return false;
        }

        return true;
    }

    public void Reset()
    {
        _currentIndex = 0;

        // After success the digits stay and are recoloured. Otherwise the slots are emptied and
        // reset to the start colour.
        if (Successed)
        {
            Array.ForEach(_numTexts, t => t.color = _okColor);
        }
        else
        {
            Array.ForEach(_numTexts, t => t.text = string.Empty);
            Array.ForEach(_numTexts, t => t.color = _initColor);
        }
    }

    private IEnumerator BlinkClear()
    {
        Array.ForEach(_numTexts, t => t.color = _blinkColor);
        yield return new WaitForSeconds(_blinkTime);
        Array.ForEach(_numTexts, t => t.color = _initColor);
        yield return new WaitForSeconds(_blinkTime);
        Array.ForEach(_numTexts, t => t.color = _blinkColor);
        yield return new WaitForSeconds(_blinkTime);
        Array.ForEach(_numTexts, t => t.text = string.Empty);
        Array.ForEach(_numTexts, t => t.color = _initColor);
        _blinkCoroutine = null;
    }
    
    private IEnumerator BlinkOk()
    {
        _preSuccessed = true;
        Array.ForEach(_numTexts, t => t.color = _okColor);
        yield return new WaitForSeconds(_blinkTime);
        Array.ForEach(_numTexts, t => t.color = _initColor);
        yield return new WaitForSeconds(_blinkTime);
        Array.ForEach(_numTexts, t => t.color = _okColor);
        yield return new WaitForSeconds(_blinkTime);
        // The ok blinks take 0.3 s, then the pad holds for 2 s before Successed is set.
        yield return new WaitForSeconds(_closeTime);
        Successed = true;
        _blinkCoroutine = null;
    }
}
