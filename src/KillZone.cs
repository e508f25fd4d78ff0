/*
 * A trigger that kills a player's solid collider either on entering or on leaving, chosen by
 * killOnEnter; the opposite event does nothing.
 */
using UnityEngine;

public class KillZone : MonoBehaviour
{
    [SerializeField] private bool killOnEnter;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!killOnEnter)
        {
            return;
        }
        // Trigger colliders on the player are skipped so only its body counts; the tagged object
        // is expected to carry PlayerMovement.
        if (other.CompareTag("Player") && !other.isTrigger)
        {
            other.GetComponent<PlayerMovement>().Kill();
        }
    }
    
    private void OnTriggerExit2D(Collider2D other)
    {
        if (killOnEnter)
        {
            return;
        }
        if (other.CompareTag("Player") && !other.isTrigger)
        {
            other.GetComponent<PlayerMovement>().Kill();
        }
    }
}
