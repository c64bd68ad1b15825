/*
 * Plays the horn once when a player or random enemy is within 15 units, fully behind the parent
 * Item on z, and in its lane. OnEnable re-arms it for reuse.
 */
using UnityEngine;

public class BusHorn : MonoBehaviour {

	AudioSource claxon;
	Item item;
	bool claxonSound = false;
	float distOn = 15f;

	// Use this for initialization
	void Start () {
		claxon = transform.GetComponent<AudioSource>();
		if(claxon != null)
			claxonSound = true;

		item = transform.GetComponentInParent<Item>();
	}
	
	// Update is called once per frame
	void Update () {
		if(IsNear() && claxonSound){
			claxon.Play();
			claxonSound = false;
		}
	}

	void OnEnable(){
		claxonSound = true;
	}

	bool IsNear(){
		Controller player = GameController.Instance.GetPlayerController();
		if(player != null){
			Vector3 dist = transform.position - player.transform.position;
			if(dist.magnitude <= distOn){
				// The item's near z face must lie beyond the controller's far z face.
				if(item.GetBoxMin().z > player.GetBoxMax().z){
					if(SameLane(player)){
						return true;
					}
				}
			}
		}

		foreach(ControllerEnemyRandom enemy in GameController.Instance.GetEnemyRandomController()){
			Vector3 dist = transform.position - enemy.transform.position;
			if(dist.magnitude <= distOn){
				if(item.GetBoxMin().z > enemy.GetBoxMax().z){
					if(SameLane(enemy)){
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// True when the controller's max x, min x or centre x lies strictly inside the item's x range;
	/// an item spanning 1 to 3 matches a controller spanning 2.5 to 4.5 through its min x.
	/// </summary>
	bool SameLane(Controller player){
		return (	(player.GetBoxMax().x > item.GetBoxMin().x && player.GetBoxMax().x < item.GetBoxMax().x) ||
					(player.GetBoxMin().x > item.GetBoxMin().x && player.GetBoxMin().x < item.GetBoxMax().x) ||
					(player.transform.position.x > item.GetBoxMin().x && player.transform.position.x < item.GetBoxMax().x));
	}
}
