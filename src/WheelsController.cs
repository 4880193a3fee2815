/*
 * Maps a wheel speed onto the playback speed of the Animator found in Awake, so Speed should be
 * set only after Awake.
 */
using UnityEngine;

public class WheelsController : MonoBehaviour
{
    private Animator _animator;

	private float _speed = -1;
    public float Speed
	{
        get { return _speed; }
		set
		{
			// Values below 0.05 stop playback, and values from 0.05 up to 0.3 are raised to 0.3,
			// so 0.1 becomes 0.3.
			if (value < 0.05f)
			{
				value = 0;
			}
			else if (value < 0.3f)
			{
				value = 0.3f;
			}
			if (Mathf.Approximately(_speed, value))
			{
				return;
			}
			_speed = value;
			_animator.speed = _speed;
		}
    }

    void Awake()
    {
        _animator = GetComponent<Animator>();
    }
}
