/*
 * Ends the level when the player reaches this trigger. ExitRoutine hides the timer and the player,
 * shows a finish animation tinted with the player's color and unbinds input through EndLevel. It
 * then runs timed waits of 0.717 s, 0.75 s and 0.37 s so the sound and fade can finish before the
 * scene named by nextLevelName loads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FinishLevel : MonoBehaviour
{
    [SerializeField] private SpriteRenderer _anim;
    public SpriteRenderer mainRenderer;
    [SerializeField] private Animator fadeAnim;

    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip finishClip;

    private void Start()
    {
        GameManager.Instance.PlayPaperSound();
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // Both the tag and a PlayerMovement component are required; a tagged object without one is
        // ignored.
        if (other.CompareTag("Player") && other.gameObject.TryGetComponent(out PlayerMovement playerMovement))
        {
            StartCoroutine(ExitRoutine(playerMovement));
        }
    }

    void Repaint()
    {
        mainRenderer.color = GameManager.Instance.nextColor;
    }

    private static readonly int FadeIn = Animator.StringToHash("FadeIn");

    private IEnumerator ExitRoutine(PlayerMovement playerMovement)
    {
        GameManager.Instance.timer.gameObject.SetActive(false);
        playerMovement.gameObject.SetActive(false);
        // The finish animation takes the color of the character that reached the goal.
        _anim.color = playerMovement.color;
        _anim.gameObject.SetActive(true);
        GameManager.Instance.EndLevel();
        yield return new WaitForSeconds(0.717f);
        audioSource.PlayOneShot(finishClip);
        _anim.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.75f);
        fadeAnim.SetTrigger(FadeIn);
        GameManager.Instance.PlayPaperSound();
        yield return new WaitForSeconds(0.37f);
        SceneManager.LoadScene(GameManager.Instance.nextLevelName);
    }
}
