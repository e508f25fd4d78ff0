/*
 * Main-menu actions for UI buttons. Play and Quit each trigger the fade, play a random clip and
 * wait 0.37 s so the fade is seen before the next scene loads or the application quits. Two
 * further buttons open web pages in the system browser.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class Menu : MonoBehaviour
{
    [SerializeField] private Animator fadeAnimator;
    
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip[] audioClip;
    private void Start()
    {
        // Plays one random clip when the menu loads.
        audioSource.PlayOneShot(audioClip[Random.Range(0, audioClip.Length)]);
    }
    
    public void Play()
    {
        StartCoroutine(WaitForPlay());
    }
    
    public void Quit()
    {
        StartCoroutine(WaitForQuit());
    }

    private static readonly int FadeIn = Animator.StringToHash("FadeIn");

    public void LoadNextScene()
    {
        // Loads the scene whose build index follows the menu's, so the first level must come
        // directly after it in the build order.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    private IEnumerator WaitForPlay()
    {
        fadeAnimator.SetTrigger(FadeIn);
        audioSource.PlayOneShot(audioClip[Random.Range(0, audioClip.Length)]);
        yield return new WaitForSeconds(0.37f);
        LoadNextScene();
    }
    private IEnumerator WaitForQuit()
    {
        fadeAnimator.SetTrigger(FadeIn);
        audioSource.PlayOneShot(audioClip[Random.Range(0, audioClip.Length)]);
        yield return new WaitForSeconds(0.37f);
        // Application.Quit has no effect when running in the editor.
        Application.Quit();
    }

    public void OpenGnomerSite()
    {
        Application.OpenURL("https://store.steampowered.com/app/3112030/Gnomer/");
    }
    
    public void OpenRubySite()
    {
        Application.OpenURL("https://studio-games.example/");
    }
}
