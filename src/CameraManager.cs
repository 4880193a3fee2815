using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class CameraManager:MonoBehaviour
{
    public bool PlayerIsAnchor;
    public Transform Anchor;

    private static Camera _camera;

    public float Width => Height * Camera.aspect;
    public float Height => 2f*Camera.orthographicSize;
    public static Camera Camera
    {
        get
        {
            if (_camera == null)
            {
                _camera = GameManager.Camera.GetComponent<Camera>(); 
            }
            return _camera;
        }
    }

    public float CameraSmoothTime = 1.2f;
    public float TestSpeedRaito = 10f;

    private float _verticalOffset;

    private Transform _followBy;
    private Vector3 _velocity;
    private Vector3 _lastPosition;

    private Vector3 _beforeShakePosition;
    private Vector3 _beforeShakeBackgroundPosition;

    private float _shakeAmt;
    private float _shakeBounds;

    public void SetFollowBy(Transform followBy, bool instant = false)
    {
        _followBy = followBy;
        if (followBy != null && instant)
        {
            var p = _followBy.position;
            p = ApplyVerticalOffset(p);
            ApplyBorderOffset(ref p);
            transform.SetXY(p.x, p.y);
        }
    }

    public float VerticalOffset(float height)
    {
        var collider = 5f;
        if (GameManager.CurrentScene.Type == SceneType.CivilStation)
        {
            collider = 4f;
        }

        var factor = height/collider;

        if (GameManager.CurrentScene.Type == SceneType.Hostile)
        {
            factor -= 1.5f;
        }

        return GameManager.CurrentScene.CameraOffsetFactor* factor;
    }

    public static Transform PlayerDefaultStartPoint
    {
        get
        {
            var go = GameObject.Find("HeroSitPoint");
            if (go == null)
            {
                go = GameObject.Find("Hero Start Point");
            }
            return go != null ? go.transform : null;
        }
    }

    private void Awake()
    {
        if (PlayerIsAnchor && Anchor == null)
        {
            Anchor = PlayerDefaultStartPoint;
        }
    }

    private IEnumerator Start()
    {
        _verticalOffset = VerticalOffset(Height);

        SetFollowBy(GameManager.Player.transform, true);

        SetupBackground();

        yield return null;

        // problem: boss anthor player when player grabt boss weapon 
        if(_followBy == GameManager.Player.transform)
            SetFollowBy(null);

        yield return null;

        if(_followBy == null)
            SetFollowBy(GameManager.Player.transform, true);
    }

    private void SetupBackground()
    {
        var background = GameManager.Background;
        var pos = new Vector3(background.LeftLevelBorder, Anchor.position.y, transform.position.z);
        pos = ApplyVerticalOffset(pos);
        ApplyBorderOffset(ref pos);
        transform.position = pos;
        _lastPosition = pos;

        background.transform.parent = transform;
        background.transform.localPosition = new Vector3(0f, background.transform.localPosition.y, background.transform.localPosition.z);
    }

    private void Update()
    {
        if(_followBy==null)
            return;

        if (Mathf.Approximately(_verticalOffset, 0f))
            _verticalOffset = VerticalOffset(Height);

        // move the camera to the position of the followed
        var toPosition = _followBy.position;
        toPosition = ApplyVerticalOffset(toPosition);
        ApplyBorderOffset(ref toPosition);

        var v = Vector3.SmoothDamp(transform.position, toPosition, ref _velocity, CameraSmoothTime, float.PositiveInfinity, Time.deltaTime);
        transform.SetXY(v.x, v.y);

        // calc the speed of the movement for the background
        var deltaX = transform.position.x - _lastPosition.x;
        GameManager.Background.SetBackgroundSpeedOffset(deltaX/Time.deltaTime);

        _lastPosition = transform.position;

        // test only
        ApplyControlsForTest();
    }

	private Vector3 ApplyVerticalOffset(Vector3 position)
    {
		return new Vector3(position.x, position.y + _verticalOffset, position.z);
    }

    private void ApplyControlsForTest()
    {
#if UNITY_EDITOR
         if(GameManager.Input.Player.MoveLeft(true))
         {
             GetComponent<Camera>().orthographicSize -= 1f;
             _verticalOffset = VerticalOffset(Height);
             Debug.Log("Camera.orthographicSize = " + GetComponent<Camera>().orthographicSize);
         }
         if(GameManager.Input.Player.MoveRight(true))
         {
             GetComponent<Camera>().orthographicSize += 1f;
            _verticalOffset = VerticalOffset(Height);
            Debug.Log("Camera.orthographicSize = " + GetComponent<Camera>().orthographicSize);
         }
#endif
    }

    public void Shake(float time = 0.1f, float shakeBounds = 0.1f)
    {
        _beforeShakePosition = transform.position;
        _beforeShakeBackgroundPosition = GameManager.Background.transform.localPosition;
        _shakeAmt = 0.15f;
        _shakeBounds = shakeBounds;
        InvokeRepeating("CameraShake", 0f, 0.01f);
        Invoke("StopShaking", time);
    }

    private void CameraShake()
    {
        if (_shakeAmt > 0) {
            GameManager.Input.Vibrate(0.8f);

            var quakeX = UnityEngine.Random.value * _shakeAmt * 2 - _shakeAmt;
            var quakeY = UnityEngine.Random.value * _shakeAmt * 2 - _shakeAmt;

            var shakePosition = transform.position;
            shakePosition.x += quakeX;
            shakePosition.y += quakeY;

            shakePosition.x = Mathf.Clamp(shakePosition.x, _beforeShakePosition.x - _shakeBounds, _beforeShakePosition.x + _shakeBounds);
            shakePosition.y = Mathf.Clamp(shakePosition.y, _beforeShakePosition.y - _shakeBounds, _beforeShakePosition.y + _shakeBounds);

            ShakeToPosition(shakePosition);
        }
    }

    private void StopShaking()
    {
        CancelInvoke("CameraShake");

        ShakeToPosition(_beforeShakePosition);
        GameManager.Background.transform.localPosition = _beforeShakeBackgroundPosition;

        GameManager.Input.Vibrate(0f);
    }

    private void ShakeToPosition(Vector3 newPosition)
    {
        var backPos = GameManager.Background.transform.position;
        transform.position = newPosition;
        GameManager.Background.transform.position = backPos;
    }
}
