/*
 * Drives one lane-based runner on a three-lane road: a coroutine loop, started once GameController
 * reports it is initialized, reads key or touch input, steers between the lanes, handles jumps,
 * ramps and drops off obstacles, and moves the transform each frame. Trigger callbacks put items,
 * ramps, enemy contacts and tunnel state into shared fields, and the loop reads those fields on
 * its next pass. Each timed power-up (sprint, magnet, double jump, multiply, impulse, shield) runs
 * its own countdown coroutine; most of them are restarted by name when picked up again. When life
 * reaches zero or the body falls below y -5, the loop ends and Dead turns on rigidbody physics,
 * knocks the body back, then runs the save-me countdown or the tutorial path.
 * ControllerEnemyRandom and ControllerEnemyFollow derive from this class, and exact-type checks
 * keep scoring, some sounds and follower input for the plain Controller only.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Controller : MonoBehaviour
{
	/// <summary>
	/// The lane the body is in or steering toward. Null means no lane; centerOnLane uses it as "no
	/// snap pending".
	/// </summary>
	public enum Position
	{
		Middle,
		Left,
		Right,
		Null,
	}
	/// <summary>
	/// The single input acted on in a frame. Null means no input this frame.
	/// </summary>
	public enum DirectionInput
	{
		Null,
		Left,
		Right,
		Up, 
		Down,
	}
		
	public delegate void PlayerDeadEventHandler();
	/// <summary>
	/// Starts with an empty delegate, so invoking it never throws for lack of subscribers. Dead
	/// raises it before anything else runs.
	/// </summary>
	public event PlayerDeadEventHandler OnPlayerDead = delegate {};
	
	public delegate void EnterTunnelEventHandler();
	/// <summary>
	/// Raised from OnTriggerStay, so it fires on every physics step spent inside a layer-18
	/// trigger, not only once on entry.
	/// </summary>
	public event EnterTunnelEventHandler OnEnterTunnel = delegate {};

	public CoinRotation coinRotate;
	public GameObject magnet;
	public float gravity, jumpValue;
	public float speedMove = 5.0f;
	public LayerMask groundMask;
	public LayerMask itemMask;
	public LayerMask itemPlayerMask;

	/// <summary>
	/// Jump state. isDoubleJump allows one extra take-off in the air while the double-jump pickup
	/// lasts. A set isRoll cancels a pending obstacle fall.
	/// </summary>
	[HideInInspector] public bool isRoll = false, isJump = false, isDoubleJump = false;
	bool isMultiply = false, isShield = false;
	/// <summary>
	/// Set by JumpSeccond and cleared by JumpStart, which limits the extra take-off to one per
	/// jump.
	/// </summary>
	bool isJumpSeccond = false;
	/// <summary>
	/// Remaining hits the shield can absorb. CancelShield ends the shield when this reaches zero or
	/// its time runs out.
	/// </summary>
	int shieldHits = 0;
	bool isFullMultiply = false;
	bool isImpulse = false;
	/// <summary>
	/// Set from outside this file. CheckSideCollision reads it through IsSideCollision and clears
	/// it after acting on it.
	/// </summary>
	[HideInInspector] public bool sideHit = false;
	/// <summary>
	/// EnablePhysics pushes the body against this direction when it is knocked out.
	/// </summary>
	[HideInInspector] public Vector3 hitDir;
	/// <summary>
	/// Remaining seconds of each timed effect. Each Cancel coroutine counts its value down only
	/// while the game is unpaused and playing. A value above zero marks sprint, magnet and impulse
	/// as active.
	/// </summary>
	[HideInInspector] public float timeSprint = 0, timeMagnet = 0, timeMultiply = 0, timeJump = 0, 
	timeImpulse = 0, timeShield = 0;
    bool activeInput = false;
    Vector3 moveDir = Vector3.zero;
    /// <summary>
    /// The reset position is far off-screen, so after ResetTap the distance to any real touch is
    /// above doubleTapMagnitude and no double tap can be reported.
    /// </summary>
    Vector2 currentPos, tapPos, tapPosAnt, tapPosReset = new Vector3(-10000, -10000, -10000);
    /// <summary>
    /// Two taps count as a double tap when they land within 0.3 s and 50 pixels of each other.
    /// </summary>
    float tapTime = 0, doubleTapDuration = 0.3f, doubleTapMagnitude = 50;
	float speedRotLane = 12f;
    
	public bool keyInput = false, touchInput = false;
	/// <summary>
	/// The finger that held touch slot 0 last frame. If a different finger takes that slot, swipes
	/// are ignored.
	/// </summary>
	int fingerID;

	/// <summary>
	/// The target lane. CheckLane moves the actual x toward it over several frames.
	/// </summary>
	protected Position positionStand = Position.Middle;
	protected DirectionInput directInput = DirectionInput.Null;
	/// <summary>
	/// Sideways velocity set by CheckLane and added to the movement in MoveForward.
	/// </summary>
	protected Vector3 direction;

	Vector3 currectPosCharacter;
	/// <summary>
	/// The ramp from the last ramp trigger. OnTriggerEnter compares ramp positions so the same ramp
	/// does not trigger again.
	/// </summary>
	Ramp ramp;
	/// <summary>
	/// Ramp phases: rampIn while climbing, rampOut once past the top. The platform flags choose
	/// which branch of UpdateRampOut runs.
	/// </summary>
	bool rampIn = false, rampOut = false, rampPlatformIn = false, rampPlatformOut = false;
	Quaternion currRot, newRot;
	/// <summary>
	/// tFall is the 0-to-1 slerp parameter between currRot and newRot. tParab is the elapsed
	/// parabola time used by ParabolicMove.
	/// </summary>
	float tFall = 0, tParab = 0;
	/// <summary>
	/// Extra velocity from a parabolic fall. While it is non-zero, MoveForward applies no regular
	/// gravity.
	/// </summary>
	Vector3 parabDir = Vector3.zero;
	bool jumpedOffRamp = false, passedPlatform = false, jumpedPlatform = false, rampCancel = false,
	obstacleFall = false;

	BoxCollider box;
	protected Transform model, shadow;
	float shadowAlpha;
	/// <summary>
	/// changeLane1Half covers the first half of a lane move and changeLane2Half the second half.
	/// changeLaneDetected is set only in the frame a switch is issued.
	/// </summary>
	bool changeLane1Half = false, changeLane2Half = false, changeLaneDetected = false;
	WheelRotation[] wheels;
	public Vector3 torqueMagSkid;
	protected Vector3 iniShadowPos;
	protected Quaternion iniShadowRot;
	protected string enemyHit;
	/// <summary>
	/// Together with enemyHit, used for a 0.1 s debounce of repeated contacts with the same enemy.
	/// </summary>
	protected float enemyHitTime;
	/// <summary>
	/// The last Item trigger touched. CheckSideCollision checks it for tunnel walls, and
	/// DisablePhysics calls back into it.
	/// </summary>
	protected Transform obstacleHit;
	[HideInInspector]
	public ParticlesSystem particles;
	
	
	/// <summary>
	/// Cached by UpdateGroundInfo from Update. It holds nullFloat when neither ground ray hits
	/// anything.
	/// </summary>
	float groundHeight;
	Transform ground;
	bool isTunnel;
	Item.TypeItem tunnelType;
	public GameObject policeLights;
	public GameObject[] headLights;
	public float headLightsOff;
	public float headLightsOn = 1f;
	/// <summary>
	/// The current phase of the headlight blink in UpdateHeadLights.
	/// </summary>
	bool isHeadLightsOn = true;
	public GameObject pilot;
	public GameObject[] money;
	float headLightsTime;
	protected float updateLightT;
	Renderer[] renderers;
	AudioSource audioSourceComponent;
	float volumeRun;
	AnimatorController animatorController;
	bool quickGround = false;
	/// <summary>
	/// Quick ground lengthens the grounded ray by 0.4 instead of 0.1, so a fast drop counts as
	/// landed sooner.
	/// </summary>
	float defaultGroundOffset = 0.1f, quickGroundGroundOffset = 0.4f;
	float currentGroundOffset;
	float fallHeigh = 0;
	Vector3 nitroPos;
	/// <summary>
	/// The model's local rotation at Awake. Reset restores it, and Sprint tilts the model relative
	/// to it.
	/// </summary>
	Vector3 playerRotation;
	/// <summary>
	/// After a side hit corrects the lane, input is locked until the body reaches a lane or
	/// countDeleyInput reaches one second.
	/// </summary>
	bool checkSideCollision;
	float countDeleyInput;

	public float forceMagDefault = 0.5f;
	public float forceMagAir = 3.0f;
	/// <summary>
	/// Sentinel for "no ground found", compared against GetGroundHeight before snapping to the
	/// ground.
	/// </summary>
	protected float nullFloat = -1000000;
	/// <summary>
	/// Knock-out impulse and torque scales for EnablePhysics. They start at 1.0 and (5,0,2); Reset
	/// and DisablePhysics set them back to the public defaults.
	/// </summary>
	protected float forceMag = 1.0f;
	protected Vector3 torqueMag = new Vector3(5.0f, 0.0f, 2.0f);
	public Vector3 torqueMagDefault = new Vector3(2.5f, 0.0f, 1.0f);

	/// <summary>
	/// Rate factors for ParabJump. They scale both how fast the parabola time runs and how fast the
	/// body tilts.
	/// </summary>
	public float parabolicJumpRampToGround = 1.0f;
	public float parabolicJumpRampToPlatform = 2.0f;
	public float parabolicJumpPlatformToGround = 2.0f;
	
	float animationSpeed = 1;
	
	/// <summary>
	/// InitModel must run first, because renderers, the shadow and playerRotation are all read from
	/// the model it finds.
	/// </summary>
	void Awake()
	{
		InitModel();

		if (magnet != null)
			magnet.SetActive(false);

		currentGroundOffset = defaultGroundOffset;

		particles = GetComponent<ParticlesSystem>();

		TurnPoliceLightsOff();
		TurnHeadLightsOn();
		animatorController = GetComponent<AnimatorController>();
		audioSourceComponent = GetComponent<AudioSource>();
		// Only the exact Controller type records its starting volume; JumpEnd restores the volume
		// to this value.
		if (GetType() == typeof(Controller))
		{
			volumeRun = GetAudioSourceComponent().volume;
		}

		renderers = model.GetComponentsInChildren<Renderer>();

		playerRotation = GetModel().transform.localRotation.eulerAngles;

		keyInput = false;
		touchInput = true;
	}
	
	/// <summary>
	/// Sorts trigger entries by tag. Ramps are ignored in the middle of a lane change or once
	/// physics is on.
	/// </summary>
	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Item")
		{
			obstacleHit = col.transform;
			GetItem(col.GetComponent<Item>());
		}
		else if (col.tag == "Ramp" && !changeLane1Half && !changeLaneDetected && !PhysicsEnabled())
		{
			if(col.GetComponent<Ramp>().ini)
			{
				// A start trigger with the same ramp position as the current ramp is ignored, so
				// the climb is not restarted.
				if(ramp == null || ramp.GetRamp().position != col.GetComponent<Ramp>().GetRamp().position)
				{
					TriggerRampIn(col.GetComponent<Ramp>());
				}
			}
			else if(col.GetComponent<Ramp>().fin)
			{
				// An end trigger is ignored only when it belongs to the current ramp and the body
				// is already in rampOut.
				if(ramp == null || !(ramp.GetRamp().position == col.GetComponent<Ramp>().GetRamp().position &&
				       rampOut))
				{
					TriggerRampOut(col.GetComponent<Ramp>());
				}
			}
		}
		else if (col.tag == "Player" || col.tag =="Enemy")
		{
			// Debounce: a second contact with the same name within 0.1 s is dropped, for example
			// at 5.00 s and 5.05 s. A contact with a different name always passes.
			if(Time.time - enemyHitTime > 0.1f || enemyHit != col.transform.name)
			{
				enemyHit = col.transform.name;
				enemyHitTime = Time.time;
				EnemyHit(col.transform);
			}
		}
	}	

	/// <summary>
	/// Runs every physics step while overlapping. Contact with a running random enemy calls
	/// EnemyHit each step, without the debounce used on entry.
	/// </summary>
	void OnTriggerStay(Collider col)
	{
		ControllerEnemyRandom cer = col.GetComponent<ControllerEnemyRandom>();
		if(GetType() == typeof(Controller) && cer != null)
		{
			if(cer.IsRunning())
			{
				enemyHit = col.transform.name;
				enemyHitTime = Time.time;
				EnemyHit(col.transform);
			}
		}

		if (col.gameObject.layer == 18)
		{
			isTunnel = true;
			// The tunnel kind is read from the Item on the trigger's grandparent. CheckLane uses
			// it to block or force lane moves.
			tunnelType = col.transform.parent.parent.GetComponent<Item>().typeItem;
			OnEnterTunnel();
		}
		else if (col.gameObject.layer == 19)
		{
			isTunnel = false;
		}

		// A layer-31 trigger named "1" or "2" calls the matching GameController beginning step on
		// every stay.
		if (col.gameObject.layer == 31)
		{
			if (col.name == "1")
			{
				GameController.Instance.BeginningStep1();
			}
			else if (col.name == "2")
			{
				GameController.Instance.BeginningStep2();
			}
		}
	}
	
	/// <summary>
	/// Leaving an ObstacleFall trigger, for example at the edge of an obstacle's top, starts a fall
	/// unless physics is on.
	/// </summary>
	void OnTriggerExit(Collider col)
	{
		if (col.GetComponent<ObstacleFall>() != null && !PhysicsEnabled())
		{
			ObstacleFall(col.GetComponent<ObstacleFall>());
		}
	}

	public void TriggerRampIn(Ramp r)
	{
		ramp = r;
		RampIn();
	}

	public void TriggerRampOut(Ramp r)
	{
		ramp = r;
		RampOut();
	}

	/// <summary>
	/// True when there is no ramp, or when the body is past the ground ramp's far z or outside its
	/// x range.
	/// </summary>
	bool PassedGroundRamp()
	{
		if (ramp == null)
		{
			return true;
		}

		if(transform.position.z > ramp.GetGroundRampMax().z || transform.position.x > ramp.GetGroundRampMax().x ||  
			transform.position.x < ramp.GetGroundRampMin().x)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Clears the item's absorb flag and stops every coroutine on that item, then hands this
	/// controller to ItemGet.
	/// </summary>
	protected virtual void GetItem(Item it)
	{
		if (it.useAbsorb)
		{
			it.useAbsorb = false;
			it.StopAllCoroutines();
		}

        it.ItemGet(this);
	}
	
	/// <summary>
	/// Only the exact Controller type is activated and started here.
	/// </summary>
	public void InitPlayer()
	{
		if(GetType() == typeof(Controller))
		{
			enabled = true;
			gameObject.SetActive (true);
			StartRace();
		}
	}

	void StartRace()
	{
		ResetShadow();
		UpdateSpeed();
		
		if (magnet != null)
		{
			magnet.SetActive(false);
		}

		if (GetComponent<AudioSource>() != null)
		{
			GetComponent<AudioSource>().enabled = true;
		}

		TurnPoliceLightsOff();
		TurnHeadLightsOn();
		directInput = DirectionInput.Null;
		
		// Only these two exact types start WaitStart from here.
		if(GetType() == typeof(Controller) || GetType() == typeof(ControllerEnemyFollow))
		{
			StartCoroutine(WaitStart());
		}
	}
	
	/// <summary>
	/// Order matters: the wheel and shadow searches run under the model, and the shadow's starting
	/// local pose is saved for ResetShadow.
	/// </summary>
	public void InitModel()
	{
		model 	= GetModel();
		shadow 	= GetShadow();
		box 	= GetComponent<BoxCollider>();
		wheels 	= model.GetComponentsInChildren<WheelRotation>(true);
		iniShadowPos = shadow.transform.localPosition;
		iniShadowRot = shadow.transform.localRotation;
	}

	public void ResetShadow()
	{
		shadow.localPosition = iniShadowPos;
		shadow.localRotation = iniShadowRot;
		shadow.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Puts the body back at the save-me start x and z at height 0.1 and clears all movement and
	/// ramp state.
	/// </summary>
	public void Reset()
	{
		transform.position = new Vector3(GameController.Instance.posStartSaveMe.x, 0.1f, GameController.Instance.posStartSaveMe.z);
		model.transform.localRotation = Quaternion.Euler(playerRotation);
		forceMag = forceMagDefault;
		torqueMag = torqueMagDefault;
		animationSpeed = 1;
		positionStand = Position.Middle;

		ShopCharacter.instance.ResetAnimation();
		quickGround = false;
		isJump = false;
		isRoll = false;
		isDoubleJump = false;
		isMultiply = false;
		isShield = false;
		isImpulse = false;
		shieldHits = 0;
		obstacleFall = false;
		isTunnel = false;

		if (magnet != null)
		{
			magnet.SetActive(false);
		}

		RampReset();
		ResetShadow();
		// Stops every coroutine on this component, including UpdateAction and the power-up
		// countdowns, so movement resumes only after UpdateAction is started again.
		StopAllCoroutines();
		TurnHeadLightsOn();
	}
	
	/// <summary>
	/// Polls until GameController is initialized. It yields WaitForFixedUpdate while time is frozen
	/// and one frame otherwise, a pattern every coroutine here repeats.
	/// </summary>
	protected IEnumerator WaitStart()
	{
		while(!GameController.Instance.IsInitialized())
		{
			if(Time.timeScale == 0.0f)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}
		
		StartCoroutine(UpdateAction());
	}

	/// <summary>
	/// Refreshes the cached ground hit only while alive, unpaused, playing and with patterns
	/// loaded.
	/// </summary>
	void Update()
	{
		if(GameAttribute.gameAttribute.life > 0 && !GameAttribute.gameAttribute.pause && 
		   GameAttribute.gameAttribute.isPlaying && PatternSystem.instance.GetLoadingComplete())
		{
			UpdateGroundInfo();
		}
	}
	
	/// <summary>
	/// The main per-frame loop. Its order matters: input sets directInput, CheckLane acts on it,
	/// ramp and fall updates adjust rotation and parabDir, and MoveForward applies everything.
	/// </summary>
	public virtual IEnumerator UpdateAction()
	{
		transform.position = new Vector3(transform.position.x, 0.1f, transform.position.z);
		
		while(GameAttribute.gameAttribute.life > 0 && transform.position.y > -5)
		{
			if(!GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying && PatternSystem.instance.GetLoadingComplete())
			{
				UpdateHeadLights();
				// directInput reaches CheckLane only if touchInput is on, because the touch else
				// branch clears it. With touch on, TouchInput can still replace what KeyInput set.
				if(keyInput)
				{
					KeyInput();
				}
				else
				{
					directInput = DirectionInput.Null;
				}
				
				if(touchInput)
				{
					TouchInput();
				}
				else
				{
					directInput = DirectionInput.Null;
				}
				
				CheckLane();
				UpdateRamp();
				UpdateObstacleFall();
				MoveForward();
			}
			
			if(Time.timeScale == 0.0f)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}

		// Started by name once life is zero or the body has dropped below y -5.
		StartCoroutine("Dead");
	}
	
	/// <summary>
	/// Death sequence: notify listeners, stop animation and lights, slide back, enable physics,
	/// show the shadow for two seconds, then either save-me or reset.
	/// </summary>
	IEnumerator Dead()
	{
		if (OnPlayerDead != null)
		{
			OnPlayerDead();
		}


		// Boned characters and random enemies use the animator's death. Others freeze their
		// Animator speeds to zero.
		if (ShopCharacter.instance.charactersWithBones || GetType() == typeof(ControllerEnemyRandom))
		{
			UpdateAnimationSpeed(0);
			animatorController.CharacterDead();
		}
		else
		{
			Animation(0);
		}

		TurnHeadLightsOff();
		
		StartCoroutine(MoveBack());
		StopItems();
		Animation(0);
		
		RampReset();
		
		// Two seconds of shadow updates pass before the save-me prompt appears.
		float waitTime = Time.time + 2;
		
		EnablePhysics();

		GUIController.instance.DisablePauseBtt();

		while(Time.time < waitTime)
		{
			UpdateDeadShadow();
			
			if(Time.timeScale == 0.0f)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}
		
		// In the tutorial, SaveMe is called at once with no countdown.
		if(GameController.Instance.IsDoingTutorial())
		{
			GameController.Instance.SaveMe();
		}
		else
		{
			GUIController.instance.SaveMeOn(GameController.Instance.saveMeTime);
			GameController.Instance.SetWaitTimeSaveMe();
			
			// Counts down until 0.1 s past the save-me deadline and passes the remaining seconds
			// to the GUI each frame.
			while(Time.time < GameController.Instance.GetWaitTimeSaveMe() + 0.1f)
			{
				GUIController.instance.SaveMeUpdate(GameController.Instance.GetWaitTimeSaveMe() - Time.time);
				UpdateDeadShadow();
				
				if(Time.timeScale == 0.0f)
					yield return new WaitForFixedUpdate();
				else
					yield return 0;
			}

			GUIController.instance.SaveMeOff();

			if (GetComponent<AudioSource>() != null)
			{
				GetComponent<AudioSource>().enabled = false;
			}

			// The body returns to kinematic trigger mode before the game resets.
			DisablePhysics();

			GameController.Instance.StartCoroutine(GameController.Instance.ResetGame());
		}
	}
	
	public void EnablePilot()
	{
		pilot.SetActive(true);
		for(int i = 0; i < money.Length; i++)
		{
			money[i].SetActive(true);
		}
	}
	
	public void DisablePilot()
	{
		pilot.SetActive(false);
		for(int i = 0; i < money.Length; i++)
		{
			money[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// Blinks all renderers for 1.3 s: visible for 0.1 s, hidden for 0.1 s, and so on, about six
	/// cycles. It ends with every renderer visible.
	/// </summary>
	public IEnumerator Flashing()
	{
		bool flashOn = true;
		float flashTime = Time.time;
		
		float startTime = Time.time;
		while(Time.time - startTime < 1.3f)
		{
			if(flashOn)
			{
				if(Time.time - flashTime > 0.1f)
				{
					foreach(Renderer rend in renderers)
					{
						rend.enabled = false;
					}
					flashOn = false;
					flashTime = Time.time;
				}
				else
				{
					foreach(Renderer rend in renderers)
					{
						rend.enabled = true;
					}
				}
			}
			else
			{
				if(Time.time - flashTime > 0.1f)
				{
					foreach(Renderer rend in renderers)
					{
						rend.enabled = true;
					}
					flashOn = true;
					flashTime = Time.time;
				}
				else
				{
					foreach(Renderer rend in renderers)
					{
						rend.enabled = false;
					}
				}
			}
			
			yield return 0;
		}
		
		foreach(Renderer rend in renderers)
		{
			rend.enabled = true;
		}
	}
	
	/// <summary>
	/// Hides the shadow while physics is off. While the body tumbles, the shadow stays 0.05 above
	/// the ground with the model's yaw until the model turns upside down, and then it is hidden.
	/// </summary>
	protected void UpdateDeadShadow()
	{
		if(!PhysicsEnabled())
		{
			DisableShadow();
		}
		else 
		{
			if(Vector3.Dot(Vector3.up, model.up) > 0)
			{
				shadow.position = new Vector3(shadow.position.x, GetGroundHeight() + 0.05f, shadow.position.z);
				shadow.rotation = Quaternion.Euler(0, model.eulerAngles.y, 0);
			}
			else
			{
				DisableShadow();
				shadow.gameObject.SetActive(false);				
			}
		}
	}
	
	/// <summary>
	/// Only the exact Controller type checks. For each active obstacle, random enemy and the XL
	/// enemy, it tests the item's position and two points at box center z ± size z / 2.5. Example:
	/// center 0 and size 5 give offsets of +2 and -2. It returns the first match.
	/// </summary>
	public Item ObstacleInsideBounds()
	{
		if(GetType() == typeof(Controller))
		{
			foreach(GameObject obs in PatternSystem.instance.GetActiveObstacles())
			{
				Item it = obs.GetComponent<Item>();
				if (InsideBounds(it.transform.position) || 
					InsideBounds(it.transform.position + new Vector3(0, 0, it.GetBoxCenter().z + it.GetBoxSize().z/2.5f)) ||
					InsideBounds(it.transform.position + new Vector3(0, 0, it.GetBoxCenter().z - it.GetBoxSize().z/2.5f)))
				{
					return it;
				}
			}
			
			foreach(ControllerEnemyRandom cer in GameController.Instance.GetEnemyRandomController())
			{
				Item it = cer.GetComponent<Item>();
				
				if (InsideBounds(it.transform.position) || 
					InsideBounds(it.transform.position + new Vector3(0, 0, it.GetBoxCenter().z + it.GetBoxSize().z/2.5f)) ||
					InsideBounds(it.transform.position + new Vector3(0, 0, it.GetBoxCenter().z - it.GetBoxSize().z/2.5f)))
				{
					return it;
				}
			}
			
			Item itXL = GameController.Instance.GetEnemyRandomControllerXL().GetComponent<Item>();

			if (InsideBounds(itXL.transform.position) || 
				InsideBounds(itXL.transform.position + new Vector3(0, 0, itXL.GetBoxCenter().z + itXL.GetBoxSize().z/2.5f)) ||
				InsideBounds(itXL.transform.position + new Vector3(0, 0, itXL.GetBoxCenter().z - itXL.GetBoxSize().z/2.5f)))
			{
				return itXL;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Tests against the player controller's box bounds, not this instance's own box. The
	/// inequalities are strict, so a point on a face is outside.
	/// </summary>
	public bool InsideBounds(Vector3 pos)
	{
		Controller playerCont = GameController.Instance.GetPlayerController();
		if((pos.x > playerCont.GetBoxMin().x) && (pos.x < playerCont.GetBoxMax().x) &&
		   (pos.y > playerCont.GetBoxMin().y) && (pos.y < playerCont.GetBoxMax().y) &&
		   (pos.z > playerCont.GetBoxMin().z) && (pos.z < playerCont.GetBoxMax().z))
		{
			return true;
		}
		
		return false;	
	}

	/// <summary>
	/// Switches from kinematic trigger to a solid, gravity-driven body and applies a knock-out
	/// impulse and spin.
	/// </summary>
	public void EnablePhysics()
	{
		if(!PhysicsEnabled())
		{
			if(!ShopCharacter.instance.charactersWithBones  || GetType() == typeof(ControllerEnemyRandom) ||
			   GetType() == typeof(ControllerEnemyFollow))
			{
				box.isTrigger = false;
				GetComponent<Rigidbody>().useGravity = true;
				GetComponent<Rigidbody>().isKinematic = false;
				
				
				//REPOSICION SI CHOCA
				float posForce;
				Item it = ObstacleInsideBounds();
				if(it != null)
				{
					// Lifts the body so its box rests on the overlapping item's top. Example: item
					// top 2, center y 0.5, size y 1 gives y = 2 - 0.5 + 0.5 = 2.
					transform.position = new Vector3(transform.position.x, it.GetBoxMax().y - this.GetBoxCenter().y + this.GetBoxSize().y/2, transform.position.z);
					posForce = 3;
				}
				else
				{
					posForce = 1;
				}
				
				// Pushes against hitDir sideways and upward by 3 after a lift or 1 otherwise, then
				// scales by forceMag.
				Vector3 force = new Vector3(-hitDir.x, posForce, -hitDir.z);
				GetComponent<Rigidbody>().AddForce(force * forceMag, ForceMode.Impulse);
				
				int dir = 0;
				// A negative hitDir.x or a yaw above 180° spins one way. Otherwise a positive
				// hitDir.x or a yaw up to 180° spins the other way. Example: yaw 90° with hitDir.x
				// 0 gives +1.
				if(hitDir.x < 0 || transform.eulerAngles.y > 180)
				{
					dir = -1;
				}
				else if(hitDir.x > 0 || transform.eulerAngles.y <= 180)
				{
					dir = 1;
				}
				else
				{
					if((int)Time.time%2  == 0)
					{
						dir = -1;
					}
					else
					{
						dir = 1;
					}
				}
				
				GetComponent<Rigidbody>().AddTorque(torqueMag.x, torqueMag.y, dir * torqueMag.z, ForceMode.Impulse);
			}
		}
	}
	
	/// <summary>
	/// Returns to kinematic trigger mode and restores the default knock-out scales.
	/// </summary>
	public void DisablePhysics()
	{
		if(PhysicsEnabled())
		{
			box.isTrigger = true;
			GetComponent<Rigidbody>().useGravity = false;
			GetComponent<Rigidbody>().isKinematic = true;

			if (obstacleHit != null)
			{
				obstacleHit.GetComponent<Item>().EnableRampGround();
			}


			forceMag = forceMagDefault;
			torqueMag = torqueMagDefault;
		}
	}
	
	/// <summary>
	/// Non-kinematic means physics is active. Many steps use this as a guard.
	/// </summary>
	public bool PhysicsEnabled()
	{
		return !GetComponent<Rigidbody>().isKinematic;
	}
		
	/// <summary>
	/// Eases the body 0.5 units back in z. At 60 fps each frame closes about 3.3% of the gap, so
	/// the gap falls from 0.5 to 0.05 in about 68 frames.
	/// </summary>
	IEnumerator MoveBack()
	{
		float thisZ = transform.position.z - 0.5f;
		bool complete = false;
		while(!complete)
		{
			transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, transform.position.y, thisZ), 2 * Time.deltaTime);
			
			if(transform.position.z - thisZ < 0.05f)
				complete = true;
			
			if(Time.timeScale == 0.0f)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}
		
		if(Time.timeScale == 0.0f)
			yield return new WaitForFixedUpdate();
		else
			yield return 0;
	}
	
	/// <summary>
	/// In the tutorial, speed is slowed near an obstacle unless the step is "jump" and a jump is
	/// already under way. Then the global speed is copied into speedMove.
	/// </summary>
	protected virtual void UpdateSpeed()
	{
		if(GameController.Instance.IsDoingTutorial() && !IsSprintActive())
		{
			if(IsTutorialObstacleNear())	
			{
				if(GameController.Instance.tutorialStep != GameController.Instance.GetTutorialStepInd("jump") || 
				   (GameController.Instance.tutorialStep == GameController.Instance.GetTutorialStepInd("jump") && !isJump))
				{
					GameAttribute.gameAttribute.SlowSpeedTutorial();	
				}
				else
				{
					GameAttribute.gameAttribute.NormalSpeedTutorial();
				}
			}
			else
			{
				GameAttribute.gameAttribute.NormalSpeedTutorial();
			}
		}
		
		speedMove = GameAttribute.gameAttribute.speed;
		animatorController.UpdateSpeed();
	}
	
	/// <summary>
	/// Per-frame motion. On the ground it handles jumps. In the air it handles a drop or the second
	/// jump. Then it builds forward and vertical velocity and moves.
	/// </summary>
	protected void MoveForward()
	{
		UpdateSpeed();

		if (IsGrounded())
		{
			CheckJump();
			quickGround = false;
		}
		else if (directInput == DirectionInput.Down)
		{
			QuickGround();

			// Forwards the input to the follower only when an obstacle lies 1 to 10 units ahead of
			// the box front.
			if (CheckFrontObstacle(transform.position, 10, 1))
			{
				SendInput();
			}
		}
		else if (directInput == DirectionInput.Up && isDoubleJump && isJump && !isJumpSeccond)
		{
			JumpSeccond();
		}
		
		// Resetting z before adding makes z equal speedMove each frame instead of accumulating.
		moveDir.z = 0;
		moveDir += Vector3.forward * speedMove;
		
		// Gravity builds y velocity only while airborne outside a parabolic fall, where parabDir
		// supplies the vertical motion instead.
		if(parabDir == Vector3.zero && !IsGrounded())
		{
			moveDir.y -= gravity * Time.deltaTime;
		}
		
		CheckSideCollision();

		Move ((moveDir + direction + parabDir) * Time.deltaTime);
	}

	/// <summary>
	/// After a side hit, retargets the lane: from a side lane back to Middle if x has not passed
	/// ±1.75 or the hit was a tunnel wall, and from Middle to whichever side x leans past ±0.05.
	/// </summary>
	void CheckSideCollision()
	{

		if (positionStand == Position.Right && IsSideCollision())
		{
			if(transform.position.x < 1.75f || (obstacleHit != null &&
			                                    obstacleHit.GetComponent<Item>().typeItem == Item.TypeItem.TunnelWall))
			{
				if(!checkSideCollision)
				{
					positionStand = Position.Middle;
					checkSideCollision = true;
		            // Takes back the input queued for the follower, since the lane move was
		            // undone.
		            RemoveInput();
				}
			}
			sideHit = false;
		}

		if (positionStand == Position.Left && IsSideCollision())
		{
			if(transform.position.x > -1.75f || (obstacleHit != null &&
			                                     obstacleHit.GetComponent<Item>().typeItem == Item.TypeItem.TunnelWall))
			{
				if(!checkSideCollision)
				{
					positionStand = Position.Middle;
					checkSideCollision = true;
		            RemoveInput();
				}
			}
			sideHit = false;
		}

		if (positionStand == Position.Middle && IsSideCollision())
		{
			if(transform.position.x < -0.05f)
			{
				if(!checkSideCollision)
				{
					positionStand = Position.Left;
					checkSideCollision = true;
		            RemoveInput();
				}
			}
			else if(transform.position.x > 0.05f)
			{
				if(!checkSideCollision)
				{
					positionStand = Position.Right;
					checkSideCollision = true;
		            RemoveInput();
				}
			}
			sideHit = false;
		}

		// The lock lasts one second of accumulated frame time unless CheckLane clears it earlier
		// on reaching a lane.
		if(checkSideCollision)
		{
			countDeleyInput += Time.deltaTime;
			if(countDeleyInput >= 1.0f)
			{
				checkSideCollision = false;
				countDeleyInput = 0;
			}
		}
	}

	/// <summary>
	/// Pushes y velocity down by three jump strengths and lengthens the grounded ray.
	/// </summary>
	void QuickGround()
	{
		moveDir.y -= jumpValue * 3;
		quickGround = true;
	}
	
	/// <summary>
	/// Ends a jump once the body is grounded and falling. It zeroes velocity whenever it is not
	/// jumping or is descending, so vertical speed does not build up on the ground.
	/// </summary>
	void CheckJump()
	{
		if(isJump)	
		{
			if(moveDir.y < 0)
			{
				JumpEnd();
			}
		}
		
		if(!isJump || moveDir.y < 0)	
		{
			moveDir = Vector3.zero;
		}

		if (directInput == DirectionInput.Up)	
		{
			JumpStart();

			if (CheckFrontObstacle(transform.position, 10, 1))
			{
				SendInput();
			}
		}
	}
	
	/// <summary>
	/// The sound plays for the player, and for enemies only within audible distance of the player.
	/// On a ramp, the ramp tilt and any parabola are dropped first.
	/// </summary>
	void JumpStart()
	{
		isJump = true;
		isJumpSeccond = false;

		if(GetType() == typeof(Controller)  || 
		   (transform.position - GameController.Instance.GetPlayerController().transform.position).magnitude < SoundManager.Instance.MaxAudibleEnemyDistance)
		{
			SoundManager.Instance.Play("Jump");
		}		
		
	    if (ShopCharacter.instance.charactersWithBones && animatorController)
	    {
			animatorController.CharacterJump(IsSprintActive() || IsImpulseActive());
			UpdateAnimationSpeed(0);
	    }
		
		if (IsRamp())
		{
			transform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
			currRot = Quaternion.LookRotation(Vector3.forward, Vector3.up);
			newRot = Quaternion.LookRotation(Vector3.forward, Vector3.up);
			parabDir = Vector3.zero;
		}

		DisableShadow();
		moveDir.y += jumpValue;
	}
	
	/// <summary>
	/// Back to running: the run animation plays, the running volume is restored, the body snaps to
	/// the ground, and the tutorial "jump" step is reported.
	/// </summary>
	void JumpEnd()
	{
		if (ShopCharacter.instance.charactersWithBones && animatorController)
		{
			animatorController.CharacterRun();
			UpdateAnimationSpeed(1);
		}
		
		if(GetAudioSourceComponent())
		{
			GetAudioSourceComponent().volume = volumeRun;
		}
		SetCharacterToGround();

		GameController.Instance.TutorialStepDone("jump", "SlideJump");
		
		isJump = false;
	}
	
	void JumpSeccond()
	{
		// One more take-off in the air, once a jump, while the double jump pickup lasts.
		isJumpSeccond = true;
		// Sets rather than adds, so the second take-off ignores the current fall. Example:
		// jumpValue 10 and y -4 give 10.
		moveDir.y = jumpValue;
	}
	
    /// <summary>
    /// Steers toward the lane in positionStand. An input picks a new target lane, then sideways
    /// speed and yaw are driven from x. Lane centers are x = -1.8, 0 and 1.8.
    /// </summary>
    protected void CheckLane()
    {
		// Cleared every frame, so it marks only the frame in which a switch was issued.
		changeLaneDetected = false;
		
		if(positionStand == Position.Middle)
		{
			if (directInput == DirectionInput.Right)
	        {
				// A TunnelEntrance2L tunnel blocks the middle-to-right move. TunnelEntrance2R does
				// the same for the left move below.
				if(!(isTunnel && tunnelType == Item.TypeItem.TunnelEntrance2L))
				{
					SendInput();
					if (IsRamp())
					{
						RampCancel();
					}
					positionStand = Position.Right;
					changeLaneDetected = true;
					
					if(GetType() == typeof(Controller) || 
					   (transform.position - GameController.Instance.GetPlayerController().transform.position).magnitude < SoundManager.Instance.MaxAudibleEnemyDistance)
					{
						SoundManager.Instance.Play("Swap");
					}
					
					if (ShopCharacter.instance.charactersWithBones && !isJump && animatorController)
					{
						animatorController.CharacterSwapRight();
					}
					SendInput();
				}
			}
	        else if (directInput == DirectionInput.Left)
	        {
				if(!(isTunnel && tunnelType == Item.TypeItem.TunnelEntrance2R))
				{
		            SendInput();
					if (IsRamp())
					{
						RampCancel();
					}
		            positionStand = Position.Left;
					changeLaneDetected = true;
					
					if(GetType() == typeof(Controller) || 
					   (transform.position - GameController.Instance.GetPlayerController().transform.position).magnitude < SoundManager.Instance.MaxAudibleEnemyDistance)
					{
						SoundManager.Instance.Play("Swap");
					}

					if (ShopCharacter.instance.charactersWithBones && !isJump && animatorController)
					{
						animatorController.CharacterSwapLeft();
					}
					SendInput();
				}
	        }
			
			
			// t = deltaTime*500 is above 1 whenever a frame takes over 2 ms (about 8.3 at 60 fps),
			// so the lerp clamps and sets the sideways speed to 9 units/s almost at once.
			if(transform.position.x > 0.25f)
			{
				direction = Vector3.Lerp(direction, Vector3.left * 9, Time.deltaTime * 500);
				
				// Beyond 0.9 the body is still near the side lane it left (first half). Inside 0.9
				// it is closing on the middle (second half).
				if(transform.position.x > 0.9f)
				{
					changeLane1Half = true;
					changeLane2Half = false;
				}
				else
				{
					changeLane1Half = false;
					changeLane2Half = true;
				}
			}
			else if(transform.position.x < -0.25f)
			{
				direction = Vector3.Lerp(direction, Vector3.right * 9, Time.deltaTime * 500);
				
				if(transform.position.x < -0.9f)
				{
					changeLane1Half = true;
					changeLane2Half = false;
				}
				else
				{
					changeLane1Half = false;
					changeLane2Half = true;
				}
			}
			else
			{
				if(changeLane2Half && !checkSideCollision) //Recover run anim after colide
				{
					if (ShopCharacter.instance.charactersWithBones && !isJump && animatorController)
					{
						animatorController.CharacterRun();
						UpdateAnimationSpeed(1);
					}
				}

				// Within ±0.25 of center the move is done: sideways speed stops, the lock clears,
				// and the next Move snaps x exactly to 0.
				direction = Vector3.zero;
				checkSideCollision = false;
				centerOnLane = Position.Middle;
				changeLane1Half = false;
				changeLane2Half = false;
			}
			
			// The body yaws 30° toward the move during the first half and straightens during the
			// second half. It is skipped on ramps, where the ramp sets the rotation.
			if(!IsRamp())
			{
				if(transform.position.x > 0.15f)
				{
					if(transform.position.x > 0.9f)
					{
						transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(transform.localRotation.eulerAngles.x, -30, transform.localRotation.eulerAngles.z), speedRotLane * Time.deltaTime);
					}
					else
					{
						transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(transform.localRotation.eulerAngles.x, 0, transform.localRotation.eulerAngles.z), speedRotLane * Time.deltaTime);
					}
				}
				else if(transform.position.x < -0.15f)
				{
					if(transform.position.x < -0.9f)
					{
						transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(transform.localRotation.eulerAngles.x, 30, transform.localRotation.eulerAngles.z), speedRotLane * Time.deltaTime);
					}
					else
					{
						transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(transform.localRotation.eulerAngles.x, 0, transform.localRotation.eulerAngles.z), speedRotLane * Time.deltaTime);
					}
				}
				else
				{
					transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(transform.localRotation.eulerAngles.x, 0, transform.localRotation.eulerAngles.z), speedRotLane * Time.deltaTime);
				}
			}
		}
		else if(positionStand == Position.Left)
		{
			// In the left lane inside a TunnelEntrance2R tunnel, a move to the middle is forced
			// every frame.
			if(isTunnel && tunnelType == Item.TypeItem.TunnelEntrance2R)
			{
				directInput = DirectionInput.Right;
			}
			if (directInput == DirectionInput.Right)
			{
				SendInput();
				if (IsRamp())
				{
					RampCancel();
				}
				positionStand = Position.Middle;
				changeLaneDetected = true;

			    if(GetType() == typeof(Controller)  || 
			   (transform.position - GameController.Instance.GetPlayerController().transform.position).magnitude < SoundManager.Instance.MaxAudibleEnemyDistance)
			    {
			        SoundManager.Instance.Play("Swap");		
			    }
				
				if (ShopCharacter.instance.charactersWithBones && !isJump && animatorController)
				{
					animatorController.CharacterSwapRight();
				}

				SendInput();
			}
			
			// The left lane is reached at x ≤ -1.8. Until then the body moves left at 9 units/s,
			// with the first half above -0.9.
			if(transform.position.x > -1.8f)
			{
				direction = Vector3.Lerp(direction, Vector3.left * 9, Time.deltaTime * 500);
				
				if(transform.position.x > -0.9f)
				{
					changeLane1Half = true;
					changeLane2Half = false;
				}
				else
				{
					changeLane1Half = false;
					changeLane2Half = true;
				}
			}
			else
			{
				if(changeLane2Half && !checkSideCollision) //Recover run anim after colide
				{
					if (ShopCharacter.instance.charactersWithBones && !isJump && animatorController)
					{
						animatorController.CharacterRun();
						UpdateAnimationSpeed(1);
					}
				}

				direction = Vector3.zero;
				checkSideCollision = false;
				centerOnLane = Position.Left;
				changeLane1Half = false;
				changeLane2Half = false;
			}
			
			if(!IsRamp())
			{
				if(transform.position.x > -1.8f)
				{
					if(transform.position.x > -0.9f)
					{
						transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(transform.localRotation.eulerAngles.x, -30, transform.localRotation.eulerAngles.z), speedRotLane * Time.deltaTime);	
					}
					else
					{
						transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(transform.localRotation.eulerAngles.x, 0, transform.localRotation.eulerAngles.z), speedRotLane * Time.deltaTime);
					}
				}
				else
				{
					transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(transform.localRotation.eulerAngles.x, 0, transform.localRotation.eulerAngles.z), speedRotLane * Time.deltaTime);
				}
			}
		}
		else if(positionStand == Position.Right)
		{
			// Mirror of the left-lane case: inside a TunnelEntrance2L tunnel the body is forced
			// back to the middle.
			if(isTunnel && tunnelType == Item.TypeItem.TunnelEntrance2L)
			{
				directInput = DirectionInput.Left;
			}
			if (directInput == DirectionInput.Left)
			{
				SendInput();
				if (IsRamp())
				{
					RampCancel();
				}
				positionStand = Position.Middle;
				changeLaneDetected = true;
				
			    if(GetType() == typeof(Controller)  || 
			   (transform.position - GameController.Instance.GetPlayerController().transform.position).magnitude < SoundManager.Instance.MaxAudibleEnemyDistance)
			    {
			        SoundManager.Instance.Play("Swap");			
			    }
					
				if (ShopCharacter.instance.charactersWithBones && !isJump && animatorController)
				{
					animatorController.CharacterSwapLeft();
				}

				SendInput();
			}
			
			if(transform.position.x < 1.8f)
			{
				direction = Vector3.Lerp(direction, Vector3.right * 9, Time.deltaTime * 500);
				
				if(transform.position.x < 0.9f)
				{
					changeLane1Half = true;
					changeLane2Half = false;
				}
				else
				{
					changeLane1Half = false;
					changeLane2Half = true;
				}
			}
			else
			{
				if(changeLane2Half && !checkSideCollision) //Recover run anim after colide
				{
					if (ShopCharacter.instance.charactersWithBones && !isJump && animatorController)
					{
						animatorController.CharacterRun();
						UpdateAnimationSpeed(1);
					}
				}

				direction = Vector3.zero;
				checkSideCollision = false;
				centerOnLane = Position.Right;
				changeLane1Half = false;
				changeLane2Half = false;
			}

			if(!IsRamp())
			{
				if(transform.position.x < 1.8f)
				{
					if(transform.position.x < 0.9f)
					{
						transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(transform.localRotation.eulerAngles.x, 30, transform.localRotation.eulerAngles.z), speedRotLane * Time.deltaTime);
					}
					else
					{
						transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(transform.localRotation.eulerAngles.x, 0, transform.localRotation.eulerAngles.z), speedRotLane * Time.deltaTime);
					}
				}
				else
				{
					transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(transform.localRotation.eulerAngles.x, 0, transform.localRotation.eulerAngles.z), speedRotLane * Time.deltaTime);
				}
			}
		}
    }
	
	/// <summary>
	/// Any key press arms input. A, D and W each produce one input and disarm, so holding a key
	/// yields a single move until the next press. Q asks for the shield without disarming.
	/// </summary>
	protected void KeyInput()
	{
		if(Input.anyKeyDown)
			activeInput = true;
		
		if(activeInput && !checkSideCollision)
		{
			if(Input.GetKey(KeyCode.A))
			{
				if(positionStand == Position.Middle)
				{
					GameController.Instance.TutorialStepDone("left", "SlideLeft");
				}
				directInput = DirectionInput.Left;
				activeInput = false;
			}
			else if(Input.GetKey(KeyCode.D))
			{
				if(positionStand == Position.Left)
				{
					GameController.Instance.TutorialStepDone("right", "SlideRightx2");
				}
				directInput = DirectionInput.Right;
				activeInput = false;
			}
			
			if(Input.GetKey(KeyCode.Q))
			{
				GUICallbacks.instance.OnClickGPUseShield();

				GameController.Instance.TutorialStepDone("shield", "DoubleTap");
			}
			
			if(Input.GetKey(KeyCode.W))
			{
				directInput = DirectionInput.Up;
				activeInput = false;
			}
		}
		else
		{
			directInput = DirectionInput.Null;
		}
	}

    void ResetTap()
    {
        tapPosAnt = tapPosReset;
        tapPos = tapPosReset;
        tapTime = 0;
    }

	/// <summary>
	/// Handles double taps and swipes on touch slot 0.
	/// </summary>
	protected void TouchInput()
	{
        // More than 0.3 s after the last tap, the tap history is cleared, so a later tap cannot
        // pair with it.
        if (Time.time - tapTime > doubleTapDuration)
        {
            ResetTap();
        }

        if (TouchBegan())
        {
            tapPosAnt = tapPos;
            tapPos = currentPos = Input.GetTouch(0).position;

            activeInput = true;

            // Example: taps at (100,200) and (120,210) within 0.3 s are about 22 pixels apart,
            // under 50, so the shield is used.
            if (Vector2.Distance(tapPos, tapPosAnt) < doubleTapMagnitude)
            {
                GUICallbacks.instance.OnClickGPUseShield();

                GameController.Instance.TutorialStepDone("shield", "DoubleTap");
                ResetTap();
            }
            else
            {
                tapTime = Time.time;
            }
        }

        if(Touching() && !FingerChanged() && !checkSideCollision)
		{
			if(activeInput)
			{
				float tolerance = 15;

				float x = Mathf.Abs(Input.GetTouch(0).position.x - currentPos.x);
				float y = Mathf.Abs(Input.GetTouch(0).position.y - currentPos.y);

				// A horizontal swipe needs more than 15 pixels of x change and either at most 15
				// pixels of y change or x change at least as large. Example: (+20,+30) fails the
				// horizontal test and, with +30 above 15, counts as Up.
				if(Input.GetTouch(0).position.x - currentPos.x > tolerance && (y <= tolerance || x >= y))
				{
					if(positionStand == Position.Left)
					{
						GameController.Instance.TutorialStepDone("right", "SlideRight");
					}

					directInput = DirectionInput.Right;
					activeInput = false;
                    ResetTap();
				}
				else if(Input.GetTouch(0).position.x - currentPos.x < -tolerance && (y <= tolerance || x >= y))
				{
					if(positionStand == Position.Middle)
					{
						GameController.Instance.TutorialStepDone("left", "SlideLeft");
					}
				
					directInput = DirectionInput.Left;
					activeInput = false;
                    ResetTap();
				}
				else if(Input.GetTouch(0).position.y - currentPos.y > tolerance)
				{
					directInput = DirectionInput.Up;
					activeInput = false;
                    ResetTap();
				}
			}
			else
			{
				directInput = DirectionInput.Null;
			}
		}
		
		if(TouchEnded())
		{
			directInput = DirectionInput.Null;
		}
		
		// currentPos updates every frame of contact, so each swipe test measures the movement
		// since the previous frame, not since the touch began.
		if(Touching())
		{
			currentPos = Input.GetTouch(0).position;
			fingerID = Input.GetTouch(0).fingerId;
		}
	}
	
	bool TouchBegan()
	{
		return Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;
	}

	bool Touching()
	{
		return Input.touchCount > 0;
	}

	bool FingerChanged()
	{
		return Input.touchCount > 0 && !(fingerID == Input.GetTouch(0).fingerId);
	}
	
	bool TouchEnded()
	{
		return Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Ended ||
			Input.GetTouch(0).phase == TouchPhase.Canceled);
	}

	/// <summary>
	/// Only the exact Controller type pushes its input to the follow enemy. RemoveInput pops the
	/// last pushed input.
	/// </summary>
	void SendInput()
	{
		if(GetType() == typeof(Controller))
		{
			GameController.Instance.GetEnemyFollowController().PushInput(directInput);
		}
	}

    void RemoveInput()
    {
        if (GetType() == typeof(Controller))
        {
            GameController.Instance.GetEnemyFollowController().PopInput();
        }
    }
	
	/// <summary>
	/// Zeroing the timers makes every countdown loop end on its next step. The shield and impulse
	/// flags are cleared at once.
	/// </summary>
	void StopItems()
	{
		timeSprint = 0;
		timeMagnet =0;
		timeJump = 0;
		timeMultiply = 0;
		timeImpulse = 0;
		timeShield = 0;

		isShield = false;
		isImpulse = false;
	}
	
	public void Sprint(float speed, float time)
	{
		// Ignored while an impulse runs, and during the tutorial while a sprint is already active.
		if (IsImpulseActive() || (IsSprintActive() && GameController.Instance.IsDoingTutorial()))
		{
			return;
		}

		if (GameController.Instance.IsDoingTutorial())
		{
			GameController.Instance.TutorialStepDone("nitro", "Turbo");
		}

		UpdateAnimationSpeed(2);
		
		
		
		if (GameController.Instance.IsDoingTutorial())
		{
			GameAttribute.gameAttribute.NormalSpeedTutorial();
		}
		
		// The speed boost is added only if no sprint is running, so a pickup during a sprint
		// extends the time without stacking speed.
		if(timeSprint <= 0)
		{
			GameAttribute.gameAttribute.speed += speed;
			GameController.Instance.GetEnemyFollowController().Stop();
		}

		// Stopping by name works because CancelSprint is always started by name, so a new pickup
		// replaces the running countdown.
		StopCoroutine("CancelSprint");
		// Example: time 5, nitro level 2 and factor 1.5 give 8 seconds.
		timeSprint = time + GameData.LoadNitroLevel(GameController.Instance.selectPlayer) * GameController.Instance.nitroTimeFactor;

        if (particles != null)
        {
            particles.EnableStartNitro();
            particles.EnableNitro();
        }

		TurnPoliceLightsOn();
		TurnHeadLightsOff();

		SoundManager.Instance.Play("Nitro");
		SoundManager.Instance.Play("NitroStart");
		
		nitroPos = model.transform.position;
		// Tilts the model 30° back from its base rotation and raises it to world height 0.429.
		model.transform.localRotation = Quaternion.Euler(playerRotation + new Vector3(-30, 0, 0));

		model.transform.position = new Vector3(nitroPos.x, 0.429f, nitroPos.z);


		GameAttribute.gameAttribute.ScoreAdd(GameController.Instance.scoreAddItem, "ITEM" + '\n' + "+");
		StartCoroutine("CancelSprint");
	}
	
	/// <summary>
	/// The loop runs while sprint time remains or the body is airborne, so the effect never ends in
	/// mid-air. Nitro particles, sound and lights switch off during the last 0.5 s.
	/// </summary>
	IEnumerator CancelSprint()
	{
		float sprintFOV = Camera.main.gameObject.GetComponent<CameraFollow>().sprintFOV;
		float normalFOV = Camera.main.gameObject.GetComponent<CameraFollow>().normalFOV;

		while(timeSprint > 0 || !IsGrounded())
		{
			if(!GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying)
			{
				timeSprint -= 1.0f * Time.deltaTime;

				nitroPos = model.transform.localPosition;
				model.transform.localPosition = new Vector3(nitroPos.x, 0.44f, nitroPos.z);
            }
            else
            {
                model.transform.localRotation = Quaternion.Euler(playerRotation);

                nitroPos = model.transform.localPosition;
                model.transform.localPosition = new Vector3(nitroPos.x, 0, nitroPos.z);
			}
			
			if(Camera.main.fieldOfView < sprintFOV)
			{
				Camera.main.fieldOfView += 1;
			}

			if (timeSprint < 0.5f && particles != null && particles.IsNitroActive())
			{
				particles.DisableNitro();
				SoundManager.Instance.FadeOut("Nitro", 0.5f);

				TurnPoliceLightsOff();
				TurnHeadLightsOn();
			}
			
			if(Time.timeScale == 0.0f)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}

		UpdateAnimationSpeed(1);
        nitroPos = model.transform.localPosition;
        model.transform.localPosition = new Vector3(nitroPos.x, 0, nitroPos.z);
        // A lerp factor of 3 clamps to 1, so the model snaps straight to (-90,0,0).
        model.transform.localRotation = Quaternion.Lerp(model.transform.localRotation, Quaternion.Euler(new Vector3(-90, 0, 0)), 3);
        
        float normalSpeed = GameAttribute.gameAttribute.GetSpeedWithoutEffects();

		// Winds down: FOV drops 0.1 and speed drops by speedAdd*10 per frame, never below normal.
		// Example: speed 20, normal 14 and speedAdd 0.1 take 6 frames. If a new sprint has
		// started, this coroutine ends unless time is frozen.
		while(Camera.main.fieldOfView > normalFOV)
		{
			Camera.main.fieldOfView -= 0.1f;
			if(GameAttribute.gameAttribute.speed > normalSpeed)
			{
				GameAttribute.gameAttribute.speed = Mathf.Max(normalSpeed, GameAttribute.gameAttribute.speed - GameController.Instance.speedAdd * 10);
			}

			if(timeSprint > 0)
			{
				if(Time.timeScale == 0.0f)
					yield return new WaitForFixedUpdate();
				else
					yield break;
			}
			else
			{
				if(Time.timeScale == 0.0f)
					yield return new WaitForFixedUpdate();
				else
					yield return 0;
			}
		}
		
		// Any speed still above normal after the FOV has settled keeps decaying at the same rate.
		while(GameAttribute.gameAttribute.speed > normalSpeed)
		{
			GameAttribute.gameAttribute.speed = Mathf.Max(normalSpeed, GameAttribute.gameAttribute.speed - GameController.Instance.speedAdd * 10);

			if(timeSprint > 0)
			{
				if(Time.timeScale == 0.0f)
					yield return new WaitForFixedUpdate();
				else
					yield break;
			}
			else
			{
				if(Time.timeScale == 0.0f)
					yield return new WaitForFixedUpdate();
				else
					yield return 0;
			}
		}
	}
	
	public bool IsSprintActive()
	{
		return timeSprint > 0;
	}
	
	/// <summary>
	/// Restarts the countdown by name. Duration is the base time plus magnet level times the magnet
	/// time factor.
	/// </summary>
	public void Magnet(float time)
	{
		StopCoroutine("CancleMagnet");
		if (magnet != null)
		{
			magnet.SetActive(true);
		}
		timeMagnet = time + GameData.LoadMagnetLevel(GameController.Instance.selectPlayer) * GameController.Instance.magnetTimeFactor;
		GameAttribute.gameAttribute.ScoreAdd(GameController.Instance.scoreAddItem, "ITEM" + '\n' + "+");
		StartCoroutine("CancleMagnet");
	}
	
	IEnumerator CancleMagnet()
	{
		while(timeMagnet > 0)
		{
			if(!GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying)
			{
				timeMagnet -= 1.0f * Time.deltaTime;	
			}

			if(Time.timeScale == 0.0f)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}
		if (magnet != null)
		{
			magnet.SetActive(false);
		}
	}
	
	public bool IsMagnetActive()
	{
		return timeMagnet > 0;
	}
	
	/// <summary>
	/// The duration has no upgrade bonus. isDoubleJump stays true until the countdown ends.
	/// </summary>
	public void JumpDouble(float time)
	{
		StopCoroutine("CancleJumpDouble");
		isDoubleJump = true;
		timeJump = time;
		GameAttribute.gameAttribute.ScoreAdd(GameController.Instance.scoreAddItem, "ITEM" + '\n' + "+");
		StartCoroutine("CancleJumpDouble");
	}
	
	IEnumerator CancleJumpDouble()
	{
		while(timeJump > 0)
		{
			if(!GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying)
			{
				timeJump -= 1.0f * Time.deltaTime;	
			}

			if(Time.timeScale == 0.0f)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}
		
		isDoubleJump = false;
	}
	
	/// <summary>
	/// Starts the x2 score display and restarts the countdown by name with an upgrade-scaled
	/// duration.
	/// </summary>
	public void Multiply(float time)
	{
		GUIController.instance.StartScoreX2();
		
		StopCoroutine("CancleMultiply");
		isMultiply = true;
		timeMultiply = time + GameData.LoadMultScoreLevel(GameController.Instance.selectPlayer) * GameController.Instance.multScoreTimeFactor;
		GameAttribute.gameAttribute.ScoreAdd(GameController.Instance.scoreAddItem, "ITEM" + '\n' + "+");
		StartCoroutine("CancleMultiply");
	}
	
	IEnumerator CancleMultiply()
	{
		while(timeMultiply > 0)
		{
			if(!GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying)
			{
				timeMultiply -= 1.0f * Time.deltaTime;
			}

			if(Time.timeScale == 0.0f)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}
		GUIController.instance.EndScoreX2();
		isMultiply = false;
	}
	
	public bool IsMultiplyActive()
	{
		return isMultiply;
	}
	
	/// <summary>
	/// Ignored while an impulse is running. isImpulse clears only at the end of CancelImpulse,
	/// after speed has fully returned to normal.
	/// </summary>
	public void Impulse()
	{
		if (!isImpulse)
		{
			isImpulse = true;
			UpdateAnimationSpeed(2);
			GameAttribute.gameAttribute.speed += GameController.Instance.impulseSpeed;
			GameController.Instance.GetEnemyFollowController().Stop();
			
			StopCoroutine("CancelImpulse");
			timeImpulse = GameController.Instance.impulseTime;
			
			if (particles != null)
			{
				particles.EnableStartNitro();
				particles.EnableNitro();
			}
			
			TurnPoliceLightsOn();
			TurnHeadLightsOff();
			
			SoundManager.Instance.Play("Nitro");
			SoundManager.Instance.Play("NitroStart");
			
			nitroPos = model.transform.position;
			// Sets the model's world rotation to -120° about x and raises it to world height
			// 0.429.
			model.transform.rotation = Quaternion.Euler(new Vector3(-120, 0, 0));
			model.transform.position = new Vector3(nitroPos.x, 0.429f, nitroPos.z);
			StartCoroutine(CancelImpulse());
		}
	}
	
	/// <summary>
	/// Same shape as CancelSprint: runs while time remains or airborne, holds the model tilted and
	/// raised while playing, then winds FOV and speed down.
	/// </summary>
	IEnumerator CancelImpulse()
	{
		float sprintFOV = Camera.main.gameObject.GetComponent<CameraFollow>().sprintFOV;
		float normalFOV = Camera.main.gameObject.GetComponent<CameraFollow>().normalFOV;
		
		while(timeImpulse > 0 || !IsGrounded())
		{
			if(!GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying)
			{
				timeImpulse -= 1.0f * Time.deltaTime;	
				model.transform.localRotation = Quaternion.Euler(new Vector3(-120, 0, 0));
				nitroPos = model.transform.localPosition;
				model.transform.localPosition = new Vector3(nitroPos.x, 0.44f, nitroPos.z);
			}
			else
			{
				model.transform.localRotation = Quaternion.Lerp(model.transform.localRotation, Quaternion.Euler(new Vector3(-90, 0, 0)), 3);
				nitroPos = model.transform.localPosition;
				model.transform.localPosition = new Vector3(nitroPos.x, 0, nitroPos.z);
			}
			
			if(Camera.main.fieldOfView < sprintFOV)
			{
				Camera.main.fieldOfView += 1;
			}
			
			if (timeImpulse < 0.5f && particles != null && particles.IsNitroActive())
			{
				particles.DisableNitro();
				SoundManager.Instance.FadeOut("Nitro", 0.5f);
				
				TurnPoliceLightsOff();
				TurnHeadLightsOn();
			}
			
			if(Time.timeScale == 0.0f)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}
		
		UpdateAnimationSpeed(1);
		model.transform.localRotation = Quaternion.Lerp(model.transform.localRotation, Quaternion.Euler(new Vector3(-90, 0, 0)), 3);
		nitroPos = model.transform.localPosition;
		model.transform.localPosition = new Vector3(nitroPos.x, 0, nitroPos.z);
		
		float normalSpeed = GameAttribute.gameAttribute.GetSpeedWithoutEffects();
		
		while(Camera.main.fieldOfView > normalFOV)
		{
			Camera.main.fieldOfView -= 0.1f;
			if(GameAttribute.gameAttribute.speed > normalSpeed)
			{
				GameAttribute.gameAttribute.speed = Mathf.Max(normalSpeed, GameAttribute.gameAttribute.speed - GameController.Instance.speedAdd * 10);
			}
			
			if(timeImpulse > 0)
			{
				if(Time.timeScale == 0.0f)
					yield return new WaitForFixedUpdate();
				else
					yield break;
			}
			else
			{
				if(Time.timeScale == 0.0f)
					yield return new WaitForFixedUpdate();
				else
					yield return 0;
			}
		}
		
		while(GameAttribute.gameAttribute.speed > normalSpeed)
		{
			GameAttribute.gameAttribute.speed = Mathf.Max(normalSpeed, GameAttribute.gameAttribute.speed - GameController.Instance.speedAdd * 10);
			
			if(timeImpulse > 0)
			{
				if(Time.timeScale == 0.0f)
					yield return new WaitForFixedUpdate();
				else
					yield break;
			}
			else
			{
				if(Time.timeScale == 0.0f)
					yield return new WaitForFixedUpdate();
				else
					yield return 0;
			}
		}
		
		// Reached only when both wind-down loops finish without a yield break.
		isImpulse = false;
	}
	
	public bool IsImpulseActive()
	{
		return timeImpulse > 0;
	}
	

	/// <summary>
	/// Loads hit count and duration from GameController. A new pickup during an active shield
	/// changes nothing.
	/// </summary>
	public void Shield()
	{
		if (!isShield)
		{
			shieldHits = GameController.Instance.shieldHits;
			isShield = true;
			StopCoroutine("CancelShield");
			timeShield = GameController.Instance.shieldTime;
			
			if (particles != null)
			{
				particles.EnableShield();
			}

			StartCoroutine(CancelShield());
		}
	}
	
	IEnumerator CancelShield()
	{
		// Either limit ends the shield. DecreaseShieldHits dropping the count to zero ends it on
		// the next frame.
		while(timeShield > 0 && shieldHits > 0)
		{
			if(!GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying)
			{
				timeShield -= 1.0f * Time.deltaTime;	
			}

			if(Time.timeScale == 0.0f)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}
		
		if (particles != null)
		{
			particles.DisableShield();
		}
		
		shieldHits = 0;
		isShield = false;
	}

	public void DecreaseShieldHits()
	{
		shieldHits--;
	}
	
	public bool IsShieldActive()
	{
		return isShield;
	}
	
	/// <summary>
	/// The score-reward display is shown once per activation until EndFullMultiply clears the flag.
	/// </summary>
	public void FullMultiply()
	{
		if (!isFullMultiply)
		{
			isFullMultiply = true;
			GUIController.instance.ShowScoreReward();
		}
	}
	
	public void EndFullMultiply()
	{
		isFullMultiply = false;
	}
	
	public bool IsFullMultiplyActive()
	{
		return isFullMultiply;
	}
	
	/// <summary>
	/// Counts the player controller's active timed effects, not this instance's, giving 0 to 5.
	/// </summary>
	public int NumItemsWithTimeBarActive()
	{
		int items = 0;
		if(GameController.Instance.GetPlayerController().IsSprintActive()) items ++;
		if(GameController.Instance.GetPlayerController().IsMagnetActive()) items ++;
		if(GameController.Instance.GetPlayerController().IsMultiplyActive()) items ++;
		if(GameController.Instance.GetPlayerController().IsImpulseActive()) items ++;
		if(GameController.Instance.GetPlayerController().IsShieldActive()) items ++;
		
		return items;
	}
	
	/// <summary>
	/// Stores the speed for GetAnimationSpeed, then applies it. The code uses 0 to stop, 1 to run
	/// and 2 for nitro.
	/// </summary>
	public void UpdateAnimationSpeed(float speed)
	{
		animationSpeed = speed;
		
		Animation(animationSpeed);
	}
	
	/// <summary>
	/// Sets Animator speeds only for characters without bones. Wheels always follow: a speed above
	/// zero spins them at that speed, and zero stops them.
	/// </summary>
	public void Animation(float speed)
	{
		if(!ShopCharacter.instance.charactersWithBones)
		{
			if(model == null)
				return;
			
			foreach(Transform child in model.GetComponentsInChildren<Transform>())
			{
				Animator anim = child.GetComponent<Animator>();
				if(anim != null)
				{
					anim.speed = speed;
				}
			}
		}
		
		if(wheels != null && wheels.Length > 0)
		{
			for(int i = 0; i < wheels.Length; i++)
			{
				WheelRotation wh = wheels[i];
				if(speed > 0)
				{
					wh.EnableRotation(speed);
				}
				else
				{
					wh.DisableRotation();
				}
			}
		}
	}

	public float GetAnimationSpeed()
	{
		return animationSpeed;
	}

	/// <summary>
	/// Re-entering while already on a ramp snaps to the new ramp's rotation and drops any parabola.
	/// Then the climb slerps from the current rotation to the ramp's.
	/// </summary>
	void RampIn()
	{
		if(IsRamp())
		{
			transform.localRotation = ramp.GetRampRot();
			parabDir = Vector3.zero;
		}
		
		currRot = transform.localRotation;
		newRot = ramp.GetRampRot();
		tFall = 0;
		
		rampIn = true;
		rampOut = false;
	}

	void UpdateRampIn()
	{
		// A lane change or leaving the ground ramp's area ends the climb. RampOut sets rampOut, so
		// UpdateRamp runs UpdateRampOut in the same frame.
		if(changeLane1Half || changeLaneDetected || PassedGroundRamp())
		{
			RampOut();
		}

		if(tFall <= 1)
		{
			transform.localRotation = Quaternion.Slerp(currRot, newRot, tFall);
			// Example: speed 16 at 60 fps adds 16 × 0.1667 / 8 ≈ 0.33 per frame, so the tilt
			// completes in about 3 frames.
			float fallDist = GameAttribute.gameAttribute.speed * (Time.deltaTime * 10)/8;
			tFall += fallDist;
			
		}
	}

	/// <summary>
	/// During a jump, the rotation targets are left unchanged. PlatformAfterRamp decides whether a
	/// platform landing is expected.
	/// </summary>
	void RampOut()
	{
		rampIn = false;
		rampOut = true;
		
		if(!isJump)
		{
			currRot = ramp.GetRampRot();
			newRot = ramp.GetRampInvRot();
		}
		
		parabDir = Vector3.zero;
		tFall = 0;
		tParab = 0;
		
		rampPlatformIn = ramp.PlatformAfterRamp();
		rampPlatformOut = false;
		jumpedOffRamp = false;
		passedPlatform = false;
		jumpedPlatform = false;
	}

	/// <summary>
	/// While the body is still on the ramp, it stays glued to the ramp surface. Afterwards one of
	/// three branches runs: fall to the ground, fly to a raised platform, or drop off that
	/// platform.
	/// </summary>
	void UpdateRampOut()
	{
		if (!jumpedOffRamp && WaitForJumpOffRamp())
		{
			Vector3 origin = transform.position;
			// Reference is the bottom point of the box along the body's up axis.
			Vector3 reference = origin - GetBoxSize().y / 2.0f * transform.up + GetBoxCenter().y * transform.up;
			Ray ray = new Ray(origin, -transform.up);
			RaycastHit hit;
			if(ramp.GetRamp().GetComponent<Collider>().Raycast(ray, out hit, 10))
			{
				Vector3 hitPoint = hit.point;

				Vector3 distanceToFloor = hitPoint - reference;
				// When the surface is higher than 0.1 below the box bottom, the body is moved up
				// along its up axis by the length of the gap.
				if (distanceToFloor.y > -0.1f)
				{
					transform.position += distanceToFloor.magnitude * transform.up;
				}
			}			
		}
		else if(!ramp.PlatformAfterRamp() || (rampCancel && !rampPlatformOut))                                                        
		{
			if(!IsGrounded())
			{
				if(!isJump)
				{
					ParabJump(parabolicJumpRampToGround);
				}

				DisableShadow();
			}
			else
			{
				if(GetType() == typeof(Controller))
				{
					GameAttribute.gameAttribute.ScoreAdd(GameController.Instance.scoreAddRamp, "RAMP" + '\n' + "+");
				}
				
				if (particles != null)
				{
					particles.EnableFallRamp();
					particles.EnableBillFall();
				}
				
				if(GetType() == typeof(Controller) || 
				   (transform.position - GameController.Instance.GetPlayerController().transform.position).magnitude < SoundManager.Instance.MaxAudibleEnemyDistance)
				{
					SoundManager.Instance.Play("FallRamp");		
				}
				
				if (ShopCharacter.instance.charactersWithBones && animatorController)
				{
					animatorController.CharacterRun();
					UpdateAnimationSpeed(1);
				}

				if(GetType() == typeof(Controller))
				{
					Missions.Instance.OnPlayerJumpsRamp();
				}


				RampReset();
			}
		}
		else if(rampPlatformIn) //plataforma en el aire
		{
			if(!IsGrounded())
			{
				if(!isJump)
				{
					ParabJump(parabolicJumpRampToPlatform);	
				}
				
				if (ShopCharacter.instance.charactersWithBones && animatorController)
				{
					animatorController.CharacterRun();
					UpdateAnimationSpeed(1);
				}
			}
			else if(GetGroundHeight() > 0.1)
			{
				LandedOnPlatform();
				if (ShopCharacter.instance.charactersWithBones && animatorController)
				{
					animatorController.CharacterRun();
					UpdateAnimationSpeed(1);
				}
			}
			else
			{
				if(GetType() == typeof(Controller))
				{
					GameAttribute.gameAttribute.ScoreAdd(GameController.Instance.scoreAddRampBus, "RAMP BUS" + '\n' + "+");
				}
				
				if (particles != null)
				{
					particles.EnableFallRamp();
					particles.EnableBillFall();
				}

				if(GetType() == typeof(Controller) || 
				   (transform.position - GameController.Instance.GetPlayerController().transform.position).magnitude < SoundManager.Instance.MaxAudibleEnemyDistance)
				{
					SoundManager.Instance.Play("FallRamp");		
				}

				if (ShopCharacter.instance.charactersWithBones && animatorController)
				{
					animatorController.CharacterRun();
					UpdateAnimationSpeed(1);
				}

				if(GetType() == typeof(Controller))
				{
					Missions.Instance.OnPlayerJumpsRamp();
				}
				
				RampReset();
			}
		}
		else if(rampPlatformOut)//plataforma en tierra
		{
			// While WaitForJumpOffPlatform returns true, the body is still on the platform and no
			// fall handling runs.
			if(!jumpedPlatform && WaitForJumpOffPlatform())
			{

			}
			else if(!IsGrounded())
			{
				if(!isJump)
				{
					ParabJump(parabolicJumpPlatformToGround);
				}

				if (ShopCharacter.instance.charactersWithBones && animatorController)
				{
					animatorController.CharacterFall();
				}
				
				DisableShadow();
			}
			else
			{
				if(GetType() == typeof(Controller))
				{
					GameAttribute.gameAttribute.ScoreAdd(GameController.Instance.scoreAddRampBus, "RAMP BUS" + '\n' + "+");
				}
				
				if (particles != null)
				{
					particles.EnableFallRamp();
					particles.EnableBillFall();
				}

				if(GetType() == typeof(Controller) || 
				   (transform.position - GameController.Instance.GetPlayerController().transform.position).magnitude < SoundManager.Instance.MaxAudibleEnemyDistance)
				{
					SoundManager.Instance.Play("FallRamp");		
				}
				
				if (ShopCharacter.instance.charactersWithBones && animatorController)
				{
					animatorController.CharacterRun();
					UpdateAnimationSpeed(1);
				}

				if(GetType() == typeof(Controller))
				{
					Missions.Instance.OnPlayerJumpsRamp();
				}
				
				RampReset();
			}
		}
	}
	
	/// <summary>
	/// Straightens the body, clears every ramp phase and flag, and shows the shadow again.
	/// </summary>
	protected void RampReset()
	{
		transform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
		currRot = Quaternion.LookRotation(Vector3.forward, Vector3.up);
		newRot = Quaternion.LookRotation(Vector3.forward, Vector3.up);
		parabDir = Vector3.zero;
		
		rampIn = false;
		rampOut = false;
		rampPlatformIn = false;
		rampPlatformOut =false;
		jumpedOffRamp = false;
		passedPlatform = false;
		jumpedPlatform = false;
		rampCancel = false;
		shadow.gameObject.SetActive(true);
	}

	/// <summary>
	/// Holds the ramp rotation. Returns true while on the ground ramp or grounded. In the first
	/// airborne frame past it, the ramp is marked as left and tFall restarts.
	/// </summary>
	bool WaitForJumpOffRamp()
	{
		transform.localRotation = currRot;

		if(!PassedGroundRamp())
		{
			return true;
		}

		if (IsGrounded())
		{
			return true;
		}

		jumpedOffRamp = true;
		tFall = 0;

		return false;
	}

	/// <summary>
	/// The first phase repeats while a ramp flagged groundPlatform lies within 10 units below. Then
	/// passedPlatform is set. After that the result is true while grounded, and false once
	/// airborne, which also marks the platform jump.
	/// </summary>
	bool WaitForJumpOffPlatform()
	{
		if(!passedPlatform)
		{
			Vector3 origin = transform.position;
			float rayDist = 10;
			RaycastHit hit;
			
			Ramp rampNext = null;
			
			if(Physics.Raycast(origin, -transform.up, out hit, rayDist, groundMask))
			{
				rampNext = hit.collider.transform.GetComponent<Ramp>();
				
				if(rampNext != null)
				{
					
					if(rampNext.groundPlatform )
					{
						return true;
					}
				}
			}
			
			passedPlatform = true;
			
			return true;
		}
		
		if(IsGrounded())
		{
			return true;
		}
		
		jumpedPlatform = true;
		
		return false;
	}

	/// <summary>
	/// Straightens the body and aims the later fall rotation at the ramp's inverse rotation.
	/// </summary>
	void LandedOnPlatform()
	{
		transform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
		currRot = transform.localRotation;
		newRot = ramp.GetRampInvRot();
		tFall = 0;
		tParab = 0;
		parabDir = Vector3.zero;
		
		rampPlatformIn = false;
		rampPlatformOut = true;
		
		shadow.gameObject.SetActive(true);
	}

	/// <summary>
	/// Example: a factor of 2 at 60 fps adds about 0.023 to tFall per frame, so the tilt completes
	/// in about 43 frames.
	/// </summary>
	void ParabJump(float speedJump)
	{
		shadow.gameObject.SetActive(false);
		DisableShadow();
	
		ParabolicMove(speedJump);
		
		if(tFall <= 1)
		{
			transform.localRotation = Quaternion.Slerp(currRot, newRot, tFall);
			tFall += (Time.deltaTime * 0.7f) * speedJump;
			
		}
	}

	/// <summary>
	/// Fills parabDir as a velocity: z is always 0 because x is 0, and y = sin(10°)·t − 4.9·t².
	/// Example: t = 0.5 gives 0.087 − 1.225 ≈ −1.14.
	/// </summary>
	void ParabolicMove(float factor)
	{
		float x = 0;
		float y = 1;
		float theta = 10;
		
		theta = theta * Mathf.PI/180f;
		
		float g = 9.8f;
		parabDir.z = x * Mathf.Cos(theta) * tParab;
		parabDir.y = y * Mathf.Sin(theta) * tParab - g * Mathf.Pow(tParab, 2)/2;
		
		tParab += Time.deltaTime * factor;
	}

	/// <summary>
	/// Ignored during physics or a ramp exit. It starts level and records the starting height so
	/// landing lower can be scored.
	/// </summary>
	void ObstacleFall(ObstacleFall obs)
	{
		if(!PhysicsEnabled() && !rampOut)
		{
			obstacleFall = true;
			
			currRot = Quaternion.LookRotation(Vector3.forward, Vector3.up);
			newRot = Quaternion.Euler(obs.fallRot);
			fallHeigh = transform.position.y;
			parabDir = Vector3.zero;
			tFall = 0;
			tParab = 0;
		}
	}
	
	protected void UpdateObstacleFall()
	{
		if(obstacleFall)
		{
			// A jump, roll or quick drop cancels the scripted fall.
			if(isJump || isRoll || quickGround)
			{
				ObstacleFallReset();
			}
			else if(!IsGrounded())
			{
				if(!isJump)
				{
					ParabJump(parabolicJumpPlatformToGround);
				}

				if (ShopCharacter.instance.charactersWithBones && animatorController)
				{
					animatorController.CharacterFall();
				}
				
				DisableShadow();
			}
			else
			{
				// tFall above zero shows the parabola ran at least one frame, so scoring needs a
				// real drop to a lower height.
				if(tFall > 0)
				{
					if(transform.position.y < fallHeigh)
					{
						if(GetType() == typeof(Controller))
						{
							GameAttribute.gameAttribute.ScoreAdd(GameController.Instance.scoreAddFall, "FALL" + '\n' + "+");
						}
						
						if (particles != null)
						{
							particles.EnableFallRamp();
						}
						
						if(GetType() == typeof(Controller) || 
						   (transform.position - GameController.Instance.GetPlayerController().transform.position).magnitude < SoundManager.Instance.MaxAudibleEnemyDistance)
						{
							SoundManager.Instance.Play("FallRamp");		
						}

						if (ShopCharacter.instance.charactersWithBones && animatorController)
						{
							animatorController.CharacterRun();
							UpdateAnimationSpeed(1);
						}
					}
				}

				SetCharacterToGround();
				ObstacleFallReset();
			}
		}
	}

	/// <summary>
	/// Snaps to the ground without the ground offset that SetCharacterToGround adds, then clears
	/// the fall state.
	/// </summary>
	void ObstacleFallReset()
	{
		transform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
		
		float height = GetGroundHeight();
		if (height != nullFloat)
		{
			transform.position = new Vector3(transform.position.x, height + GetBoxSize().y / 2.0f - GetBoxCenter().y, transform.position.z);
		}

		currRot = Quaternion.LookRotation(Vector3.forward, Vector3.up);
		newRot = Quaternion.LookRotation(Vector3.forward, Vector3.up);
		parabDir = Vector3.zero;
		fallHeigh = 0;
		obstacleFall = false;
	}

	/// <summary>
	/// Each call advances the active ramp phase. Both can run in one call when UpdateRampIn
	/// switches to the exit.
	/// </summary>
	protected void UpdateRamp()
	{
		if(rampIn)
			UpdateRampIn();
		
		if(rampOut)
			UpdateRampOut();		
	}
	
	public bool IsRamp()
	{
		return rampIn||rampOut;
	}

	void RampCancel()
	{
		rampCancel = true;
	}

	/// <summary>
	/// Scales by the body's own local scale only. GetBoxMax and GetBoxMin use the world bounds
	/// instead.
	/// </summary>
	public Vector3 GetBoxCenter()
	{
		if(box == null) box = GetComponent<BoxCollider>();
		return new Vector3(box.center.x * transform.localScale.x,
		   box.center.y * transform.localScale.y,
		   box.center.z * transform.localScale.z);
	}
	
	public Vector3 GetBoxSize()
	{
		if(box == null) box = GetComponent<BoxCollider>();
		return new Vector3(box.size.x * transform.localScale.x, box.size.y
	      * transform.localScale.y, box.size.z * transform.localScale.z);
	}
	
	public Vector3 GetBoxHalfSize()
	{
		if(box == null) box = GetComponent<BoxCollider>();
		return new Vector3(box.size.x * transform.localScale.x/2, box.size.y
		                    * transform.localScale.y/2, box.size.z * transform.localScale.z/2);
	}
	
	public Vector3 GetBoxMax()
	{
		if(box == null) box = GetComponent<BoxCollider>();
		return new Vector3(box.bounds.max.x, box.bounds.max.y, box.bounds.max.z);
	}
	
	public Vector3 GetBoxMin()
	{
		if(box == null) box = GetComponent<BoxCollider>();
		return new Vector3(box.bounds.min.x, box.bounds.min.y, box.bounds.min.z);
	}
	
	public BoxCollider GetBoxCollider()
	{
		if(box == null) box = GetComponent<BoxCollider>();
		return box;
	}
	
	/// <summary>
	/// Casts from the box center down half the height plus 0.2 (0.7 for a height of 1), then
	/// retries from the front face. If both miss, ground is cleared and nullFloat is stored.
	/// </summary>
	public void UpdateGroundInfo()
	{
		Vector3 origin = transform.position + GetBoxCenter().y * transform.up;
		float rayDist = GetBoxSize().y/2 + 0.2f;
		RaycastHit hit;
		if(Physics.Raycast(origin, -transform.up, out hit, rayDist, groundMask))
		{
			ground = hit.transform;
			groundHeight = hit.point.y;
		}
		else
		{
			origin += GetBoxSize().z/2 * transform.forward;
			
			if(Physics.Raycast(origin, -transform.up, out hit, rayDist, groundMask))
			{
				ground = hit.transform;
				groundHeight = hit.point.y;
			}
			else
			{
				ground = null;
				groundHeight = nullFloat;
			}	
		}
	}
	
	public Transform GetGround()
	{
		return ground;
	}
	
	/// <summary>
	/// The ray reaches half the height plus the offset plus 0.1: 0.7 normally and 1.0 during a
	/// quick drop, for a height of 1. It also sets currentGroundOffset, which SetCharacterToGround
	/// later reads.
	/// </summary>
	public bool IsGrounded()
	{
		Vector3 origin = transform.position + GetBoxCenter().y * transform.up;

		if(quickGround)
		{
			currentGroundOffset = quickGroundGroundOffset;
		}
		else
		{
			currentGroundOffset = defaultGroundOffset;
		}

		float rayDist = GetBoxSize().y/2 + currentGroundOffset + 0.1f;
		
		if(Physics.Raycast(origin, -transform.up, rayDist, groundMask))
		{
			return true;
		}
		else
		{
			origin += GetBoxSize().z/2 * transform.forward;
			
			if(Physics.Raycast(origin, -transform.up, rayDist, groundMask))
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}	
	
	public float GetGroundHeight()
	{
		return groundHeight;
	}
	
	/// <summary>
	/// True when the box bottom is below height 0.1.
	/// </summary>
	public bool IsOnFloor()
	{
		return (transform.position.y + GetBoxCenter().y - GetBoxSize().y/2) < 0.1;
	}	
	
	/// <summary>
	/// Returns the first direct child tagged PlayerModel, or null when there is none.
	/// </summary>
	public Transform GetModel()
	{
		foreach(Transform child in transform)
		{
			if(child.tag == "PlayerModel")
				return child;
		}
		
		return null;
	}
	
	/// <summary>
	/// Searches only the model's direct children, so the model must already be set.
	/// </summary>
	public Transform GetShadow()
	{
		foreach(Transform child in model)
		{
			if(child.tag == "Shadow")
				return child;
		}
		
		return null;
	}
	
	public void SetPositionStand(Position pos)
	{
		positionStand = pos;
	}
	
	public Position GetPositionStand()
	{
		return positionStand;
	}

	/// <summary>
	/// Returns 0 when the stand position is Null.
	/// </summary>
	public float GetCurrentLaneX()
	{
		if(positionStand == Position.Middle)
		{
			return GameController.Instance.GetMiddleLaneX();
		}
		else if(positionStand == Position.Left)
		{
			return GameController.Instance.GetLeftLaneX();
		}
		else if(positionStand == Position.Right)
		{
			return GameController.Instance.GetRightLaneX();
		}

		return 0;
	}

	public bool IsChangingLane()
	{
		return changeLane1Half || changeLane2Half || changeLaneDetected;
	}

	/// <summary>
	/// Set by CheckLane on arrival at a lane and consumed by the next Move call.
	/// </summary>
	Position centerOnLane = Position.Null;
	/// <summary>
	/// A pending snap moves the body, then forces x to the exact lane center. On a ramp or in the
	/// air, the move runs in local space so the body's tilt applies. On the ground, it runs in
	/// world space.
	/// </summary>
	public void Move(Vector3 dir)
	{
		if(centerOnLane != Position.Null)
		{
			Vector3 pos = transform.position;
			pos += transform.TransformDirection(dir);
			switch(centerOnLane)
			{
				case Position.Left: pos.x = -1.8f; break;
				case Position.Middle: pos.x = 0.0f; break;
				case Position.Right: pos.x = 1.8f; break;
			}

			centerOnLane = Position.Null;

			transform.position = pos;
		}
		else if(IsRamp() || !IsGrounded())
		{
			transform.Translate(dir, Space.Self);
		}
		else 
		{
			transform.Translate(dir, Space.World);
		}
	}
	
	/// <summary>
	/// Only random enemies count. The item is collected first, then score, mission and tutorial
	/// progress and coins are added while life remains.
	/// </summary>
	protected virtual void EnemyHit(Transform other)
	{
		ControllerEnemyRandom cEnemy = other.GetComponent<ControllerEnemyRandom>();
		if(cEnemy != null)
		{
			GetItem(other.GetComponent<Item>());
			if(GameAttribute.gameAttribute.life > 0)
			{
				float scoreAdd = 0.0f;
				int coinsAdd = 0;
				if (cEnemy.isEnemyRandomXL)
				{
					scoreAdd = GameController.Instance.scoreAddEnemyXL;
					coinsAdd = GameController.Instance.coinsAddEnemyXL;
				}
				else
				{
					scoreAdd = GameController.Instance.scoreAddEnemy;
					coinsAdd = GameController.Instance.coinsAddEnemy;
				}
				
				GameAttribute.gameAttribute.ScoreAdd(scoreAdd, "ENEMY" + '\n' + "+");
			    Missions.Instance.OnPoliceHit();
			    
			    GameController.Instance.TutorialStepDone("enemy", "SlideHit");
				
				// Example: coinsAdd 5 with coinsx2 on adds 10 to the coin total, the missions and
				// the text.
				int mult = 1;
				if (GameController.Instance.coinsx2)
				{
					mult = 2;
				}

				GUIController.instance.TextAdd("COINS" + '\n' + "+" + coinsAdd * mult, true);
				GameAttribute.gameAttribute.coin += coinsAdd * mult;
				Missions.instance.AddCoins(coinsAdd * mult);

				// The enemy's own GiveCoin runs only when neither sprint nor impulse is active.
				if(!IsSprintActive() && !IsImpulseActive())
				{
					cEnemy.GiveCoin();
			    }
			}
		}
	}
	
	public void SetForceMag(float f)
	{
		forceMag = f;
	}
	
	public float GetForceMagAir()	
	{
		return forceMagAir;
	}

	public void SetTorqueMag(Vector3 t)
	{
		torqueMag = t;
	}
	
	public Vector3 GetTorqueMagSkid()	
	{
		return torqueMagSkid;
	}

	public bool IsSideCollision()
	{
		return sideHit;
	}
	
	public void TurnPoliceLightsOn()
	{
		if(policeLights != null)
		{
			policeLights.SetActive(true);
		}
	}
	
	public void TurnPoliceLightsOff()
	{
		if(policeLights != null)
		{
			policeLights.SetActive(false);
		}
	}
	
	/// <summary>
	/// The first headlight's active state stands for all of them, so the loop runs only when the
	/// state changes.
	/// </summary>
	public void TurnHeadLightsOn()
	{
		if(headLights != null && headLights.Length > 0)
		{
			if(!headLights[0].activeSelf)
			{
				for(int i = 0; i < headLights.Length; i++)
				{
					headLights[i].SetActive(true);
				}
			}
		}
	}
	
	public void TurnHeadLightsOff()
	{
		if(headLights != null && headLights.Length > 0)
		{
			if(headLights[0].activeSelf)
			{
				for(int i = 0; i < headLights.Length; i++)
				{
					headLights[i].SetActive(false);
				}
			}
		}
	}

    /// <summary>
    /// Normally it checks night or day once per second. During sprint or impulse, or after a recent
    /// side hit, the lights blink with 0.1 s phases instead.
    /// </summary>
    protected virtual void UpdateHeadLights()
    {
		if(GameAttribute.gameAttribute.SideHitSpeedRestored() || !GameAttribute.gameAttribute.StarterFirstSideHitDone()) //Si no ha chocado recientemente o no se ha chocado ninguna vez al principio
		{
			if(!IsSprintActive() && !IsImpulseActive())
			{
				if(Time.time - updateLightT > 1)
				{
					updateLightT = Time.time;
					if(SettingMaterial.instance.IsNight())
					{
						TurnHeadLightsOn();
					}
					else
					{
						TurnHeadLightsOff();
					}
				}
			}
			else
			{
				if(isHeadLightsOn)
				{
					if(Time.time - headLightsTime > 0.1f)
					{
						TurnHeadLightsOff();
						isHeadLightsOn = false;
						headLightsTime = Time.time;
					}
					else
					{
						TurnHeadLightsOn();
					}
				}
				else
				{
					if(Time.time - headLightsTime > 0.1f)
					{
						TurnHeadLightsOn();
						isHeadLightsOn = true;
						headLightsTime = Time.time;
					}
					else
					{
						TurnHeadLightsOff();
					}
				}
			}
		}
		else
		{
			if(isHeadLightsOn)
			{
				if(Time.time - headLightsTime > 0.1f)
				{
					TurnHeadLightsOff();
					isHeadLightsOn = false;
					headLightsTime = Time.time;
				}
				else
				{
					TurnHeadLightsOn();
				}
			}
			else
			{
				if(Time.time - headLightsTime > 0.1f)
				{
					TurnHeadLightsOn();
					isHeadLightsOn = true;
					headLightsTime = Time.time;
				}
				else
				{
					TurnHeadLightsOff();
				}
			}
		}
    }

	public bool IsTunnel()
	{
		return isTunnel;
	}
	
	/// <summary>
	/// Looks 0 to 8 units past the box front for a plain Obstacle in the body's lane. Shield,
	/// sprint or being outside the tutorial returns false at once.
	/// </summary>
	bool IsTutorialObstacleNear()
	{
		if(!GameController.Instance.IsDoingTutorial() || IsShieldActive() || IsSprintActive()) return false;
		
		float maxDist = 8;
		float minDist = 0;
		
		Vector3 myMax = GetBoxMax() + new Vector3(0, 0, maxDist);
		Vector3 myMin = GetBoxMax() + new Vector3(0, 0, minDist);
		
		List<GameObject> obstaclesActive = PatternSystem.instance.GetActiveObstacles();
		
		for(int i = 0; i < obstaclesActive.Count; i++)
		{
			Item it = obstaclesActive[i].GetComponent<Item>();
			
			if(it != null && IsTutorialObstacleNearCondition(myMin, myMax, it))
			{
				return true;
			}
		}
		
		return false;
	}
	
	bool IsTutorialObstacleNearCondition(Vector3 myMin, Vector3 myMax, Item it)
	{
		Vector3 thisPos = transform.position;
		Vector3 itBoxMax = it.GetBoxMax();    
		Vector3 itBoxMin = it.GetBoxMin();      
		
		// Checks the car's x and points near the lane edges. Example: lane size 1.8 gives offsets
		// of ±0.8.
		float offsetX = GameController.Instance.GetSizeLaneX() / 2 - 0.1f;
		
		if((itBoxMax.x > thisPos.x && itBoxMin.x < thisPos.x) ||
		   (itBoxMax.x > thisPos.x - offsetX && itBoxMin.x < thisPos.x - offsetX) ||
		   (itBoxMax.x > thisPos.x + offsetX && itBoxMin.x < thisPos.x + offsetX))
		{
			// Overlap in z covers four cases: the item straddles the near edge, straddles the far
			// edge, lies inside the window, or covers it entirely.
			if((itBoxMax.z > myMin.z && itBoxMin.z < myMin.z)
			   || (itBoxMax.z > myMax.z && itBoxMin.z < myMax.z)
			   || (itBoxMax.z < myMax.z && itBoxMin.z > myMin.z)
			   || (itBoxMax.z > myMax.z && itBoxMin.z < myMin.z))
			{
				if(it.typeItem == Item.TypeItem.Obstacle)
				{
					return true;
				}
			}
		}
		
		return false;
	}
	
	public AudioSource GetAudioSourceComponent()
	{
		return audioSourceComponent;
	}
	
	public void EnableShadow()
	{
		if(!shadow.gameObject.activeInHierarchy)
		{
			shadow.gameObject.SetActive(true);
		}
	}
	
	protected void DisableShadow()
	{
		if(shadow.gameObject.activeInHierarchy)
		{
			shadow.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Returns the first obstacle, then the first random enemy, in the minD-to-maxD window past the
	/// box front at the origin's x. Callers test the result as a boolean, null meaning clear.
	/// </summary>
	Transform CheckFrontObstacle(Vector3 origin, float maxD, float minD)
	{
		Vector3 myMax = GetBoxMax() + new Vector3(0, 0, maxD);
		Vector3 myMin = GetBoxMax() + new Vector3(0, 0, minD);
		
		List<GameObject> obstaclesActive = PatternSystem.instance.GetActiveObstacles();
		
		for(int i = 0; i < obstaclesActive.Count; i++)
		{
			Item it = obstaclesActive[i].GetComponent<Item>();
			
			if(it != null && FrontObstacleCondition(origin, myMin, myMax, it))
			{
				return it.transform;
			}
		}

		obstaclesActive = EnemyManager.Instance.GetAllRandomEnemies();

		for(int i = 0; i < obstaclesActive.Count; i++)
		{
			Item it = obstaclesActive[i].GetComponent<Item>();
			
			if(it != null && FrontObstacleCondition(origin, myMin, myMax, it))
			{
				return it.transform;
			}
		}

		return null;
	}

	bool FrontObstacleCondition(Vector3 origin, Vector3 myMin, Vector3 myMax, Item it)
	{
		Vector3 itBoxMax = it.GetBoxMax();    
		Vector3 itBoxMin = it.GetBoxMin();   
		bool isRamp = it.IsRamp();
		
		if(itBoxMax.x > origin.x && itBoxMin.x < origin.x)
		{
			if((itBoxMax.z > myMin.z && itBoxMin.z < myMin.z)
			   || (itBoxMax.z > myMax.z && itBoxMin.z < myMax.z)
			   || (itBoxMax.z < myMax.z && itBoxMin.z > myMin.z)
			   || (itBoxMax.z > myMax.z && itBoxMin.z < myMin.z))
			{
				// Only these four obstacle types count, and never an item that reports itself as a
				// ramp.
				if(it.typeItem == Item.TypeItem.Obstacle || it.typeItem == Item.TypeItem.Moving_Obstacle 
				   || it.typeItem == Item.TypeItem.Obstacle_Roll || it.typeItem == Item.TypeItem.Obstacle_Barricade)
				{
					if(!isRamp)
					{
						return true;
					}
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Places the box bottom on the cached ground plus the last offset chosen by IsGrounded. It
	/// does nothing when no ground was found.
	/// </summary>
	public void SetCharacterToGround()
	{
		float height = GetGroundHeight();
		if (height != nullFloat)
		{
			transform.position = new Vector3(transform.position.x, height + GetBoxSize().y / 2.0f - GetBoxCenter().y + currentGroundOffset, transform.position.z);
            EnableShadow();
		}
	}

	public AnimatorController GetAnimatorController()
	{
		return animatorController;
	}

	public void BlockInput()
	{
		touchInput = false;
		keyInput = false;
	}

	/// <summary>
	/// Turns on both key and touch input, while Awake starts with touch only.
	/// </summary>
	public void EnableInput()
	{
		touchInput = true;
		keyInput = true;
	}
}
