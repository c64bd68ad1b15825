/*
 * Returns the angle in degrees, from -90 to 90, of the rise in y over the run in x from form to
 * to.
 */
using UnityEngine;

public class CalculateAngle : MonoBehaviour {

	public static float GetAngle(Vector3 form,Vector3 to){
		Vector3 v3 = Vector3.zero ;
		v3.x = to.x ;
		v3.y = form.y ;
		float O = to.y - v3.y ;
		float A = v3.x - form.x ;
		float tangent = O / A ;
		float radius =  Mathf.Atan(tangent);

		return RadToDegree (radius);
	}

	public static float RadToDegree(float radius){
		return (radius * 180) / Mathf.PI;
	}
}
