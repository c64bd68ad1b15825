/*
 * Sets isCollision once the player given to SetPlayer reaches or passes this object on z; nothing
 * here clears it.
 */
using UnityEngine;

public class ColliderSpawnCheck : MonoBehaviour{

	public bool isCollision = false;
	public GameObject headParent;
	public string nameColliderHit;
	public bool checkByName;
	public bool checkByTag;
	public float nextPos = 0;


	private GameObject player;

	public static ColliderSpawnCheck instance;

	void Awake(){
		instance = this;
	}

	public void SetPlayer(GameObject pl){
		player = pl;
	}

	public void Update(){
		if(player != null){
			if(player.transform.position.z >= transform.position.z){
				isCollision = true;
			}
		}

	}
}
