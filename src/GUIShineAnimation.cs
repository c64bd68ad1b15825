/*
 * Repeats a shine sweep. The object waits disabledTime seconds, snaps back to its start position,
 * then eases toward start plus displacement before resting again. finishTime starts at 0, so the
 * first sweep begins once the level has run for disabledTime.
 */
using UnityEngine;

public class GUIShineAnimation : MonoBehaviour {

	public int disabledTime;
	public Vector3 displacement;
	public float displacementSpeed;
	
	Vector3 initPosition;
	bool isMoving;
	Transform myTr;
	
	float finishTime;

	void Awake () 
	{
		myTr = GetComponent<Transform>();
		initPosition = myTr.localPosition;
	}

	void Update () 
	{
		if ( isMoving )
		{
			// Only x is tested, and the sweep ends once x is within 0.5 units below the target x.
			if ( myTr.localPosition.x < ( initPosition+displacement ).x - 0.5f )
				myTr.localPosition = Vector3.Lerp ( myTr.localPosition, initPosition + displacement, Time.deltaTime * displacementSpeed);
			else
			{
				isMoving = false;
				finishTime = Time.timeSinceLevelLoad;
			}
		}
		else if ( Time.timeSinceLevelLoad >= finishTime + disabledTime )
		{
			myTr.localPosition = initPosition;
			isMoving = true;
		}
	}
}
