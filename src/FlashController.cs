/*
 * About every 0.01 seconds, switches all flashes off and may light one random flash.
 */
using UnityEngine;

public class FlashController : MonoBehaviour {
	
	public GameObject[] flashes;

	private float elapsedTime=0;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if( elapsedTime >= 0.01f){
			for(int i=0;i<flashes.Length;i++){
				if(flashes[i].activeInHierarchy){
					flashes[i].SetActive(false);
				}
			}
			int r = Random.Range(0,flashes.Length);
			if(flashes[r].activeInHierarchy){
				flashes[r].SetActive(false);
			}else{
				// Integer Random.Range(0,5) yields 0–4, so the chosen flash lights with a 2-in-5
				// chance.
				if(Random.Range(0,5)>=3)
					flashes[r].SetActive(true);
			}
			elapsedTime = 0;
		}else{
			elapsedTime+=Time.deltaTime;
		}
	}
}
