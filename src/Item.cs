using UnityEngine;
using System.Collections;

/// <summary>
/// A pickup or obstacle on the road. ItemGet gives its effect to the controller that touched it;
/// every type from Obstacle on is a hit, resolved by the player's shield, boost or side-hit budget.
/// </summary>
public class Item : MonoBehaviour {

	public enum TypeItem{Coin, Bill, Nitro, Magnet, Multiply, JumpDouble, MagicBox, Symbol, Collect,
		TunnelEntrance2L, TunnelEntrance2R,
		Obstacle, Obstacle_Roll, Obstacle_Barricade, Moving_Obstacle, Cross_Moving_Obstacle, Vertical_Obstacle, TunnelWall};
	public TypeItem typeItem;
	public float itemTime = 10f, sprintSpeed = 7f;
	public float moveSpeed = 4f, moveDistance = 40f;
	public bool itemRotate, itemBackRotate, itemBackScale;
	public Transform itemBack;
	[HideInInspector] public bool useAbsorb;
	[HideInInspector] public float detectedTime = -10f;
	[HideInInspector] public string symbol;

	BoxCollider box;
	Ramp[] ramps;
	bool hasFall;
	Building building;
	Vector3 backScale;

	void Awake(){
		box = GetComponent<BoxCollider>();
		ramps = GetComponentsInChildren<Ramp>(true);
		hasFall = GetComponentsInChildren<ObstacleFall>(true).Length > 0;
		building = transform.GetComponentInParent<Building>();
		if(itemBack != null) backScale = itemBack.localScale;
	}

	void Update(){
		// Moving obstacles drive along their forward while the player is up to moveDistance behind;
		// crossing ones halt with their front at the stop border their crossing chose.
		if((typeItem != TypeItem.Moving_Obstacle && typeItem != TypeItem.Cross_Moving_Obstacle) || !GameController.Instance.PlayerIsRunning()) return;
		float dz = transform.position.z - GameController.Instance.GetPlayerController().transform.position.z;
		if(dz < 0 || dz > moveDistance) return;
		if(typeItem == TypeItem.Cross_Moving_Obstacle){
			int[] stop = building.GetStop().stop;
			float[] borders = GameController.Instance.GetCrossBorders();
			float front = GetCrossItemFront().x;
			if(LookRight(building.transform.forward, Vector3.right) ? front >= borders[stop[0]] : front <= borders[stop[1]]) return;
		}
		transform.position += transform.forward * moveSpeed * Time.deltaTime;
	}

	public void ItemGet(Controller c){
		bool player = c.GetType() == typeof(Controller);
		if(typeItem >= TypeItem.Obstacle){
			Hit(c, player);
			return;
		}
		// Enemies only take coins; tunnel entrances are markers, never picked up.
		if(typeItem >= TypeItem.TunnelEntrance2L || (!player && typeItem != TypeItem.Coin)) return;
		if(player){
			switch(typeItem){
			case TypeItem.Coin:
				int n = GameController.Instance.coinsx2 ? 2 : 1;
				GameAttribute.gameAttribute.coin += n;
				Missions.instance.AddCoins(n);
				CoinSoundManager.Instance.PlayGetCoin();
				break;
			case TypeItem.Bill:
				GameAttribute.gameAttribute.bill++;
				Missions.instance.AddBills(1);
				break;
			case TypeItem.Nitro: c.Sprint(sprintSpeed, itemTime); break;
			case TypeItem.Magnet: c.Magnet(itemTime); break;
			case TypeItem.Multiply: c.Multiply(itemTime); break;
			case TypeItem.JumpDouble: c.JumpDouble(itemTime); break;
			case TypeItem.MagicBox:
				GameController.Instance.magicBoxCount++;
				Missions.instance.OnPlayerGetsMagicBox();
				break;
			case TypeItem.Symbol: DailyMission.instance.CompleteSymbol(symbol); break;
			case TypeItem.Collect: CollectMission.instance.Collect(); break;
			}
		}
		Disable();
	}

	void Hit(Controller c, bool player){
		c.hitDir = new Vector3(transform.position.x - c.transform.position.x, 0, transform.position.z - c.transform.position.z).normalized;
		if(!player){
			ControllerEnemyRandom enemy = c as ControllerEnemyRandom;
			if(enemy != null) enemy.Stop();
			return;
		}
		GameAttribute ga = GameAttribute.gameAttribute;
		if(c.PhysicsEnabled() || ga.life <= 0) return;
		// Nitro, impulse or a shield hit (which spends one shield hit) smash road obstacles away;
		// a police car handles its own wreck in its EnemyHit.
		if(c.IsSprintActive() || c.IsImpulseActive() || c.IsShieldActive()){
			if(!c.IsSprintActive() && !c.IsImpulseActive()) c.DecreaseShieldHits();
			if(GetComponent<Controller>() == null){
				ga.ScoreAdd(GameController.Instance.scoreAddObs, "OBSTACLE" + '\n' + "+");
				Disable();
			}
			return;
		}
		// Overlapping by more than 1 unit along z means the car came from the side: it bounces back
		// to its lane and spends a side hit, losing speed while the follower closes in. With no side
		// hit left, or hit head on, the car crashes.
		if(c.GetBoxMax().z - GetBoxMin().z > 1f){
			c.sideHit = true;
			if(--ga.sideHit > 0){
				ga.speed -= GameController.Instance.speedLessSideHit;
				ga.StartSideHitCounter(GameController.Instance.speedLessSideHit, false);
				return;
			}
		}
		RampGround(false);
		ga.life--;
		c.EnablePhysics();
	}

	public IEnumerator UseAbsorb(){
		useAbsorb = true;
		Controller p = GameController.Instance.GetPlayerController();
		float t = 0;
		while(!p.InsideBounds(transform.position)){
			t += Time.deltaTime * 2;
			transform.position = Vector3.Lerp(transform.position, (p.GetBoxMin() + p.GetBoxMax()) / 2, t);
			yield return null;
		}
		useAbsorb = false;
		ItemGet(p);
	}

	public IEnumerator UseAbsorbEnemy(ControllerEnemyRandom enemy){
		useAbsorb = true;
		float t = 0;
		Vector3 target;
		do{
			target = (enemy.GetBoxMin() + enemy.GetBoxMax()) / 2;
			t += Time.deltaTime * 2;
			transform.position = Vector3.Lerp(transform.position, target, t);
			yield return null;
		}while(Vector3.Distance(transform.position, target) > 0.1f);
		Disable();
	}

	public void Enable(){
		gameObject.SetActive(true);
		useAbsorb = false;
		if(itemBack != null) itemBack.localScale = backScale;
	}

	public void Disable(){
		StopAllCoroutines();
		useAbsorb = false;
		PatternSystem.instance.GetActiveObstacles().Remove(gameObject);
		gameObject.SetActive(false);
	}

	public void EnableRampGround(){
		RampGround(true);
	}

	void RampGround(bool on){
		foreach(Ramp r in ramps) r.GetRamp().GetComponent<Collider>().enabled = on;
	}

	public bool IsRamp(){
		return ramps.Length > 0;
	}

	public bool HasObstacleFall(){
		return hasFall;
	}

	/// <summary>
	/// True when the item faces more towards right than along forward or back.
	/// </summary>
	public bool LookRight(Vector3 forward, Vector3 right){
		return Vector3.Dot(transform.forward, right) > Mathf.Abs(Vector3.Dot(transform.forward, forward));
	}

	public bool LookLeft(Vector3 forward, Vector3 right){
		return LookRight(forward, -right);
	}

	public Vector3 GetCrossItemFront(){
		return (GetBoxMin() + GetBoxMax()) / 2 + transform.forward * GetBoxSize().z / 2;
	}

	Vector3 Scaled(Vector3 v){
		Vector3 s = transform.localScale;
		return new Vector3(v.x * s.x, v.y * s.y, v.z * s.z);
	}

	public Vector3 GetBoxCenter(){
		return Scaled(box.center);
	}

	public Vector3 GetBoxSize(){
		return Scaled(box.size);
	}

	public Vector3 GetBoxMax(){
		return box.bounds.max;
	}

	public Vector3 GetBoxMin(){
		return box.bounds.min;
	}

	public void ItemInitRotate(){
		StartCoroutine(Animate(transform, false));
	}

	public void ItemBackInitRotate(){
		StartCoroutine(Animate(itemBack, false));
	}

	public void ItemBackInitScale(){
		StartCoroutine(Animate(itemBack, true));
	}

	/// <summary>
	/// Turns in step with every coin, or pulses the back by up to 20%, until the item is disabled.
	/// </summary>
	IEnumerator Animate(Transform t, bool scale){
		while(true){
			if(scale) t.localScale = backScale * (1 + 0.2f * Mathf.Abs(Mathf.Sin(Time.time * 4)));
			else t.localRotation = Quaternion.Euler(CoinRotation.GetCoinRotation());
			yield return null;
		}
	}
}
