/*
 * Keeps this button's collider disabled until PatternSystem reports loading is complete.
 */
using UnityEngine;

public class GUIButton : MonoBehaviour {

	private bool init = false;

	// Use this for initialization
	void Start () {
		transform.GetComponent<Collider>().enabled = false;
	}

	void Update()
	{
		if(!init && PatternSystem.instance.GetLoadingComplete()){
			transform.GetComponent<Collider>().enabled = true;
			// The flag makes the enable happen only once.
			init = true;
		}
	}
}
