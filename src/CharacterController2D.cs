using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Moves a Rigidbody2D horizontally with smoothing, mirrors the sprite to face the input direction,
/// and tracks ground contact for jumping.
/// </summary>
public class CharacterController2D : MonoBehaviour {
    // Set to true if player can attempt to control player in midair
    [SerializeField] private bool m_AirControl;

    [SerializeField] private LayerMask m_WhatIsGround;
    [SerializeField] private Transform m_GroundCheck;
    /// <summary>
    /// Radius of the overlap circle around m_GroundCheck used to detect ground.
    /// </summary>
    private const float k_GroundedRadius = .2f;
    public bool m_Grounded;
    private Rigidbody2D m_Rigidbody2D;
    [SerializeField] private float m_MovementSmoothing = .05f;
    private bool m_FacingRight = true;
    private Vector3 m_Velocity = Vector3.zero;

    [Header("Events")]
    [Space]
    public UnityEvent OnLandEvent;

    [System.Serializable]
    public class BoolEvent : UnityEvent<bool> { }

    private void Awake() {
        m_Rigidbody2D = GetComponent<Rigidbody2D>();

        if (OnLandEvent == null) OnLandEvent = new UnityEvent();
    }

    private void FixedUpdate() {
        // The previous state is kept so OnLandEvent fires only on the step the character goes from
        // airborne to grounded.
        bool wasGrounded = m_Grounded;
        m_Grounded = false;

        Collider2D[] colliders = Physics2D.OverlapCircleAll(m_GroundCheck.position, k_GroundedRadius, m_WhatIsGround);
        foreach (var t in colliders)
            if (t.gameObject != gameObject) {
                m_Grounded = true;
                if (!wasGrounded)
                    OnLandEvent.Invoke();
            }
    }

    public void Move(float move) {
        //only control the player if grounded or airControl is turned on
        if (m_Grounded || m_AirControl) {
            // The target keeps the current vertical speed, so only horizontal speed is eased and
            // gravity and jumps pass through.
            Vector3 targetVelocity = new Vector2(move, m_Rigidbody2D.velocity.y);
            // m_Velocity is SmoothDamp's running state and must persist between calls;
            // m_MovementSmoothing is roughly the time to reach the target.
            m_Rigidbody2D.velocity = Vector3.SmoothDamp(m_Rigidbody2D.velocity, targetVelocity, ref m_Velocity,
                m_MovementSmoothing);

            //If the input is moving the player right and the player is facing left...
            if (move > 0 && !m_FacingRight) {
                // ... flip the player.
                Flip();
            }
            //Otherwise if the input is moving the player left and the player is facing right...
            else if (move < 0 && m_FacingRight) {
                // ... flip the player.
                Flip();
            }
        }
    }
    //jump
    public bool Jump(float jumpForce) {
        // If the player should jump...
        if (m_Grounded) {
            // Add a vertical force to the player.
            m_Grounded = false;
            // Grounded is cleared first, so a second Jump before the next FixedUpdate returns
            // false instead of adding force again.
            m_Rigidbody2D.AddForce(new Vector2(0f, jumpForce));
            // The result tells the caller whether to play the jump animation.
            return true;
        }

        return false;
    }

    public void Dash(float move, float dashForce) {
        
    }

    private void Flip() {
        // Switch the way the player is labelled as facing.
        m_FacingRight = !m_FacingRight;

        // Multiply the player's x local scale by -1.
        Vector3 theScale = transform.localScale;
        // Negating x scale mirrors the sprite and every child; the sign stays in step with
        // m_FacingRight.
        theScale.x *= -1;
        transform.localScale = theScale;
    }
}
