using UnityEngine;

/// <summary>
/// Marks a ramp part: the start trigger (ini), the end trigger (fin) or a platform to drive on
/// after it (groundPlatform). Every part of one ramp points at the same sloped ground, ramp.
/// </summary>
public class Ramp : MonoBehaviour {

	public bool ini, fin, groundPlatform;
	public Transform ramp;
	public bool platformAfterRamp;

	public Transform GetRamp(){
		return ramp;
	}

	public Vector3 GetGroundRampMax(){
		return ramp.GetComponent<Collider>().bounds.max;
	}

	public Vector3 GetGroundRampMin(){
		return ramp.GetComponent<Collider>().bounds.min;
	}

	public Quaternion GetRampRot(){
		return ramp.rotation;
	}

	/// <summary>
	/// The slope mirrored, nose down, for the flight off the ramp.
	/// </summary>
	public Quaternion GetRampInvRot(){
		Vector3 e = ramp.eulerAngles;
		return Quaternion.Euler(-e.x, e.y, -e.z);
	}

	public bool PlatformAfterRamp(){
		return platformAfterRamp;
	}
}
