/*
 * Copies a position every frame: the camera's when FollowCamera is set, which takes priority,
 * otherwise ToFollow's, and nothing when ToFollow is null.
 */
using UnityEngine;

public class Follow : MonoBehaviour
{
    public bool FollowCamera;

    public Transform ToFollow;

    private void Update()
	{
	    if (FollowCamera)
	    {
	        transform.position = CameraManager.Camera.transform.position;
	        return;
	    }

        if (ToFollow == null)return;

        transform.position = ToFollow.position;
	}
}
