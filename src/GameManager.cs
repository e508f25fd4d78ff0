/*
 * Runs the rounds of a level as a scene-wide singleton. Each frame it counts round time, shows the
 * time left and kills the current player once when time runs out. Each new round raises
 * OnStageReset so level objects restore themselves, keeps the previous player as a ghost and
 * spawns a fresh player; every ghost then replays its recorded input alongside the new one. Start
 * binds the reset, zoom and any-key input actions, and the first any-key press starts round one.
 * EndLevel unbinds them and clears OnStageReset before a scene load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Players from earlier rounds in the order they were added; ReplayGhosts restarts all of them
    /// at the start of each later round.
    /// </summary>
    public List<PlayerMovement> ghosts = new();
    /// <summary>
    /// Round length in seconds; the timer shows levelTime minus RoundTime.
    /// </summary>
    public double levelTime;
    public List<GameObject> splatters = new();
    /// <summary>
    /// Starts at -1 so the first NewRound call makes it 0.
    /// </summary>
    public int round = -1;
    public string nextLevelName;

    public static GameManager Instance;

    [SerializeField] private PlayerMovement playerMovement;
    public static PlayerInput Input;

    public PlayerMovement currentPlayer;
    [SerializeField] private CinemachineVirtualCamera virtualCamera;

    [SerializeField] private StartText startText;
    [SerializeField] private GameObject pauseMenu;
    private GameObject spawnedPauseMenu;
    public Animator fadeAnimator;
    
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip[] paperSounds;
    [SerializeField] private AudioClip bellSound;
    
    public bool isPaused;
    public int deathCounter;

    /// <summary>
    /// Static seconds counter advanced in Update; RecordedInputAction reads it to timestamp input.
    /// </summary>
    public static double RoundTime;

    /// <summary>
    /// Static event raised by NewRound before the new player spawns. EndLevel sets it to null so
    /// handlers from this scene are not kept after a load.
    /// </summary>
    public static Action OnStageReset;

    public Color nextColor;
    public Color currentColor;

    private void Awake()
    {
        // Only the first GameManager becomes Instance. A later one destroys this component, not
        // its GameObject, and skips the PlayerInput lookup.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
            return;
        }

        Input = GetComponent<PlayerInput>();
    }

    public TextMeshProUGUI timer;
    private bool _killedTimer;

    [SerializeField] private GameObject playerCam;
    [SerializeField] private GameObject levelCam;
    [SerializeField] private GameObject pressAnyKey;
    [SerializeField] private GameObject graveIcon;

    private void Update()
    {
        RoundTime += Time.deltaTime;
        // Shows the remaining time as MM:SS. For example, with levelTime 90 and RoundTime 25.4 the
        // remainder is 64.6 s, which gives 01:04.
        timer.text = $"{Mathf.FloorToInt((float)(levelTime - RoundTime) / 60):D2}:" +
                     $"{Mathf.FloorToInt((float)(levelTime - RoundTime) % 60):D2}";

        // _killedTimer makes the timeout kill fire once per round; NewRound clears it.
        if (RoundTime >= levelTime && !_killedTimer)
        {
            currentPlayer?.Kill();
            _killedTimer = true;
        }
    }

    public void PlayPaperSound()
    {
        // The int overload of Random.Range excludes its upper bound, so every clip can be picked;
        // an empty array would fail on the index.
        audioSource.PlayOneShot(paperSounds[Random.Range(0, paperSounds.Length)]);
    }

    public void UnsignCurrentPlayer()
    {
        if (currentPlayer)
        {
            currentPlayer.UnSignActions();
        }
    }

    public void ResetLevel(InputAction.CallbackContext callbackContext)
    {
        StartCoroutine(ResetLevelCoroutine());
    }


    private IEnumerator ResetLevelCoroutine()
    {
        // Fades out and waits 0.37 s, then unbinds input before reloading the active scene by its
        // build index.
        fadeAnimator.SetTrigger("FadeIn");
        yield return new WaitForSeconds(0.37f);
        EndLevel();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    } 

    public void NewRound()
    {
        _killedTimer = false;
        timer.gameObject.SetActive(true);
        round++;
        // Raised first so level objects reset before splatters are cleared and the new player is
        // created.
        OnStageReset?.Invoke();
        // Picks a random hue with saturation fixed at 0.8 and value at 0.98; this becomes the
        // color handed out next.
        nextColor = Color.HSVToRGB(Random.Range(0f, 1f), 0.8f, 0.98f);
        deathCounter = 0;
        foreach (GameObject g in splatters)
        {
            Destroy(g);
        }

        // The player of the round just ended becomes a ghost. On the first round currentPlayer is
        // null, so nothing is added.
        if (currentPlayer) ghosts.Add(currentPlayer);

        currentPlayer = Instantiate(playerMovement);
        audioSource.PlayOneShot(bellSound, 0.5f);
        virtualCamera.Follow = currentPlayer.transform;
        currentPlayer.GivePlayerInput();
        // Every ghost from earlier rounds starts replaying at once, alongside the new player.
        ReplayGhosts();
    }

    public static void StartNewRound()
    {
        Instance.StartCoroutine(Instance.NewRoundRoutine());
    }

    private IEnumerator NewRoundRoutine()
    {
        // Shows the start text and waits one second before the round begins.
        startText.ShowText();
        yield return new WaitForSeconds(1f);
        NewRound();
    }

    /// <summary>
    /// Returns the pending nextColor and advances it by 0.1 in hue, keeping saturation and value;
    /// for example, hue 0.2 becomes 0.3 for the next caller.
    /// </summary>
    public static Color GetNewColor()
    {
        Color formerColor = Instance.nextColor;
        Color.RGBToHSV(formerColor, out var newH, out var saturation, out var value);
        newH += 0.1f;


        Instance.nextColor = Color.HSVToRGB(newH, saturation, value);
        return formerColor;
    }

    private void ReplayGhosts()
    {
        foreach (PlayerMovement ghost in ghosts)
        {
            ghost.PlayRecordedInput();
            ghost.SetupKilledVisuals(false, false);
        }
    }

    /// <summary>
    /// Called before every scene load so the handlers bound in Start and the current player's
    /// actions do not outlive the scene. The Any action is unbound in PressedAnyKey instead.
    /// </summary>
    public void EndLevel()
    {
        Instance.UnsignCurrentPlayer();
        OnStageReset = null;
        Input.actions.FindAction("ResetLevel").performed -= ResetLevel;
        Input.actions.FindAction("Zoom").started -= ZoomOut;
        Input.actions.FindAction("Zoom").canceled -= ZoomIn;
    }

    /// <summary>
    /// While Zoom is held the level camera and grave icon are shown; ZoomIn, bound to its release,
    /// switches back to the player camera.
    /// </summary>
    private void ZoomOut(InputAction.CallbackContext callbackContext)
    {
        graveIcon.SetActive(true);
        playerCam.SetActive(false);
        levelCam.SetActive(true);
    }

    private void ZoomIn(InputAction.CallbackContext callbackContext)
    {
        graveIcon.SetActive(false);
        playerCam.SetActive(true);
        levelCam.SetActive(false);
    }

    /// <summary>
    /// Sets isPaused. The pause menu is spawned only when requested, and ResumeGame destroys
    /// whatever was spawned.
    /// </summary>
    public static void PauseGame(bool showPauseMenu)
    {
        Instance.isPaused = true;
        if (showPauseMenu)
        {
            Instance.spawnedPauseMenu = Instantiate(Instance.pauseMenu);
        }
    }

    public static void ResumeGame()
    {
        Instance.isPaused = false;
        Destroy(Instance.spawnedPauseMenu);
    }

    private void Start()
    {
        // Called for its side effect of advancing nextColor's hue once; the returned color is
        // discarded.
        GetNewColor();

        // set the active start stuff
        graveIcon.SetActive(true);
        pressAnyKey.SetActive(true);

        // These bindings stay in place until EndLevel removes them.
        Input.actions.FindAction("ResetLevel").performed += ResetLevel;
        Input.actions.FindAction("Zoom").started += ZoomOut;
        Input.actions.FindAction("Zoom").canceled += ZoomIn;
        // Any is bound for a single press. PressedAnyKey unbinds itself, switches to the player
        // camera and starts the first round.
        Input.actions.FindAction("Any").performed += PressedAnyKey;
    }

    private void PressedAnyKey(InputAction.CallbackContext callbackContext)
    {
        pressAnyKey.SetActive(false);
        Input.actions.FindAction("Any").performed -= PressedAnyKey;
        ZoomIn(callbackContext);
        NewRound();
    }
}
