/*
 * Data types for recorded player input. Each record holds the control used, whether it went down
 * or up, the time, and the player's position and velocity at that moment for replay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class InputRecorder : MonoBehaviour
{
    [SerializeField] private PlayerInput playerInput;

    public List<RecordedInputAction> recordedActions = new();
}

[Serializable]
public class RecordedInputAction
{
    public double time;
    public InputType type;
    public InputValue value;

    /// <summary>
    /// Left false by the constructor.
    /// </summary>
    [Header("for replay")] public bool performed;
    public Vector3 recordedPosition;
    public Vector2 velocity;

    public RecordedInputAction(InputType type, InputValue value, Vector3 recordedPosition, Vector2 velocity)
    {
        // The time comes from the static GameManager.RoundTime when the record is created, not
        // from a parameter.
        time = GameManager.RoundTime;
        this.type = type;
        this.value = value;
        this.recordedPosition = recordedPosition;
        this.velocity = velocity;
    }
}

public enum InputType
{
    Left,
    Right,
    Jump,
    PickUp,
    Interact,
    Kill
}

public enum InputValue
{
    Down,
    Up
}
