/*
 * Holds a rotation vector, 25 on X by default, for other components to read.
 */
using UnityEngine;

public class ObstacleFall : MonoBehaviour {
	
	public Vector3 fallRot = new Vector3(25f, 0f,0);

}
