/*
 * Sets the camera's orthographic size so sprites scale by a whole-number factor chosen from the
 * screen height. Hostile scenes use a smaller height limit than other scenes.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class ResolutionHandler : MonoBehaviour
{
    [SerializeField] private int _maxHeight = 256;
    [SerializeField] private int _maxStationHeight = 384;
    [SerializeField] private int _pixelsPerUnit = 16;

    [ReadOnly, SerializeField] private int _scale;

    [SerializeField, ReadOnly] private int _screenHeight;
    [ReadOnly, SerializeField] private int _visiblePixels;

    private int _height = -1;

    private Camera _camera;

    private void Awake()
    {
        _camera = GetComponent<Camera>();
        Calculate();
    }

    private void Calculate()
    {
        // _height starts at -1, so the first call always runs; later calls with the same screen
        // height return early.
        if (_height == Screen.height) return;
        _height = Screen.height;

        var maxHeight = GameManager.CurrentScene.Type == SceneType.Hostile ? _maxHeight : _maxStationHeight;
        
        // Example: a 1080-pixel screen in a Hostile scene gives 1080/256 = 4 (integer division) +
        // 1 = 5. The orthographic size is then 540/16/5 = 6.75, and the visible height is
        // 6.75×2×16 = 216 pixels.
        _scale = _height / maxHeight + 1;

        _camera.orthographicSize = ((float) _height / 2) / _pixelsPerUnit / _scale;
        _screenHeight = _visiblePixels;
        _visiblePixels = _screenHeight;
        _screenHeight = Screen.height;
        _visiblePixels = (int) (_camera.orthographicSize * 2 * 16);
    }
}
