/*
 * Removes its game object once the player is more than 5 units ahead in z. The same happens on the
 * save-me, play and game-finished events.
 */
using UnityEngine;

public class DestroyWhenPlayerPasses : MonoBehaviour {


	// Use this for initialization
	void OnEnable () {
		GameController.Instance.OnPlayerUsedSaveMe	+= 	new GameController.PlayerUsedSaveMeEventHandler(destroySelf);
		GameController.Instance.OnPlay				+= 	new GameController.StartRaceEventHandler(destroySelf);
		GameController.Instance.OnGameFinished		+= 	new GameController.GameFinishedEventHandler(destroySelf);
	
	}
	
	void OnDisable () {
		// A new delegate for the same target and method compares equal, so these lines do
		// unsubscribe. A destroyed object then stops receiving the events.
		GameController.Instance.OnPlayerUsedSaveMe	-= 	new GameController.PlayerUsedSaveMeEventHandler(destroySelf);
		GameController.Instance.OnPlay				-= 	new GameController.StartRaceEventHandler(destroySelf);
		GameController.Instance.OnGameFinished		-= 	new GameController.GameFinishedEventHandler(destroySelf);
	}
	
	void FixedUpdate () {
		if( GameController.Instance.GetPlayerController()!= null ){
			// Example: an object at z 100 is destroyed once the player passes z 105.
			if( GameController.Instance.GetPlayerController().transform.position.z > this.transform.position.z + 5f ){
				destroySelf();
			}
		}
	}
	
	void destroySelf()
	{
		Destroy(this.gameObject);
	}
}
