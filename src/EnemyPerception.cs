/*
 * Checks the enemy's z position against the player each physics step and raises events when the
 * enemy is within a minimum distance, beyond a maximum distance, or inside an optional custom
 * range. Checks are off until StartBehaviour, which caches the player and clears the custom range;
 * StopBehaviour turns them off again. Each event fires on every fixed step while its condition
 * holds, not just once.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyPerception : MonoBehaviour {

	[SerializeField]
	private float minimunDistanceToPlayer;	
	[SerializeField]
	private float maximunDistanceToPlayer;	

	public float MinimunDistanceToPlayer{ 
		get{ return minimunDistanceToPlayer; }
		set{ minimunDistanceToPlayer = value; }
	}

	//special perceptions
	private Controller player;
	private bool behavoiurStarted =false;

	//the enemy reached the range between player and minimun distance to player(in z)
	public event EnemyReachedMinimunDistanceToPlayerEventHandler OnEnemyReachedMinimunDistanceToPlayer;
	public delegate void EnemyReachedMinimunDistanceToPlayerEventHandler();

	public float MaximunDistanceToPlayer{ 
		get{ return maximunDistanceToPlayer; }
		set{ maximunDistanceToPlayer = value; }
	}

	public event EnemyReachedMinimunDistanceToPlayerEventHandler OnEnemyReachedMaximunDistanceToPlayer;
	public delegate void EnemyReachedMaximunDistanceToPlayerEventHandler();

	/// <summary>
	/// The pair (0,0) means no custom range is set.
	/// </summary>
	private KeyValuePair<float,float> customRange;
	public event EnemyIsInCustomRangeEventHandler OnEnemyIsInCustomRange;
	public delegate void EnemyIsInCustomRangeEventHandler();
	
	public void setCustomRange(float minDistance, float maxDistance )
	{
		customRange = new KeyValuePair<float, float>(minDistance,maxDistance);
	}

	public void removeCustomRange()
	{
		customRange = new KeyValuePair<float, float>(0,0);
	}

	// Use this for initialization
	public void StartBehaviour () {
		removeCustomRange();
		behavoiurStarted = true;
		// FixedUpdate dereferences player, so StartBehaviour must run first.
		player = GameController.Instance.GetPlayerController();
	}
	
	public void StopBehaviour () {
		behavoiurStarted = false;
	}


	void FixedUpdate () {

		if(!behavoiurStarted) return;
		
		// Example: with the player at z 10 and a minimum of 5, this fires while the enemy is at z
		// 15 or less.
		if( this.transform.position.z <= player.transform.position.z+minimunDistanceToPlayer ){
			if( OnEnemyReachedMinimunDistanceToPlayer != null){
				OnEnemyReachedMinimunDistanceToPlayer();
			}
		}

		if( this.transform.position.z >= player.transform.position.z+maximunDistanceToPlayer ){
			if(OnEnemyReachedMaximunDistanceToPlayer != null){
				OnEnemyReachedMaximunDistanceToPlayer();
			}
		}

		checkCustomRange();
	}

	private void checkCustomRange()
	{
		// A range of (0,0) is the "none" marker, so a real range from 0 to 0 can't be requested.
		if( customRange.Key == 0 && customRange.Value == 0 )
			return;

		// Both bounds are inclusive. With the player at z 10 and range (5,20), an enemy at z 18
		// fires (15 ≤ 18 ≤ 30) and one at z 12 does not.
		if( player.transform.position.z + customRange.Key <= this.transform.position.z){ //Check if player took the minimun distance to the player
			if( player.transform.position.z + customRange.Value >= this.transform.position.z){ //Check if the player took the maximun distance to the player
				if(OnEnemyIsInCustomRange !=null){
					OnEnemyIsInCustomRange();
				}
			}

		}
	}
}
