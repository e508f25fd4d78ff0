/*
 * Gives every SpriteRenderer on this object and its active children the colour held by the given
 * PlayerMovement.
 */
using UnityEngine;

public class ColorSplatter : MonoBehaviour
{
    public void SetupParticles(PlayerMovement playerMovement)
    {
        foreach (SpriteRenderer particle in GetComponentsInChildren<SpriteRenderer>())
        {
            particle.color = playerMovement.color;
        }
    }
}
