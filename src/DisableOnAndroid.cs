using UnityEngine;

public class DisableOnAndroid : MonoBehaviour {



	// Use this for initialization
	void Start () {
		// Deactivates its object as soon as it starts, whatever the platform.
		this.gameObject.SetActive(false);
	}

}
