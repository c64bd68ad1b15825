/*
 * Moves a runner forward at the shared game speed and steers it between three lanes, but only
 * while IsRunning is set and the game reports gameplay. MoveTo turns a target into a lane and
 * starts changeLane, which slides and tilts the object until hasToMove reports that the lane band
 * is reached. It then snaps X to the lane centre and lets Update ease the yaw back to zero.
 */
using UnityEngine;
using System.Collections;

public class MovementController : MonoBehaviour
{
	[SerializeField]
	protected float speedMultiplier = 1.0f;
	[SerializeField]
	protected float speedRotLane = 12.0f;
	protected bool running;
	protected LanePosition currentLane;
	protected Vector3 sideMovement;
	protected bool changingLane;
	/// <summary>
	/// While true, Update eases the yaw toward zero; changeLane clears it so it can drive the tilt
	/// itself.
	/// </summary>
	protected bool centerRotation;

	public float SpeedMultiplier {
		get { return this.speedMultiplier; }
		set { this.speedMultiplier = value; }
	}

	public LanePosition CurrentLane {
		get {return this.currentLane;}
	}

	protected void OnEnable() {
		// Each enable restarts stopped, in the middle lane, with no sideways motion.
		this.running = false;
		this.sideMovement = Vector3.zero;
		this.currentLane = LanePosition.Middle;
		this.changingLane = false;
		this.centerRotation = true;
	}

	protected void OnDisable() {
		// Stops an unfinished lane change; OnEnable then clears the changingLane flag it left set.
		this.StopAllCoroutines();
	}

	protected virtual void Update ()
	{
		if (GameController.Instance.PlayerIsOnGameplay() && IsRunning) {
			this.updateMovement (sideMovement + forwardMovement());
			if (this.centerRotation)
				this.transform.localRotation = Quaternion.Slerp (this.transform.localRotation, Quaternion.Euler (this.transform.localRotation.eulerAngles.x, 0, this.transform.localRotation.eulerAngles.z), this.speedRotLane * Time.deltaTime);
		}
	}

	public void MoveTo(Controller.Position targetPosition) {
		this.MoveTo (MovementDirection.From (this.currentLane).To (targetPosition));
	}

	public void MoveTo(LanePosition targetPosition) {
		this.MoveTo (MovementDirection.From (this.currentLane).To (targetPosition));
	}

	public void MoveTo(MovementDirection movementDirection) {
		LanePosition targetLane = this.currentLane.LaneOn (movementDirection);
		// Null or blocked directions return the current lane and are ignored, as are requests made
		// mid-change or while inactive, since coroutines cannot start on an inactive object.
		if (targetLane != this.currentLane && ! this.changingLane && gameObject.activeInHierarchy ) {
			this.StartCoroutine (this.changeLane (targetLane));
		}
	}

	protected virtual IEnumerator changeLane(LanePosition targetLane) {
		this.centerRotation = false;
		this.currentLane = targetLane;
		if ((this.transform.position - GameController.Instance.GetPlayerController().transform.position).magnitude < SoundManager.Instance.MaxAudibleEnemyDistance)
            SoundManager.Instance.Play("Swap");
		this.changingLane = true;
		while (this.hasToMove ()) {
			float rotation = 0;
			Vector3 direction = this.transform.position.x > this.currentLane.CentralLanePosition ? Vector3.left : Vector3.right;
			// At 60 fps the factor is about 8.3, which Lerp clamps to 1, so the speed jumps to 9
			// units per second toward the lane.
			this.sideMovement = Vector3.Lerp (this.sideMovement, direction * 9.0f, Time.deltaTime* 500);
			if (hasToRotate ()) {
				// Yaw turns 30 degrees toward the lane while hasToRotate holds; otherwise it eases
				// back to zero.
				rotation = this.transform.position.x > this.currentLane.CentralLanePosition * 0.5 ? -30 : 30;
			}
			this.transform.localRotation = Quaternion.Slerp (transform.localRotation, Quaternion.Euler (this.transform.localRotation.eulerAngles.x, rotation, this.transform.localRotation.eulerAngles.z), this.speedRotLane * Time.deltaTime);
			yield return 0;
		}
		this.sideMovement = Vector3.zero;
		this.centerOnLane ();
		this.changingLane = false;
	}

	protected Vector3 forwardMovement() {
		return Vector3.forward * GameAttribute.gameAttribute.speed * this.speedMultiplier;
	}

	protected void centerOnLane() {
		this.centerRotation = true;
		Vector3 newPosition = this.transform.position;
		newPosition.x = this.currentLane.CentralLanePosition;
		this.transform.position = newPosition;
	}

	public void updateMovement(Vector3 dir) {
		this.transform.Translate (dir * Time.deltaTime, Space.World);
	}

	public bool IsRunning {
		get { return this.running; }
		set { this.running = value; }
	}

	protected bool hasToRotate() {
		// For the right lane, 1.8 × 0.5 + 0 = 0.9, so tilting continues while |x| < 0.9; for the
		// middle lane the band is 0.15 and tilting continues while |x| > 0.15.
		float rotationThreshold = Mathf.Abs (this.currentLane.CentralLanePosition * 0.5f) + this.currentLane.RotationThreshold;
		if (this.currentLane != LanePosition.Middle)
			return Mathf.Abs (this.transform.position.x) < rotationThreshold;
		else
			return Mathf.Abs (this.transform.position.x) > rotationThreshold;
	}

	protected bool hasToMove() {
		// A move to the right lane continues until |x| reaches 1.8; a move to the middle continues
		// until |x| falls to 0.25 or less.
		float movementThreshold = Mathf.Abs (this.currentLane.CentralLanePosition) + this.currentLane.MovementThreshold;
		if (this.currentLane != LanePosition.Middle) 
			return Mathf.Abs (this.transform.position.x) < movementThreshold;
		else
			return Mathf.Abs (this.transform.position.x) > movementThreshold;
	}
}
