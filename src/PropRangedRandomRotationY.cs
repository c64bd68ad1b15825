/*
 * Each time the object is enabled, sets its Y rotation to a random angle between the two
 * serialized bounds, keeping X and Z.
 */
using UnityEngine;

public class PropRangedRandomRotationY : MonoBehaviour {
    [SerializeField]
    private float maxRotation;
    [SerializeField]
    private float minRotation;

    private void OnEnable() {
        Vector3 newRotation = this.transform.rotation.eulerAngles;
        newRotation.y = UnityEngine.Random.Range(minRotation, maxRotation);
        this.transform.rotation = Quaternion.Euler(newRotation);
    }
}
