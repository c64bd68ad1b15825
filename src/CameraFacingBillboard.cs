/*
 * Turns the object each frame so its forward axis points at the main camera, keeping world up as
 * up.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
	void Update() 
	{
		transform.LookAt(Camera.main.transform,Vector3.up);
	}
}
