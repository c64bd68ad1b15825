/*
 * Replaces the base controller's per-frame movement and lane change for a helicopter. While
 * gameplay runs, Update applies side plus forward movement and, when centerRotation is set, eases
 * the roll back to zero. The changeLane coroutine steers and tilts the helicopter each frame until
 * hasToMove reports false, then centers it on the lane.
 */
using UnityEngine;
using System.Collections;

public class HelicopterMovementController : MovementController {
	protected override void Update() {
		if (GameController.Instance.PlayerIsOnGameplay()) {
			if (IsRunning) {
				updateMovement(sideMovement + forwardMovement());
				if (centerRotation) {
					transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y, 0), speedRotLane * Time.deltaTime);
				}
			}
		}	
	}

    protected override IEnumerator changeLane (LanePosition targetLane) {
		this.centerRotation = false;
		currentLane = targetLane;
		
		if((transform.position - GameController.Instance.GetPlayerController().transform.position).magnitude < SoundManager.Instance.MaxAudibleEnemyDistance)
			SoundManager.Instance.Play ("Swap");

		changingLane = true;

		while (hasToMove()) {
			float rotation = 0;
			Vector3 direction = (transform.position.x > currentLane.CentralLanePosition)? Vector3.left : Vector3.right;
			// Vector3.Lerp clamps t to 1, so at 60 fps t is about 3.3 and sideMovement jumps
			// straight to 4.5 units in the chosen direction.
			sideMovement = Vector3.Lerp(sideMovement, direction * 4.5f, Time.deltaTime * 200);

			if (hasToRotate()) {
				rotation = (transform.position.x > currentLane.CentralLanePosition * 0.5)? 30 : -30;
			}

			transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(transform.localRotation.eulerAngles.x, transform.localRotation.eulerAngles.y, rotation), speedRotLane * Time.deltaTime);
			yield return 0;
		}

		sideMovement = Vector3.zero;

		centerOnLane();
		changingLane = false;
	}
}
