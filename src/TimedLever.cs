/*
 * A lever that switches back after a delay. Interacting plays the flip animation, toggles side and
 * notifies each linked ILeverEvent, then locks by clearing interactable. While locked, Update
 * counts up to time, switches to the timer sprites at a quarter and at half of it, and plays a
 * tick sound about once a second. When time runs out it unlocks, restores the idle sprite and
 * notifies the linked objects again, so they switch back.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class TimedLever : IInteractable
{
    [SerializeField] private float time;
    /// <summary>
    /// Seconds since the lever was used, compared against time.
    /// </summary>
    private float _currentTimer;

    public Color color;
    public bool side;

    [SerializeField] private GameObject[] linkedInteractableEvents;

    [SerializeField] private SpriteRenderer spriteRenderer;

    [Header("Animation")] 
    [SerializeField] private float flipTimer;
    private float _currentFlipTimer;
    [SerializeField] private Sprite idleSprite;
    [SerializeField] private Sprite[] flipSprites;
    [SerializeField] private Sprite[] timerSprites;
    [SerializeField] private AudioClip leverSound;
    [SerializeField] private AudioClip[] timerSounds;
    [SerializeField] private AudioSource audioSource;
    private float _soundTimer;
    
    public override void OnStart()
    {
        base.OnStart();
        spriteRenderer.color = color;
        foreach (var g in linkedInteractableEvents)
        {
            g.GetComponent<SpriteRenderer>().color = color;
        }
    }

    private void Update()
    {
        if (!interactable)
        {
            _currentTimer += Time.deltaTime;
            _soundTimer += Time.deltaTime;
            // The later mark is checked first so the half-time sprite wins once reached. For
            // example, with time 8, timerSprites[0] shows from 2 s and timerSprites[1] from 4 s.
            if (_currentTimer >= time / 2f)
            {
                spriteRenderer.sprite = timerSprites[1];
            }
            else if (_currentTimer >= time / 4f)
            {
                spriteRenderer.sprite = timerSprites[0];
            }

            // Resetting to 0 drops any overshoot past 1 s, so the ticks fall slightly after whole
            // seconds.
            if (_soundTimer >= 1)
            {
                audioSource.PlayOneShot(timerSounds[Random.Range(0, timerSounds.Length)]);
                _soundTimer = 0;
            }

            if (_currentTimer >= time)
            {
                Debug.Log("skibi");
                // Set before FlipLever, which skips the switch while interactable is false.
                interactable = true;
                _currentTimer = 0;
                spriteRenderer.sprite = idleSprite;
                FlipLever(false);
            }
        }
    }

    public override void OnInteract(PlayerInteraction playerInteraction)
    {
        base.OnInteract(playerInteraction);
        // interactable is still true here, so the switch happens now; the lock is set afterwards.
        FlipLever(true);
        interactable = false;
    }
    
    /// <summary>
    /// startTimer only chooses whether the flip animation plays; the switch itself depends on
    /// interactable.
    /// </summary>
    private void FlipLever(bool startTimer)
    {
        if (startTimer)
        {
            StartCoroutine(AnimateFlip());
        }
        if (!interactable)
        {
            return;
        }
        audioSource.PlayOneShot(leverSound);
        side = !side;
        foreach (var g in linkedInteractableEvents)
        {
            g.GetComponent<ILeverEvent>().LeverSwitched();
        }
    }

    public override void ResetState()
    {
        // The base returns the lever to its start position and re-enables its colliders and
        // renderers; the lines below clear the countdown and unlock it.
        base.ResetState();
        side = !side;
        spriteRenderer.sprite = idleSprite;
        _currentTimer = 0;
        interactable = true;
    }

    private IEnumerator AnimateFlip()
    {
        // Each flip sprite is shown for flipTimer seconds in order; the last one stays until
        // Update changes the sprite.
        foreach (var g in flipSprites)
        {
            spriteRenderer.sprite = g;
            yield return new WaitForSeconds(flipTimer);
        }
    }
}
