/*
 * Reacts to trigger contacts from colliders tagged Player by fetching their Controller component.
 */
using UnityEngine;
using Parse;

public class JumpableObstacle : MonoBehaviour
{
    public void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Player")
        {
            Controller controller = collider.GetComponent<Controller>();
        }
    }
}
