/*
 * Each frame while moving, shifts the object along its forward axis, restarting from its initial
 * local position. Enable succeeds with a 3-in-4 chance, because the integer range is 0 to 3.
 * Disable stops and hides the object.
 */
using UnityEngine;

public class TunnelObj2 : MonoBehaviour {
	public float speed;
	public GameObject model;

	Vector3 posIni;
	bool moving;

	// Use this for initialization
	public void Awake () {
		posIni = this.transform.localPosition;
		this.moving = false;
		model.SetActive(false);
	}

	// Update is called once per frame
	public void Update () {
		if(moving)
			transform.Translate(speed * transform.forward, Space.World);
	}

	public void Enable(){
		if(Random.Range(0, 4) < 3){
			this.transform.localPosition = posIni;
			this.moving = true;
			model.SetActive(true);
		}
	}

	public void Disable(){
		this.moving = false;
		model.SetActive(false);
	}

}
