/*
 * Spins the object every frame about its local X, Y or Z axis, chosen in rotationAxis, at
 * rotationSpeed degrees per second.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour {
	public enum Axis { X, Y, Z };
	public Axis rotationAxis = Axis.Y;
	public float rotationSpeed = 1;
	
	void Update () {
		if (rotationAxis == Axis.X) {
			transform.Rotate(new Vector3(1,0,0), rotationSpeed*Time.deltaTime);
		}
		else if (rotationAxis == Axis.Y) {
			transform.Rotate (new Vector3(0,1,0), rotationSpeed*Time.deltaTime);
		}
		else if (rotationAxis == Axis.Z) {
			transform.Rotate (new Vector3(0,0,1), rotationSpeed*Time.deltaTime);
		}
	}
}
