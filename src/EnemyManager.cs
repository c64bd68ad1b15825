/*
 * Builds pools of enemies at scene start, spawning them at a far-off position and then
 * deactivating them. The pools hold the random enemies, one special enemy and a follower taken
 * from ShopCharacter. Other scripts reach the pools through the static Instance and disable them
 * through DisableEnemies or DisableRandomEnemies. Awake sets the instance and an empty list before
 * any Start, and Start fills the pools.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour {

	[SerializeField]
	private GameObject[] randomEnemyPrefabs;
	[SerializeField]
	private GameObject specialEnemyPrefab;

	[SerializeField]
	private int maxRandomEnemies =3;
	public  int	MaxRandomEnemies { get{ return maxRandomEnemies; }}

	private List<ControllerEnemyRandom> randomEnemies;
	private ControllerEnemyRandom 		specialEnemy;
	private ControllerEnemyFollow 		followerEnemy;
	private bool						randomEnemiesInitialized;

	private static readonly Vector3 	enemyDisabledPosition = new Vector3(-100,-100,-100);
	
	private static EnemyManager instance;
	public static EnemyManager Instance {
		get { return instance; }
	}

	public List<GameObject>	GetAllRandomEnemies()
	{
		List<GameObject> enemies = new List<GameObject>();

		foreach(ControllerEnemyRandom ce in randomEnemies ){
			enemies.Add(ce.gameObject);
		}

		return enemies;
	}

	public ControllerEnemyRandom 	SpecialEnemy{ get{ return specialEnemy; } }
	public GameObject 				SpecialEnemyObject{ get{ return specialEnemy.gameObject; }}

	/// <summary>
	/// Looks the component up again on each access instead of returning the field cached in Start.
	/// </summary>
	public ControllerEnemyFollow 	FollowerEnemy{ get{ return ShopCharacter.instance.enemyFollow.GetComponent<ControllerEnemyFollow>(); }}

	public bool 	RandomEnemiesInitialized { get{ return randomEnemiesInitialized; }}

	public void DisableEnemies()
	{
		// Depends on Start having cached followerEnemy.
		followerEnemy.Disable();
		DisableRandomEnemies();
	}

	public void DisableRandomEnemies()
	{
		foreach( ControllerEnemyRandom c in randomEnemies){
			c.Disable();
		}
		specialEnemy.Disable();
	}

	void Awake ()
	{
		randomEnemiesInitialized 	= false;
		// Created in Awake so that GetAllRandomEnemies returns an empty list, not a null, before
		// Start has run.
		randomEnemies 		= new List<ControllerEnemyRandom>();
		instance 			= this;
	}

	// Use this for initialization
	void Start () {

		followerEnemy 		= ShopCharacter.instance.enemyFollow.GetComponent<ControllerEnemyFollow>();

		initRandomEnemyPull();
		initSpecialEnemy();

		disablePull();
	}
	
	//Initialize the random enemies pull
	private void initRandomEnemyPull()
	{		
		for(int i=0; i<maxRandomEnemies; i++){
			// Prefabs are used in turn: with 3 enemies and 2 prefabs the order is prefab 0, 1, 0.
			GameObject thisEnemy = Instantiate(randomEnemyPrefabs[i%randomEnemyPrefabs.Length],enemyDisabledPosition,Quaternion.identity) as GameObject;
			thisEnemy.name = "EnemyRandom["+i+"]";
			randomEnemies.Add(thisEnemy.GetComponent<ControllerEnemyRandom>());
		}

	}
	
	//Initialize specialEnemy
	private void initSpecialEnemy()
	{
		specialEnemy = (Instantiate(specialEnemyPrefab,enemyDisabledPosition,Quaternion.identity) as GameObject ).GetComponent<ControllerEnemyRandom>();
	}

	//disable all enemies
	void disablePull(){
		// The follower is owned by ShopCharacter but is deactivated here along with the pooled
		// enemies.
		foreach(ControllerEnemyRandom enemy in randomEnemies){
			enemy.gameObject.SetActive(false);
		}
		followerEnemy.gameObject.SetActive(false);
		specialEnemy.gameObject.SetActive(false);
	}
	
}
