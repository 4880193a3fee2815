/*
 * Shows the current scene's station status and station name in a fading banner. Show fills both
 * texts, then a coroutine fades the canvas in over 2 s, holds it for 2 s and fades it out over 2
 * s, so the banner lasts about 6 s.
 */
using System.Collections;
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class LevelInfoPanel : MonoBehaviour
{
    [SerializeField] private Text _text;
    [SerializeField] private Text _station;


    private CanvasGroup _canvas;
    
    private const float ShowTime = 2f;
    private const float WaitTime = 2f;
    private const float HideTime = 2f;

    void Awake()
    {
        _canvas = GetComponent<CanvasGroup>();
        // The canvas starts fully transparent, so nothing shows until Show fades it in.
        _canvas.alpha = 0f;
    }
    
    public void Show()
    {
        var status = GameManager.CurrentScene.StationStatus;
        var stationName = GameManager.CurrentScene.StationName;
        
        // Nothing is shown if either the status or the station name is missing.
        if (string.IsNullOrEmpty(status) || string.IsNullOrEmpty(stationName)) return;
        
        _text.text = status;
        _station.text = stationName;
        
        StartCoroutine(FadeInOut());
    }
    

    private IEnumerator FadeInOut()
    {
        yield return _canvas.DOFade(1f, ShowTime).WaitForCompletion();
        yield return new WaitForSeconds(WaitTime);
        yield return _canvas.DOFade(0f, HideTime).WaitForCompletion();
    }
}
