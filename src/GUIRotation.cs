/*
 * Spins the object about Z by speed degrees each frame, so the spin rate varies with frame rate.
 */
using UnityEngine;

public class GUIRotation : MonoBehaviour {

	public float speed = 1;

	void Start () {
	
	}

	void Update () {
		
		transform.Rotate (0,0,speed);
	}

}
