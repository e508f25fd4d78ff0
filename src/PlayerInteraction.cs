/*
 * Keeps track of the interactable and pickupable objects whose triggers the player has entered,
 * and lets PlayerMovement act on them through Interact and PickUp. While an object is held, Update
 * pulls it toward the item slot every frame. Interacting with an enabled interactable also kills
 * the player passed in, and a stage reset drops the held reference.
 */
using DG.Tweening;
using UnityEngine;

public class PlayerInteraction : MonoBehaviour {
    private GameObject interactableInRange;
    private GameObject pickupableInRange;
    
    public GameObject heldPickupable;

    [SerializeField]
    private Transform itemSlot;
    // Start is called before the first frame update
    void Start()
    {
        // Clears only the reference; the held object's collider is not turned back on here.
        GameManager.OnStageReset += () => {
            heldPickupable = null;
        };
    }

    // Update is called once per frame
    void Update()
    {
        if (heldPickupable != null) {
            // Moves the object a fraction deltaTime * 10 of the remaining distance each frame, so
            // at 60 fps about 17% of the gap closes per frame, while the rotation is copied
            // outright.
            heldPickupable.transform.position = Vector3.Lerp(heldPickupable.transform.position, itemSlot.position, Time.deltaTime * 10f);
            heldPickupable.transform.rotation = itemSlot.rotation;
        }
    }

    public void Interact(PlayerMovement player) {
        if (interactableInRange != null) {
            IInteractable interactable = interactableInRange.GetComponent<IInteractable>();
            if (interactable.interactable) {
                interactable.OnInteract(this);
                player.Kill();
            }
        }    
    }
    public void PickUp() {
        if (pickupableInRange)
        {
            heldPickupable = pickupableInRange;
            if (heldPickupable.TryGetComponent(out Collider2D collider))
            {
                // With its collider off, the carried object stops colliding and firing triggers;
                // PlayerMovement.Kill turns it back on when the item is dropped.
                collider.enabled = false;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D other) {
        if(other.gameObject.TryGetComponent(out IInteractable interactable)) {
            interactableInRange = other.gameObject;
            interactable.InRange(this);
        }
        if(other.gameObject.TryGetComponent(out IPickupable pickupable)) {
            pickupableInRange = other.gameObject;
            pickupable.InRange(this);
        }
    }

    private void OnTriggerExit2D(Collider2D other) {
        if (other.gameObject.TryGetComponent(out IInteractable interactable)) {
            interactable.OutRange(this);
            interactableInRange = null;
        }
        if (other.gameObject.TryGetComponent(out IPickupable pickupable)) {
            pickupable.OutRange(this);
            pickupableInRange = null;
        }
    }
}
