/*
 * Starts a coin-absorbing coroutine on each coin that enters this trigger, choosing the player or
 * the enemy variant by the parent's tag.
 */
using UnityEngine;

public class Magnet : MonoBehaviour
{
    void OnTriggerEnter(Collider col)
    {
        Item item = col.GetComponent<Item>();
        if (col.tag == "Item" && item.typeItem == Item.TypeItem.Coin)
        {
            if (transform.parent.tag == "Player")
            {
                item.StartCoroutine(item.UseAbsorb());
            }
            else if (transform.parent.tag == "Enemy")
            {
                // Enemies skip coins that are already being absorbed.
                if (!item.useAbsorb)
                    item.StartCoroutine(item.UseAbsorbEnemy(transform.parent.GetComponent<ControllerEnemyRandom>()));
            }
            
        }
    }

}
