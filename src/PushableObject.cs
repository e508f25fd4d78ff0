/*
 * A box moved by copying the player's velocity rather than by forces. While the player's solid
 * collider is inside its trigger, Update copies that velocity when the box sits on the player's
 * head or the player walks toward it. Out of range, its horizontal motion is stopped. FixedUpdate
 * adds the box's own downward force, and a stage reset puts it back at its start position.
 */
using UnityEngine;

public class PushableObject : MonoBehaviour
{
    [SerializeField] private float pushForce;
    [SerializeField] private float gravity;

    private Rigidbody2D rb;
    private bool playerInRange;

    private Transform playerTransform;
    private PlayerMovement playerMovement;
    private Rigidbody2D playerRb;
    private Vector2 playerPosition;
    private Vector2 objectPosition;
    private float playerDir;

    private Vector2 _originalPosition;

    public bool onHead;

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        _originalPosition = transform.position;
        // Only the position is restored; the velocity is left as it was.
        GameManager.OnStageReset += () => { transform.position = _originalPosition; };
    }

    private void Update()
    {
        if (playerInRange)
        {
            playerPosition = playerTransform.position;
            objectPosition = transform.position;
            // A box more than 0.8 units above the player rests on its head and copies the player's
            // full velocity so it is carried along.
            onHead = objectPosition.y - playerPosition.y > 0.8f;

            if (onHead)
            {
                rb.velocity = playerRb.velocity;
                return;
            }

            // A negative value means the player is left of the box. For example, player x 2 and
            // box x 3 give -1, so move > 0 pushes the box right. Only x is copied, so the box
            // keeps its own fall. If the player is beside the box but not moving toward it, the
            // box keeps its last velocity.
            playerDir = playerPosition.x - objectPosition.x;
            if (playerDir < 0f && playerMovement.move > 0f)
            {
                rb.velocity = new Vector2(playerRb.velocity.x, rb.velocity.y);
                return;
            }

            if (playerDir > 0f && playerMovement.move < 0f)
            {
                rb.velocity = new Vector2(playerRb.velocity.x, rb.velocity.y);
                return;
            }
        }
        else
        {
            // Out of range, horizontal velocity is zeroed every frame so the box stops at once,
            // while vertical speed is kept for falling.
            rb.velocity = new Vector2(0f, rb.velocity.y);
            onHead = false;
        }
    }

    private void FixedUpdate()
    {
        // Adds a downward force of the serialized gravity value on each physics step.
        rb.AddForce(Vector2.up * -gravity);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only the player's non-trigger collider counts; its PlayerMovement and Rigidbody2D are
        // cached for Update.
        if (other.CompareTag("Player") && !other.isTrigger)
        {
            playerInRange = true;
            playerTransform = other.transform;
            playerMovement = other.gameObject.GetComponent<PlayerMovement>();
            playerRb = playerTransform.GetComponent<Rigidbody2D>();
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player") && !other.isTrigger)
        {
            Debug.Log("trigger exit");
            TriggerExit();
        }
    }

    /// <summary>
    /// Clearing the flag makes Update take the stopped branch instead of reading the nulled
    /// references.
    /// </summary>
    private void TriggerExit()
    {
        playerInRange = false;
        playerTransform = null;
        playerMovement = null;
        playerRb = null;
    }

    private void PushObject(Vector3 direction)
    {
        if (rb != null)
        {
            rb.AddForce(direction.normalized * pushForce, ForceMode2D.Force);
        }
    }
}
