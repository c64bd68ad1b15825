using UnityEngine;

/// <summary>
/// Spins a wheel about its x axis at speedRot degrees a second times the factor given; a negative
/// factor turns it backwards.
/// </summary>
public class WheelRotation : MonoBehaviour {

	public float speedRot = 720f;
	float factor;

	public void EnableRotation(float speed){
		factor = speed;
	}

	public void DisableRotation(){
		factor = 0;
	}

	void Update(){
		if(factor != 0) transform.Rotate(Vector3.right * speedRot * factor * Time.deltaTime);
	}
}
