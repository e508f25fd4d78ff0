/*
 * Pause-menu buttons: Resume hands off to GameManager.ResumeGame, which destroys the spawned menu,
 * and Quit waits 0.25 s before quitting.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{
    public void Resume()
    {
        GameManager.ResumeGame();
    }

    public void Quit()
    {
        StartCoroutine(WaitForQuit());
    }

    private IEnumerator WaitForQuit()
    {
        yield return new WaitForSeconds(0.25f);
        Application.Quit();
    }
}
