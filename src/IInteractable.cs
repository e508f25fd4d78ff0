/*
 * Base class for objects a player can use. On Start it calls OnStart for subclass setup, records
 * the spawn position, subscribes ResetState to GameManager.OnStageReset and resets once. Each new
 * round therefore puts the object back at its start position with colliders and renderers enabled.
 * InRange and OutRange create and remove a selection circle, and OnInteract spawns a short-lived
 * particle effect.
 */
using UnityEngine;

public abstract class IInteractable : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Subclasses clear this while busy, as TimedLever does during its countdown; ResetState sets
    /// it back to true.
    /// </summary>
    public bool interactable = true;

    private Vector3 _defaultPosition;
    public GameObject selectCirclePrefab;
    public GameObject particlePrefab;
    private GameObject _selectCircle;

    #endregion


    #region Methods

    private void Start()
    {
        Debug.Log("IInetractable start");
        OnStart();
        GameManager.OnStageReset += ResetState;
        // Must be set before the ResetState call below, which moves the object to this position.
        _defaultPosition = transform.position;
        ResetState();
    }
    
    public virtual void OnStart()
    {
        GameManager.OnStageReset += ResetState;
    }

    public virtual void OnInteract(PlayerInteraction playerInteraction)
    {
        if (particlePrefab != null)
        {
            // The effect is placed at z -5 at the object's x and y and destroyed after 2 seconds.
            Destroy(Instantiate(particlePrefab, 
                new Vector3(transform.position.x, transform.position.y, -5), 
                Quaternion.identity), 2);
        }
    }

    public virtual void InRange(PlayerInteraction playerInteraction)
    {
        // Repeated InRange calls keep a single circle. After OutRange destroys it, Unity's null
        // check lets the next call make a new one.
        if (_selectCircle == null)
        {
            _selectCircle = Instantiate(selectCirclePrefab, transform);
        }
    }

    public virtual void OutRange(PlayerInteraction playerInteraction)
    {
        Destroy(_selectCircle);
    }

    public virtual void SetActiveInteractable(bool value)
    {
        // Covers this object and its children, so a whole compound object is hidden or shown
        // together.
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

    public virtual void ResetState()
    {
        interactable = true;
        Debug.Log("wat brečím v brně");
        transform.position = _defaultPosition;
        SetActiveInteractable(true);
    }

    #endregion
}
