/*
 * Drives one player figure, either from live input or by replaying a list of recorded inputs. Each
 * live handler applies an input and appends it, with position and velocity, to recordedActions.
 * After death the same object becomes a ghost: PlayRecordedInput replays the list from the origin,
 * feeding each entry back through the same press and release methods once GameManager.RoundTime
 * reaches the entry's time. SignActions and UnSignActions must stay paired so that each input
 * event reaches a handler at most once.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerMovement : MonoBehaviour
{
    [Header("Values")]
    public float speed;

    public float jumpForce;
    [Space(3f)]
    private CharacterController2D _controller;
    private PlayerInteraction _playerInteraction;
    private static readonly int Move = Animator.StringToHash("move");
    private static readonly int Grounded = Animator.StringToHash("grounded");
    private static readonly int Jump = Animator.StringToHash("jump");

    [SerializeField] private Animator anim;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private Transform sinTrans;
    private Vector3 spriteRendererStartPosition;
    [SerializeField] private float floatSinSpeed;
    [SerializeField] private float floatSinAmount;
    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private GameObject particleSplatter;
    [SerializeField] private AudioClip[] explodeSounds;
    private static readonly int SkipSpawn = Animator.StringToHash("skipSpawn");
    public Color color;

    /// <summary>
    /// Net horizontal input: a right press adds 1 and its release subtracts 1, and left does the
    /// reverse, so holding both gives 0. For example, right down gives 1, then left down gives 0,
    /// then right up gives -1.
    /// </summary>
    public float move;
    public bool dead;

    /// <summary>
    /// True while this figure takes live input; only then does Escape toggle pause and does Kill
    /// start a new round.
    /// </summary>
    public bool thisGen = true;
    private System.Action _onUpdate;
    
    private bool canShowPauseMenu = true;

    public List<RecordedInputAction> recordedActions = new List<RecordedInputAction>();
    public int actionIndex;

    [Header("Visuals")] [SerializeField] private GameObject normalVisuals;
    [SerializeField] private SpriteRenderer deadVisuals;
    [SerializeField] private GameObject dusicka;
    /// <summary>
    /// Random phase in [0, π) for the bobbing sine, so separate figures float out of step.
    /// </summary>
    private float _randomAngle;
    // Start is called before the first frame update
    void Start()
    {
        _controller = GetComponent<CharacterController2D>();
        _playerInteraction = GetComponent<PlayerInteraction>();
        spriteRendererStartPosition = spriteRenderer.transform.localPosition;

        color = GameManager.GetNewColor();
        spriteRenderer.color = color;
        deadVisuals.color = color;
        _randomAngle = Random.Range(0f, Mathf.PI);
    }

    public void PlayRecordedInput()
    {
        
        dead = false;
        // Replay starts from the world origin with the round clock at zero, so entry times are
        // compared against GameManager.RoundTime from the start.
        transform.position = Vector3.zero;
        // Unhooks live input and switches the figure to its translucent ghost look before replay
        // begins.
        ReleasePlayerInput();
        GameManager.RoundTime = 0;
        actionIndex = 0;

        _onUpdate += PlayUpdate;
    }

    void PlayUpdate()
    {
        // Fires at most one entry per frame, in list order, once its time is reached; two entries
        // due in the same frame go out on consecutive frames.
        if (actionIndex < recordedActions.Count)
        {
            RecordedInputAction action = recordedActions[actionIndex];
            if (action.time <= GameManager.RoundTime)
            {
                CallRecordedInput(action);
                actionIndex++;
            }
        }
        
    }

    // Update is called once per frame
    private void Update()
    {
        anim.SetBool(Move, move > 0 || move < 0);
        anim.SetBool(Grounded, _controller.m_Grounded);

        // Speed scales the net input, so move 1 with speed 5 asks the controller for a horizontal
        // velocity of 5.
        _controller.Move(move * speed);
        
        // Replay runs after this frame's Move call, so a replayed press changes the velocity only
        // on the next Update.
        _onUpdate?.Invoke();



        // Only the live figure reacts to Escape, so ghosts do not toggle pause a second time.
        if (Input.GetKeyDown(KeyCode.Escape) && !GameManager.Instance.isPaused && thisGen)
        {
            GameManager.PauseGame(true);
        }
        else if(Input.GetKeyDown(KeyCode.Escape) && GameManager.Instance.isPaused && thisGen)
        {
            GameManager.ResumeGame();
        }
        
        // Bob height is sin(time * floatSinSpeed + phase) * floatSinAmount scaled by 0.5 + |move|,
        // which gives half amplitude when idle and 1.5 times the amplitude at move 1.
        sinTrans.localPosition = spriteRendererStartPosition + new Vector3(0, Mathf.Sin(Time.time * floatSinSpeed + _randomAngle) * floatSinAmount * (0.5f + Mathf.Abs(move)), 0);
    }

    public void GivePlayerInput()
    {
        thisGen = true;
        // Subscribes the live handlers; a second call without UnSignActions in between would make
        // every input fire twice.
        SignActions();
        move = 0;
        GameManager.RoundTime = 0;
    }

    public void SignActions()
    {
        GameManager.Input.actions.FindAction("Left").canceled += OnLeftReleasedPlayer; ;
        GameManager.Input.actions.FindAction("Left").started += OnLeftPressedPlayer;
        GameManager.Input.actions.FindAction("Right").started += OnRightPressedPlayer;
        GameManager.Input.actions.FindAction("Right").canceled += OnRightReleasedPlayer;
        GameManager.Input.actions.FindAction("Pickup").started += OnPickedUpPlayer;
        GameManager.Input.actions.FindAction("Interact").started += OnInteractedPlayer ;
        GameManager.Input.actions.FindAction("Jump").started += OnJumpedPlayer ;

        GameManager.Input.actions.FindAction("Kill").started += OnKillPlayer ;
    }

    public void UnSignActions()
    {
        GameManager.Input.actions.FindAction("Left").started -= OnLeftPressedPlayer;
        GameManager.Input.actions.FindAction("Left").canceled -= OnLeftReleasedPlayer;
        GameManager.Input.actions.FindAction("Right").started -= OnRightPressedPlayer;
        GameManager.Input.actions.FindAction("Right").canceled -= OnRightReleasedPlayer;
        GameManager.Input.actions.FindAction("Pickup").started -= OnPickedUpPlayer;
        GameManager.Input.actions.FindAction("Interact").started -= OnInteractedPlayer;
        GameManager.Input.actions.FindAction("Jump").started -= OnJumpedPlayer ;

        GameManager.Input.actions.FindAction("Kill").started -= OnKillPlayer ;
    }

    public void ReleasePlayerInput()
    {
        thisGen = false;
        anim.SetBool(SkipSpawn, true);
        anim.SetBool("kamo", true);

        UnSignActions();
        
        // Halves the opacity and gives the dead sprite the same tint; sortingOrder -1 draws the
        // ghost behind renderers at the default order 0.
        spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0.5f);
        deadVisuals.color = spriteRenderer.color;
        spriteRenderer.sortingOrder = -1;
    }

    void CallRecordedInput(RecordedInputAction input)
    {
        // A dead ghost ignores the rest of its recording.
        if (dead)
        {
            return;
        }
        switch (input.type)
        {
            case InputType.Left:
            {
                if (input.value == InputValue.Down)
                    OnLeftPressed();
                else
                {
                    OnLeftReleased();
                }
                break;
            }
            case InputType.Right:
            {
                if (input.value == InputValue.Down)
                    OnRightPressed();
                else
                {
                    OnRightReleased();
                }
                break;
            }
            case InputType.Jump:
            {
                OnJumpPressed();
                break;
            }
            case InputType.PickUp:
            {
                OnPickedUp();
                break;
            }
            case InputType.Interact:
            {
                OnInteract();
                break;
            }
            case InputType.Kill:
            {
                Kill();
                break;
            }
        }
    }

    public void Kill()
    {
        // Random.Range with ints excludes the maximum, so any clip index from 0 to Length - 1 can
        // be picked.
        GetComponent<AudioSource>().PlayOneShot(explodeSounds[Random.Range(0,explodeSounds.Length)]);
        dead = true;
        // Passes thisGen before it is cleared below, so the live figure gets the brief dusicka
        // effect while a ghost shows its dead sprite.
        SetupKilledVisuals(true, thisGen);
        GameObject particleGameObject = Instantiate(particleSplatter, transform.position, Quaternion.identity);
        particleGameObject.GetComponent<ColorSplatter>().SetupParticles(this);
        Destroy(particleGameObject, 2f);
        // Every death, live or replayed, adds this figure to the ghost list and raises the
        // counter.
        GameManager.Instance.ghosts.Add(this);
        GameManager.Instance.deathCounter += 1;
        if (thisGen)
        {
            GameManager.StartNewRound();
        }
        // Drops any carried item where it is and re-enables the collider that PickUp turned off.
        if(_playerInteraction.heldPickupable != null)
        {
            _playerInteraction.heldPickupable.GetComponent<Collider2D>().enabled = true;
            _playerInteraction.heldPickupable = null;
        }
        ReleasePlayerInput();
        thisGen = false;
        
    }

    public void SetupKilledVisuals(bool value, bool wasThisGen = false)
    {
        // With value true every collider in the hierarchy is turned off, so the body no longer
        // blocks or triggers anything; with false they are all turned back on.
        foreach (Collider2D col in GetComponentsInChildren<Collider2D>())
        {
            col.enabled = !value;
        }

        rb.isKinematic = value;
        rb.velocity = Vector2.zero;

        normalVisuals.SetActive(!value);
        
        // The live figure spawns a tinted dusicka object that lasts half a second, while ghosts
        // instead toggle their dead sprite to match value.
        if (wasThisGen)
        {
            GameObject item = Instantiate(dusicka, transform.position + Vector3.up * 0.3f, Quaternion.identity);
            item.GetComponent<SpriteRenderer>().color = color;
            
            Destroy(item, 0.5f);
        }
        else
        {
            deadVisuals.gameObject.SetActive(value);
        }
        // Clears the held direction so Update stops moving the body and the animator leaves the
        // moving state.
        move = 0;
    }

    public void ResetLevel()
    {
    }

    #region Input
    /// <summary>
    /// The Kill entry is recorded before Kill runs, so the list already ends with it when the new
    /// round is started.
    /// </summary>
    private void OnKillPlayer(InputAction.CallbackContext obj)
    {
        recordedActions.Add(new RecordedInputAction(InputType.Kill, InputValue.Down, transform.position, rb.velocity));
        Kill();
    }
    /// <summary>
    /// Each live handler applies the input first and then records its type, edge, position and
    /// velocity for replay.
    /// </summary>
    private void OnLeftPressedPlayer(InputAction.CallbackContext obj)
    {
        OnLeftPressed();
        recordedActions.Add(new RecordedInputAction(InputType.Left, InputValue.Down, transform.position, rb.velocity));
    }
    private void OnLeftReleasedPlayer(InputAction.CallbackContext obj)
    {
        // A release is ignored while the recording is empty, so releasing a key pressed before the
        // handlers were subscribed does not leave move at ±1.
        if (recordedActions.Count > 0)
        {
            OnLeftReleased();
            recordedActions.Add(new RecordedInputAction(InputType.Left, InputValue.Up, transform.position, rb.velocity));
        }
        
    }
    private void OnRightPressedPlayer(InputAction.CallbackContext obj)
    {
        OnRightPressed();
        recordedActions.Add(new RecordedInputAction(InputType.Right, InputValue.Down, transform.position, rb.velocity));
    }
    private void OnRightReleasedPlayer(InputAction.CallbackContext obj)
    {
        if (recordedActions.Count > 0)
        {
            OnRightReleased();
            recordedActions.Add(new RecordedInputAction(InputType.Right, InputValue.Up, transform.position, rb.velocity));
        }
    }
    private void OnJumpedPlayer(InputAction.CallbackContext obj)
    {
        OnJumpPressed();
        recordedActions.Add(new RecordedInputAction(InputType.Jump, InputValue.Down, transform.position, rb.velocity));
    }
    private void OnPickedUpPlayer(InputAction.CallbackContext obj)
    {
        OnPickedUp();
        recordedActions.Add(new RecordedInputAction(InputType.PickUp, InputValue.Down, transform.position, rb.velocity));
    }
    private void OnInteractedPlayer(InputAction.CallbackContext obj)
    {
        OnInteract();
        recordedActions.Add(new RecordedInputAction(InputType.Interact, InputValue.Down, transform.position, rb.velocity));
    }

    public void OnRightPressed()
    {
        move++;
    }

    public void OnRightReleased()
    {
        move--;
    }

    public void OnLeftPressed()
    {
        move--;
    }

    public void OnLeftReleased()
    {
        move++;
    }

    /// <summary>
    /// The jump animation fires only when the controller reports a jump, which happens only while
    /// grounded.
    /// </summary>
    public void OnJumpPressed()
    {
        if(_controller.Jump(jumpForce))
            anim.SetTrigger(Jump);
    }

    public void OnPickedUp()
    {
        _playerInteraction.PickUp();
    }

    public void OnInteract()
    {
        _playerInteraction.Interact(this);
    }
    
    public void OnDashPressed()
    {
    }

    #endregion
}
