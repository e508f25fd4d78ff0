/*
 * Shows each sprite of sprites on this object's SpriteRenderer in turn, frameTime seconds apart,
 * each time ChangeSprite starts the coroutine; the last sprite stays shown.
 */
using System.Collections;
using UnityEngine;

public class AnimateSprite : MonoBehaviour
{
    public Sprite[] sprites;
    [SerializeField] private float frameTime = 0.1f;

    public void ChangeSprite()
    {
        StartCoroutine(PlaySprites());
    }

    private IEnumerator PlaySprites()
    {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        for (int i = 0; i < sprites.Length; i++)
        {
            spriteRenderer.sprite = sprites[i];
            if (i < sprites.Length - 1)
            {
                yield return new WaitForSeconds(frameTime);
            }
        }
    }
}
