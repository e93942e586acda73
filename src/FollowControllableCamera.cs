/*
 * While the followed kCameraControl's camera is enabled, aims this object along that camera's view
 * of its target and keeps it on that line at its current distance from target. Once the camera is
 * disabled, restores the pose recorded in Awake.
 */
using UnityEngine;

[System.Serializable]
public class FollowControllableCamera : MonoBehaviour
{
	public GameObject target;
	public kCameraControl followedCamera;
	
	private bool following;
	private Vector3 originalPosition;
	private Quaternion originalRotation;

	public void Awake()
	{
		originalPosition = transform.position;
		originalRotation = transform.rotation;
	}

	public void Update()
	{
		if (followedCamera && followedCamera.GetComponent<Camera>().enabled)
		{
			if (!following)
				following = true;

			transform.rotation = Quaternion.LookRotation(followedCamera.target.transform.position - followedCamera.transform.position);
			// Rotating -forward gives the backward direction, so the object sits behind target at
			// an unchanged distance.
			transform.position = target.transform.position + transform.rotation * -Vector3.forward * Vector3.Distance(target.transform.position, transform.position);
		}

		if (followedCamera && !followedCamera.GetComponent<Camera>().enabled && following)
		{
			following = false;
			transform.position = originalPosition;
			transform.rotation = originalRotation;
		}
	}
}
