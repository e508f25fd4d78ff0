/*
 * A door that opens only when the interacting player holds its linked GateKey. Opening plays a
 * random clip, hides the key, disables the collider and closed sprite, and shows the opened
 * visuals. ResetState, run on each stage reset, closes the door again. The gate color tints both
 * its own sprite and the key sprite drawn inside it.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class Gate : IInteractable
{
    public Color color;
    public GateKey linkedKey;

    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Collider2D collider2D;
    [SerializeField] private SpriteRenderer keyInsideRender;
    
    [SerializeField] private AnimateSprite animateSprite;
    [SerializeField] private GameObject[] openedVisuals;
    [SerializeField] private AudioClip[] openedClips;

    public override void OnStart()
    {
        base.OnStart();
        spriteRenderer.color = color;
        keyInsideRender.color = color;
    }


    public void OpenGate()
    {
        GetComponent<AudioSource>().PlayOneShot(openedClips[Random.Range(0, openedClips.Length)]);
        // This disables the key's colliders and renderers, so it cannot be picked up again until
        // its own reset.
        linkedKey.SetActivePickupable(false);
        collider2D.enabled = false;
        spriteRenderer.enabled = false;
        foreach (GameObject g in openedVisuals)
        {
            g.SetActive(true);
        }

        animateSprite.ChangeSprite();
    }

    public void CloseGate()
    {
        // Closing draws from the same clip set as opening.
        GetComponent<AudioSource>().PlayOneShot(openedClips[Random.Range(0, openedClips.Length)]);
        collider2D.enabled = true;
        spriteRenderer.enabled = true;
        foreach (GameObject g in openedVisuals)
        {
            g.SetActive(false);
        }

        animateSprite.ChangeSprite();
    }

    public override void OnInteract(PlayerInteraction playerInteraction)
    {
        base.OnInteract(playerInteraction);
        // Any other held object, or none, leaves the gate shut; the key is compared by reference
        // with linkedKey.
        if (playerInteraction.heldPickupable != null &&
            playerInteraction.heldPickupable.TryGetComponent(out GateKey gateKey) && gateKey == linkedKey)
        {
            OpenGate();
        }
    }

    public override void InRange(PlayerInteraction playerInteraction)
    {
        base.InRange(playerInteraction);
    }

    public override void OutRange(PlayerInteraction playerInteraction)
    {
        base.OutRange(playerInteraction);
    }

    /// <summary>
    /// The base is not called, so IInteractable does not move or re-enable the gate here; CloseGate
    /// alone restores the collider, sprite and visuals.
    /// </summary>
    public override void ResetState()
    {
        CloseGate();
    }
}
