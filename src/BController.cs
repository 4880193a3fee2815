using UnityEngine;

/// <summary>
/// Parallax background and level progress. It sums the train's speed and the camera's own speed
/// into the distance passed along the road, and moves its child BLayers by it every frame.
/// </summary>
public class BController : MonoBehaviour
{
    /// <summary>
    /// Forward and Backward are the scroll direction; Right is a world direction.
    /// </summary>
    public enum Direction
    {
        Forward,
        Backward,
        Right,
    }

    /// <summary>
    /// World length of the road: DistancePassed reaches it at 100 percent.
    /// </summary>
    [SerializeField]
    private float _levelLength;

    /// <summary>
    /// World x limits of the camera view; a train scene overrides them from the train's marks.
    /// </summary>
    [SerializeField]
    private float _leftLevelBorder;
    [SerializeField]
    private float _rightLevelBorder;

    private BLayer[] _layers;
    private float _speed;
    private float _speedOffset;

    /// <summary>
    /// Train speed plus the camera's x velocity. Negative means the view runs backward.
    /// </summary>
    public float CurrentSpeed
    {
        get { return _speed + _speedOffset; }
    }

    public float DistancePassed { get; private set; }

    public float LevelLength
    {
        get { return _levelLength; }
    }

    public float LeftLevelBorder
    {
        get { return _leftLevelBorder; }
        set { _leftLevelBorder = value; }
    }

    public float RightLevelBorder
    {
        get { return _rightLevelBorder; }
        set { _rightLevelBorder = value; }
    }

    /// <summary>
    /// World x of the view's left and right edges.
    /// </summary>
    public float CameraLeftPoint
    {
        get { return GameManager.Camera.transform.position.x - GameManager.Camera.Width / 2f; }
    }

    public float CameraRightPoint
    {
        get { return GameManager.Camera.transform.position.x + GameManager.Camera.Width / 2f; }
    }

    /// <summary>
    /// Progress from 0 to 100. The distance itself runs on past the level length, as the train keeps
    /// going until it is stopped.
    /// </summary>
    public float PercentsPassed
    {
        get { return Mathf.Clamp(DistancePassed / LevelLength * 100f, 0f, 100f); }
    }

    /// <summary>
    /// The train's speed, set every frame.
    /// </summary>
    public void SetBackgroundSpeed(float speed)
    {
        _speed = speed;
    }

    /// <summary>
    /// The camera's x velocity, set every frame. A frame with no time (timeScale 0) moves nothing,
    /// so its reading of 0 / 0 is dropped.
    /// </summary>
    public void SetBackgroundSpeedOffset(float speedOffset)
    {
        _speedOffset = Time.deltaTime > 0f ? speedOffset : 0f;
    }

    public void SwitchGroups(int groupToDisable, int groupToEnable)
    {
        for (int i = 0; i < _layers.Length; i++)
        {
            if (_layers[i].Group == groupToDisable)
            {
                _layers[i].DisableGroup();
            }
        }

        for (int i = 0; i < _layers.Length; i++)
        {
            if (_layers[i].Group == groupToEnable)
            {
                _layers[i].EnableGroup();
            }
        }
    }

    private void Awake()
    {
        _layers = GetComponentsInChildren<BLayer>();
    }

    /// <summary>
    /// Runs after every Update, so the train and the camera have set this frame's speeds and the
    /// camera sits where it is drawn: layers moved with the camera are shifted back in the same frame.
    /// </summary>
    private void LateUpdate()
    {
        DistancePassed += CurrentSpeed * Time.deltaTime;

        for (int i = 0; i < _layers.Length; i++)
        {
            _layers[i].UpdateLayer();
        }
    }
}
