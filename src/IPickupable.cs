/*
 * Base class for objects a player can carry. On Start it records its position, resets, and
 * subscribes ResetState to GameManager.OnStageReset, so each round returns it to its start spot
 * with colliders and sprites enabled. SetActivePickupable hides and disables it, as Gate does with
 * its key. InRange and OutRange manage a selection circle, and OnPickup spawns a particle effect.
 */
using UnityEngine;

public abstract class IPickupable : MonoBehaviour
{
    #region Variables

    private Vector3 _defaultPosition;
    public GameObject selectCirclePrefab;
    public GameObject particlePrefab;
    private GameObject _selectCircle;

    #endregion

    #region Methods

    private void Start()
    {
        // Must be stored before ResetState, which moves the object to this position.
        _defaultPosition = transform.position;
        ResetState();
        GameManager.OnStageReset += ResetState;
    }

    public virtual void OnPickup(PlayerInteraction playerInteraction)
    {
        if (particlePrefab != null)
        {
            // The particle is placed at z -5 and destroyed after 2 seconds.
            Destroy(Instantiate(particlePrefab,
                new Vector3(transform.position.x, transform.position.y, -5),
                Quaternion.identity), 2);
        }
    }

    public virtual void InRange(PlayerInteraction playerInteraction)
    {
        // Only one circle exists at a time; after OutRange destroys it, the null check allows a
        // new one.
        if (_selectCircle == null)
        {
            _selectCircle = Instantiate(selectCirclePrefab, transform);
        }
    }

    public virtual void OutRange(PlayerInteraction playerInteraction)
    {
        Destroy(_selectCircle);
    }
    
    public virtual void ResetState()
    {
        Debug.Log("Reset State");
        transform.position = _defaultPosition;
        // Re-enables an object hidden during the previous round, such as a key used on a gate.
        SetActivePickupable(true);
    }
    
    public virtual void SetActivePickupable(bool value)
    {
        var colliders = GetComponentsInChildren<Collider2D>();
        var spriteRenders = GetComponentsInChildren<SpriteRenderer>();
        foreach(var col in colliders)
        {
            col.enabled = value;
        }

        foreach (var rend in spriteRenders)
        {
            rend.enabled = value;
        }
    }

    #endregion
}
