/*
 * Shows the listed particle objects only while the player is within distZ along Z and this object
 * lies within the lane span, widened by half a lane plus 3 units on each side.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour {

	public GameObject[] particles;
	public float distZ;

    void Start () {
	}
	
	void Update () {
		// Because && binds tighter than ||, a missing player controller is enough on its own to
		// enable the particles.
		if (
			GameController.Instance.GetPlayerController () == null ||
			Mathf.Abs(GameController.Instance.GetPlayerController().transform.position.z - transform.position.z) < distZ
			&& transform.position.x > GameController.Instance.GetLeftLaneX() - GameController.Instance.GetSizeLaneX() / 2f - 3
			&& transform.position.x < GameController.Instance.GetRightLaneX() + GameController.Instance.GetSizeLaneX() / 2f + 3
		)
		{
			for (int n = 0; n < particles.Length; n++)
			{
				 particles[n].SetActive(true); 
			}
			
		}
		else
		{
			for (int n = 0; n < particles.Length; n++)
			{
				particles[n].SetActive(false);
			}
		}
	}
}
