/*
 * Drives a shared coin yaw. When an Item enters this trigger, it restarts the item's rotate and
 * scale effects, at most once per 10 seconds per item via detectedTime.
 */
using UnityEngine;

public class CoinRotation : MonoBehaviour {

	static Vector3 coinRotation;
	float t = 0, tSpeed = 0.008f;
	
	void OnTriggerEnter(Collider col){

		if(col.tag == "Item" && Time.time - col.GetComponent<Item>().detectedTime > 10f){
			
			Item it = col.GetComponent<Item>();
			it.detectedTime = Time.time;
			
			if(it.itemRotate){
				it.ItemInitRotate();
			}
			
			if(it.itemBackRotate){
				it.ItemBackInitRotate();
			}

			if(it.itemBackScale){
				it.ItemBackInitScale();
			}
		}
	}

	void Update(){
		// Adding 0.008 a frame and wrapping gives one 0 to 360 degree turn every 126 frames.
		if(t < 1){
			t += tSpeed;
		}else{
			t = 0;
		}

		coinRotation = Vector3.Lerp(new Vector3(0, 0, 0), new Vector3(0, 360, 0), t);
	}

	public static Vector3 GetCoinRotation(){
		return coinRotation;
	}
}
