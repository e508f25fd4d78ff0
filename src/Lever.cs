/*
 * A two-state lever. Each interaction plays a sound, flips side, swaps the sprite set and calls
 * LeverSwitched on each linked object's ILeverEvent. OnStart tints the lever and its linked
 * objects with one color so they read as a group.
 */
using UnityEngine;

public class Lever : IInteractable
{
    public Color color;

    [SerializeField] private Sprite[] spritesR;
    [SerializeField] private Sprite[] spritesL;
    [SerializeField] private AnimateSprite animateSprite;
    [SerializeField] private AudioClip switchClip;

    public bool side;

    [SerializeField] private GameObject[] linkedInteractableEvents;

    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private AudioSource audioSource;


    public override void OnStart()
    {
        base.OnStart();
        spriteRenderer.color = color;
        foreach (var g in linkedInteractableEvents)
        {
            // Each linked object needs a SpriteRenderer here and an ILeverEvent component in
            // FlipLever.
            g.GetComponent<SpriteRenderer>().color = color;
        }
    }

    public override void OnInteract(PlayerInteraction playerInteraction)
    {
        base.OnInteract(playerInteraction);
        audioSource.PlayOneShot(switchClip);
        FlipLever();
    }

    private void FlipLever()
    {
        side = !side;

        // side false shows spritesR and true shows spritesL.
        if (!side)
        {
            animateSprite.sprites = spritesR;
        }
        else
        {
            animateSprite.sprites = spritesL;
        }

        animateSprite.ChangeSprite();

        foreach (var g in linkedInteractableEvents)
        {
            g.GetComponent<ILeverEvent>().LeverSwitched();
        }
    }

    /// <summary>
    /// Flips side and updates the sprites without notifying linked objects; LeverGate restores
    /// itself through OnStageReset. The base is not called, so position and renderers are left as
    /// they are.
    /// </summary>
    public override void ResetState()
    {
        side = !side;
        if (!side)
        {
            animateSprite.sprites = spritesR;
        }
        else
        {
            animateSprite.sprites = spritesL;
        }

        animateSprite.ChangeSprite();
    }
}
