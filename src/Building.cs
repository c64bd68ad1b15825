/*
 * Manages one reusable road segment. Awake records where its child Items start; Enable activates
 * the segment and, for a Cross segment, picks a stop pattern and enables the items, then gives
 * each atrezo entry a random attribute set that may start moving, flashing or scaling coroutines.
 * Disable deactivates it, puts the items back where they started and stops those coroutines.
 * Update sets the lights by night state once a second, and other code reads and sets the cross
 * fields through the accessor pairs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Building : MonoBehaviour {

	public enum TypeBuilding{Standard, Cross};
	public TypeBuilding typeBuilding;

	/// <summary>
	/// GetComponentsInChildren skips inactive objects by default, so only items active at Awake are
	/// found. The two start arrays below match this one index for index.
	/// </summary>
	private Item[] items;
	private Vector3[] itemsStartPos;
	private Quaternion[] itemsStartRot;

	[HideInInspector]public bool buildingActive;
	[HideInInspector]public int buildIndex;

	//CROSS
	private Transform crossMin;
	/// <summary>
	/// Looked up by child name only for Cross segments; GetCrossMax and GetCrossMin read them.
	/// </summary>
	private Transform crossMax;
	private GameController.CrossStop stop;
	/// <summary>
	/// Per-pass flags cleared by ChooseStop; crashed is cleared by EnableItems instead.
	/// </summary>
	private bool stopRightDone = false;
	private bool stopLeftDone = false;
	private bool crashed = false;
	/// <summary>
	/// The first Item written to each slot stays there until ChooseStop clears it to null.
	/// </summary>
	private Item rightItemToStop;
	private Item leftItemToStop;

	/// <summary>
	/// Each decoration entry is placed from one randomly chosen attr. movingDistPlayer is how far
	/// ahead of the player on z the segment may be while it moves, and movingOdsRangeMax sets its
	/// odds of moving. InitAllAtrezo deactivates iosOnly entries and sets nothing else up for them.
	/// </summary>
	[System.Serializable]public class Atrezo{
		public Transform obj;
		public AtrezoAttrs[] attr;
		public bool iosOnly;
		public bool movingAfterDeath;
		public bool moveAlwaysAtNight;
		public float movingDistPlayer = 40f;
		public int movingOdsRangeMax = 1;
		public bool hideWhenNotMoving;
		public bool addFlyEffect;
		public FlashEffectAttrs addFlashEffect;
		public ScaleEffectAttrs scaleEffect;
		
	}
	public Atrezo[] atrezo;

	/// <summary>
	/// pos and rot (Euler degrees) give the starting local pose. addPos is a world-space step and
	/// addRot a rotation, both applied every frame while moving. Only a non-zero addPos makes an
	/// entry count as moving.
	/// </summary>
	[System.Serializable]public struct AtrezoAttrs{
		public Vector3 pos;
		public Vector3 rot;
		public Vector3 addPos;
		public Vector3 addRot;
	}
	[System.Serializable]public struct FlashEffectAttrs{
		public bool enable;
		public float flashSpeed;
	}
	[System.Serializable]public struct ScaleEffectAttrs{
		public bool enable;
		public Vector3 min;
		public Vector3 max;
		public float inc;
	}
	/// <summary>
	/// Index of the attr chosen for each entry on the last Enable. It is allocated only when
	/// entries exist, and GetAtrezoAttr reads it back.
	/// </summary>
	private int[] randAttr;
	//LIGHTS
	public GameObject[] lights;
	/// <summary>
	/// Starts at zero, so the first light check waits until Time.time passes one second.
	/// </summary>
	private float updateLightT;

	void Awake(){
		items = transform.GetComponentsInChildren<Item>();
		itemsStartPos = new Vector3[items.Length];
		itemsStartRot = new Quaternion[items.Length];
		for(int i = 0; i < items.Length; i++)
		{
			itemsStartPos[i] = items[i].transform.localPosition;
			itemsStartRot[i] = items[i].transform.localRotation;
		}

		if(typeBuilding == TypeBuilding.Cross){
			crossMin = transform.Find("Min");
			crossMax = transform.Find("Max");
		}

		if(atrezo.Length > 0){
			randAttr = new int[atrezo.Length];
		}
	}

	/// <summary>
	/// Only clears the flag and detaches from the parent; the GameObject stays active.
	/// </summary>
	public void Reset(){
		buildingActive = false;
		transform.parent = null;
	}

	public void Enable(){
		gameObject.SetActive(true);
		buildingActive = true;

		if(typeBuilding == TypeBuilding.Cross){
			ChooseStop();
			EnableItems();
		}

		InitAllAtrezo();
		
		// Lights always start off; at night UpdateLights turns them on at its next check, up to a
		// second later.
		LightsOff();
	}

	public void Disable(){
		gameObject.SetActive(false);
		buildingActive = false;

		if(typeBuilding == TypeBuilding.Cross){
			DisableItems();
		}

		ResetAtrezo();

		LightsOff();
	}

	void Update(){
		UpdateLights();
	}

	void InitAllAtrezo(){
		for(int i=0; i < atrezo.Length; i++){
			Atrezo atz = GetAtrezo(i);
			//Inactive
			if(atz.iosOnly){
				atz.obj.gameObject.SetActive(false);
			}else{
				IniAtrezo(i);
			}
		}
	}

	/// <summary>
	/// Entries with an empty attr array skip placement and movement but still get the flash, scale
	/// and animator setup below.
	/// </summary>
	void IniAtrezo(int nAtrezo){
		Atrezo atz = GetAtrezo(nAtrezo);

		if(hasAttributes(atz)){

			randAttr[nAtrezo] = Random.Range(0, atz.attr.Length);
			AtrezoAttrs attr = GetAtrezoAttr(nAtrezo);
			//Set first position and rotation
			InitAtrezoPosRot(atz.obj, attr);
			// Shown again here, since a run that hid it when not moving may have come before.
			atz.obj.gameObject.SetActive(true);
			
			//Moving Atrezo, Move only if i have movingAttrs
			if(IsMovingAtrezo(attr)){

				// Range(0, max) excludes max, so the odds are one in movingOdsRangeMax: the
				// default 1 always moves, 4 moves about one time in four. moveAlwaysAtNight skips
				// the roll at night.
				if(Random.Range(0, atz.movingOdsRangeMax) == 0
				   ||
				   (atz.moveAlwaysAtNight && SettingMaterial.instance.IsNight())){

					atz.obj.gameObject.SetActive(true);
					StartCoroutine("MovingAtrezo", nAtrezo);
				}else{
					if(atz.hideWhenNotMoving){
						atz.obj.gameObject.SetActive(false);
					}else{
						atz.obj.gameObject.SetActive(true);
					}
				}
			}
		}

		//Addtional Movement Effects

		//Flash Effect
		if(atz.addFlashEffect.enable){
			StartCoroutine("FlashingAtrezo", nAtrezo);
		}

		if(atz.scaleEffect.enable){
			StartCoroutine("ScalingAtrezo", nAtrezo);
		}

		//Play a Random mid animation, if the atrezo has an animator
		Animator anim = atz.obj.GetComponent<Animator>();
		if(anim != null){
			// Range(0, 10) yields 0 to 9, so Idle starts at a normalized time between 0.0 and 0.9
			// on every layer.
			float radIni = Random.Range(0, 10)/10f;
			anim.Play("Idle", -1, radIni);
		}
	}

	void InitAtrezoPosRot(Transform obj, AtrezoAttrs attr){
		obj.localPosition = attr.pos;
		obj.localRotation = Quaternion.Euler(attr.rot);
	}

	/// <summary>
	/// Runs every frame until stopped. The entry moves only while a player exists, the player is
	/// alive or movingAfterDeath is set, the segment's z is between 0 and movingDistPlayer ahead of
	/// the player, and the game is not paused. The distance uses this segment's position, and each
	/// step is a fixed amount per frame.
	/// </summary>
	IEnumerator MovingAtrezo(int nAtrezo){
		Atrezo atz = GetAtrezo(nAtrezo);
		AtrezoAttrs attr = GetAtrezoAttr(nAtrezo);
		// Tracks wheel state so WheelRotation on direct children is enabled once when moving
		// starts and disabled once when any condition fails.
		bool moving = false;
		while(true){
			
			if(GameController.Instance.GetPlayerController() != null){

				if(atz.movingAfterDeath == true || GameAttribute.gameAttribute.life > 0){
					
					if((transform.position.z - (GameController.Instance.GetPlayerController().transform.position.z)) > 0){
						
						if((transform.position.z - (GameController.Instance.GetPlayerController().transform.position.z)) < atz.movingDistPlayer){//Distancia
							
							if(GameAttribute.gameAttribute.pause == false){

								Vector3 tras = attr.addPos;
								// Each frame adds a hundredth of the entry's own local height, so
								// the lift compounds: at local y 2 it adds 0.02, and it grows as y
								// rises.
								if(atz.addFlyEffect){
									tras += new Vector3(0, atz.obj.localPosition.y/100f, 0);
								}
								
								atz.obj.Translate(tras, Space.World);	
								atz.obj.Rotate(attr.addRot);

								if(!moving){
									moving = true;
									foreach(Transform child in atz.obj)
									{
										WheelRotation wr = child.GetComponent<WheelRotation>();
										if(wr != null){
											wr.EnableRotation(-1);
										}
									}
								}
							}else{
								if(moving){
									moving = false;
									foreach(Transform child in atz.obj)
									{
										WheelRotation wr = child.GetComponent<WheelRotation>();
										if(wr != null){
											wr.DisableRotation();
										}
									}
								}
							}
						}else{
							if(moving){
								moving = false;
								foreach(Transform child in atz.obj)
								{
									WheelRotation wr = child.GetComponent<WheelRotation>();
									if(wr != null){
										wr.DisableRotation();
									}
								}
							}
						}
					}else{
						if(moving){
							moving = false;
							foreach(Transform child in atz.obj)
							{
								WheelRotation wr = child.GetComponent<WheelRotation>();
								if(wr != null){
									wr.DisableRotation();
								}
							}
						}
					}
				}else{
					if(moving){
						moving = false;
						foreach(Transform child in atz.obj)
						{
							WheelRotation wr = child.GetComponent<WheelRotation>();
							if(wr != null){
								wr.DisableRotation();
							}
						}
					}
				}
			}else{
				if(moving){
					moving = false;
					foreach(Transform child in atz.obj)
					{
						WheelRotation wr = child.GetComponent<WheelRotation>();
						if(wr != null){
							wr.DisableRotation();
						}
					}
				}
			}


			yield return 0;
		}
	}

	/// <summary>
	/// Toggles the renderer every flashSpeed seconds; 0.5 gives half a second shown, then half
	/// hidden. A pause freezes the state, but the timer keeps running on Time.time, so a pause
	/// longer than flashSpeed toggles at once.
	/// </summary>
	IEnumerator FlashingAtrezo(int nAtrezo){
		Atrezo atz = GetAtrezo(nAtrezo);
		GameObject go = atz.obj.gameObject;
		bool flashOn = true;
		float flashTime = Time.time;
		while(true){

			if(GameAttribute.gameAttribute.pause == false){
				if(flashOn){
					//ON
					if(Time.time - flashTime > atz.addFlashEffect.flashSpeed){
						go.GetComponent<Renderer>().enabled = false;
						flashOn = false;
						flashTime = Time.time;
					}else{
						go.GetComponent<Renderer>().enabled = true;
					}
				}else{
					// OFF
					if(Time.time - flashTime > atz.addFlashEffect.flashSpeed){
						go.GetComponent<Renderer>().enabled = true;
						flashOn = true;
						flashTime = Time.time;
					}else{
						go.GetComponent<Renderer>().enabled = false;
					}
				}
			}
			yield return 0;
		}
	}

	/// <summary>
	/// On each fixed update, changes localScale by inc on all three axes, back and forth between
	/// min and max. The bounds are compared by squared length, and the scale snaps to a bound on
	/// reaching it.
	/// </summary>
	IEnumerator ScalingAtrezo(int nAtrezo){
		Atrezo atz = GetAtrezo(nAtrezo);
		GameObject go = atz.obj.gameObject;
		bool scaleUp = true;

		while(true){
			if(GameAttribute.gameAttribute.pause == false){
				if(scaleUp){
					if(go.transform.localScale.sqrMagnitude >= atz.scaleEffect.max.sqrMagnitude){
						go.transform.localScale = atz.scaleEffect.max;
						scaleUp = false;
					}else{
						go.transform.localScale += new Vector3(atz.scaleEffect.inc, atz.scaleEffect.inc, atz.scaleEffect.inc);
					}
				}else{
					if(go.transform.localScale.sqrMagnitude <= atz.scaleEffect.min.sqrMagnitude){
						go.transform.localScale = atz.scaleEffect.min;
						scaleUp = true;
					}else{
						go.transform.localScale -= new Vector3(atz.scaleEffect.inc, atz.scaleEffect.inc, atz.scaleEffect.inc);
					}
				}
			}

			yield return new WaitForFixedUpdate();
		}
	}

	/// <summary>
	/// StopCoroutine with a string stops every coroutine of that name on this behaviour, so the
	/// first pass already stops them all. InitAtrezoPosRot restores the poses on the next Enable.
	/// </summary>
	void ResetAtrezo(){
		for(int i=0; i < atrezo.Length; i++){
			if(hasAttributes(atrezo[i])){
				AtrezoAttrs attr = GetAtrezoAttr(i);
				if(IsMovingAtrezo(attr)){
					StopCoroutine("MovingAtrezo");
				}
			}

			//Addtional Movement Effects
			StopCoroutine("FlashingAtrezo");
			StopCoroutine("ScalingAtrezo");
		}
	}

	Atrezo GetAtrezo(int nAtrezo){
		return atrezo[nAtrezo];
	}

	AtrezoAttrs GetAtrezoAttr(int nAtrezo){
		return atrezo[nAtrezo].attr[randAttr[nAtrezo]];
	}

	bool hasAttributes(Atrezo atz){
		return (atz.attr.Length > 0);
	}

	bool IsMovingAtrezo(AtrezoAttrs attr){
		return attr.addPos != Vector3.zero;
	}

	void UpdateLights(){
		if(lights.Length > 0 && Time.time - updateLightT > 1){
			updateLightT = Time.time;

			if(SettingMaterial.instance.IsNight()){
				LightsOn();
			}else{
				LightsOff();
			}
		}
	}

	void LightsOn(){
		for(int i = 0; i < lights.Length; i++){
			lights[i].SetActive(true);
		}
	}

	void LightsOff(){
		for(int i = 0; i < lights.Length; i++){
			lights[i].SetActive(false);
		}
	}

	void EnableItems(){
		for(int i = 0; i < items.Length; i++){
			items[i].Enable();
		}

		crashed = false;
	}


	void DisableItems(){
		for(int i = 0; i < items.Length; i++){
			items[i].Disable();
			items[i].transform.localPosition = itemsStartPos[i];
			items[i].transform.localRotation = itemsStartRot[i];
		}		
	}

	public Item[] GetItems(){
		return items;
	}

	/// <summary>
	/// Returns whichever child lies farther along z, whatever its name. GetCrossMin returns the
	/// nearer one, both return the Min child on a tie, and Standard segments get Vector3.zero.
	/// </summary>
	public Vector3 GetCrossMax(){
		if(typeBuilding == TypeBuilding.Cross){
			return (crossMax.transform.position.z > crossMin.transform.position.z ? crossMax.transform.position : crossMin.transform.position);
		}
		return Vector3.zero;
	}

	public Vector3 GetCrossMin(){
		if(typeBuilding == TypeBuilding.Cross){
			return (crossMax.transform.position.z < crossMin.transform.position.z ? crossMax.transform.position : crossMin.transform.position);
		}
		return Vector3.zero;
	}

	/// <summary>
	/// With more than one stop and a previous choice, it rerolls until the pick differs from the
	/// last one; a first call or a single stop takes any entry.
	/// </summary>
	public void ChooseStop(){
		if(GameController.Instance.crossStops.Length > 1 && stop != null){
			var aux = stop;
			do{
				stop = GameController.Instance.crossStops[UnityEngine.Random.Range(0, GameController.Instance.crossStops.Length)];
			}while(stop == aux);
		}
		else{
			stop = GameController.Instance.crossStops[UnityEngine.Random.Range(0, GameController.Instance.crossStops.Length)];
		}

		stopRightDone = false;
		stopLeftDone = false;

		rightItemToStop = null;
		leftItemToStop = null;
	}

	public GameController.CrossStop GetStop(){
		return stop;
	}

	public void SetStopRightDone(bool done){
		stopRightDone = done;
	}

	public bool GetStopRightDone(){
		return stopRightDone;
	}

	public void SetStopLeftDone(bool done){
		stopLeftDone = done;
	}

	public bool GetStopLeftDone(){
		return stopLeftDone;
	}

	public void SetCrashed(bool c){
		crashed = c;
	}

	public bool GetCrashed(){
		return crashed;
	}


	public void SetRightItemToStop(Item it){
		if(rightItemToStop == null){
			rightItemToStop = it;
		}
	}

	public Item GetRightItemToStop(){
		return rightItemToStop;
	}

	public void SetLeftItemToStop(Item it){
		if(leftItemToStop == null){
			leftItemToStop = it;
		}
	}

	public Item GetLeftItemToStop(){
		return leftItemToStop;
	}

	/// <summary>
	/// Uses stop[0] as the border index for a right-facing item and stop[1] for a left-facing one.
	/// It then measures from the item's front x to that border in its direction of travel: border
	/// 5, right-facing front at 2 gives 3. If the border is reached or passed, or the gap is 1000
	/// or more, it returns 1000.
	/// </summary>
	private float GetItemToStopDist(Item it){
		//tmStop indica el comienzo del cruce, asi no lo tendran en cuenta los niveles que tienen el cambio de carril en el cruce
		int tmStop = -1;
		if(it.LookRight(this.transform.forward, Vector3.right)){
			tmStop = GetStop().stop[0];
		}
		else if(it.LookLeft(this.transform.forward, Vector3.right)){
			tmStop = GetStop().stop[1];
		}

		float[] borders = GameController.Instance.GetCrossBorders();
		float dist = 1000;
		if(it.LookRight(this.transform.forward, Vector3.right)){
			if(borders[tmStop] - it.GetCrossItemFront().x > 0){
				if((borders[tmStop] - it.GetCrossItemFront().x) < dist){
					dist = borders[tmStop] - it.GetCrossItemFront().x;
				}
			}
		}
		else if(it.LookLeft(this.transform.forward, Vector3.right)){
			if(it.GetCrossItemFront().x - borders[tmStop] > 0){
				if((it.GetCrossItemFront().x - borders[tmStop]) < dist){
					dist = it.GetCrossItemFront().x - borders[tmStop];
				}
			}
		}

		return dist;
	}
}
