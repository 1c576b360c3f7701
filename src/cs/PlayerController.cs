/*
 * Drives a 2D player from keyboard input. Update latches the Space and F presses, and FixedUpdate
 * uses them once per physics step. That step flips the sprite, toggles the equipped state, jumps,
 * tracks jumping and falling, updates the animator, sets velocity and swaps colliders. Grounding
 * comes from the GroundCol found among the children. When falling is detected, a coroutine times
 * the airborne period and calls CameraShake.Shake if it lasted at least timeForCamShake.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class PlayerController : MonoBehaviour
{
    private Rigidbody2D rb;
    private Animator anim;
    private SpriteRenderer sr;
    private GroundCol groundCheck;

    [SerializeField] private Collider2D idleCollider;
    [SerializeField] private Collider2D runCollider;
    [SerializeField] private Collider2D fallCollider;

    [SerializeField] private CameraShake cam;

    private bool isBoEquipped;
    private bool isFalling;
    private bool isJumping;
    private bool inAir;
    private bool jumpPressed;
    private bool boPressed;

    [SerializeField] private float jumpForce = 11;
    public float timeForCamShake;

    [SerializeField] private float minYVelocity = -30;
    [SerializeField] private float maxYVelocity = 30;
    [SerializeField] private float fallMultiplier = 1.2f;
    [SerializeField] private float minSpeedLimit = 3f;
    [SerializeField] private float speed = 15f;

    private void Start()
    {
        idleCollider.enabled = true;
        runCollider.enabled = false;

        groundCheck = GetComponentInChildren<GroundCol>();
        sr = GetComponentInChildren<SpriteRenderer>();
        anim = GetComponentInChildren<Animator>();
        rb = GetComponent<Rigidbody2D>();

        rb.freezeRotation = true;

        isBoEquipped = false;

        // Seeds the flags from the animator's current parameters, so the first FixedUpdate writes
        // them back unchanged.
        isFalling = anim.GetBool("IsFalling");
        isJumping = anim.GetBool("IsJumping");
    }

    // Update is called once per frame
    void Update()
    {
        //키 입력은 다음 FixedUpdate까지 남긴다
        jumpPressed |= Input.GetKeyDown(KeyCode.Space);
        // OR-ing keeps a press from any frame until FixedUpdate clears it, so presses aren't lost
        // when several frames pass between physics steps.
        boPressed |= Input.GetKeyDown(KeyCode.F);
    }
    private void FixedUpdate()
    {
        //변수
        float velocityX = Mathf.Abs(rb.velocity.x);

        //좌우 반전
        if (rb.velocity.x > minSpeedLimit)
        {
            // Speeds between -minSpeedLimit and minSpeedLimit keep the last facing; with the limit
            // at 3, a vx of 2 leaves the flip as it was.
            sr.flipX = false;
            groundCheck.transform.localScale = Vector3.one;
        }
        else if (rb.velocity.x < -minSpeedLimit)
        {
            sr.flipX = true;
            groundCheck.transform.localScale = new Vector3(-1, 1, 1);
        }

        if (boPressed)
        {
            // The F press only toggles when the player is nearly stopped: with the limit at 3, a
            // vx of 2.5 toggles, while 4 ignores the press, which is still cleared below.
            if (Mathf.Abs(rb.velocity.x) < minSpeedLimit)
            {
                isBoEquipped = !isBoEquipped;

                anim.SetBool("IsBoEquipped", isBoEquipped);
            }
        }

        anim.SetFloat("Speed", velocityX);

        if (jumpPressed && groundCheck.IsGrounded && !isBoEquipped)
        {
            if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Base.MC_JUMP_Landing"))
            {
                // AddForce defaults to ForceMode2D.Force, so jumpForce acts as a force over one
                // step, not an instant impulse.
                rb.AddForce(Vector2.up * jumpForce);
                isJumping = true;
            }
        }
        // Both latches are cleared every step, whether they were acted on or not.
        jumpPressed = boPressed = false;

        if (!groundCheck.IsGrounded)
        {
            if (rb.velocity.y < 0)
            {
                isFalling = true;

                StartCoroutine(TimeCheck());
            }
        }

        //땅에 닿으면;
        if(groundCheck.IsGrounded && isFalling)
        {
            // Both flags reset only once a fall has been registered and ground is touched again.
            isFalling = false;
            isJumping = false;
        }

        anim.SetBool("IsFalling", isFalling);
        anim.SetBool("IsJumping", isJumping);
        Move();
        UpdateColliders();
    }

    private void Move()
    {
        float x = Input.GetAxis("Horizontal");

        if (rb.velocity.y < 0)
        {
            // This compounds each falling step, roughly: with 1.2, a vy of -5 becomes -6, then
            // about -7.2, until the clamp caps it at minYVelocity.
            rb.velocity = new Vector2(rb.velocity.x, rb.velocity.y * fallMultiplier);
        }

        float y = Mathf.Clamp(rb.velocity.y, minYVelocity, maxYVelocity);
        // Horizontal velocity is replaced outright by the -1 to 1 axis value times speed, so
        // horizontal forces don't carry over between steps.
        rb.velocity = new Vector2(x * speed, y);

        //땅에 떨어질때 그외수치 조정
        if(anim.GetCurrentAnimatorStateInfo(0).IsName("Base.MC_JUMP_Landing"))
        {
            // Scales both axes, so while landing, full input speed 15 becomes 3.75.
            this.rb.velocity *= 0.25f;
        }
    }

    private void UpdateColliders()
    {
        //ground check여부에 따단 콜라이더 활성화*
        if (!groundCheck.IsGrounded)
        {
            // Being airborne takes priority; on the ground, any nonzero horizontal velocity
            // selects the run collider, not the minSpeedLimit threshold.
            idleCollider.enabled = false;
            runCollider.enabled = false;
            fallCollider.enabled = true;
        }
        else if (rb.velocity.x != 0)
        {
            idleCollider.enabled = false;
            runCollider.enabled = true;
            fallCollider.enabled = false;
        }
        else
        {
            idleCollider.enabled = true;
            runCollider.enabled = false;
            fallCollider.enabled = false;
        }
    }

    /// <summary>
    /// Sums frame times until grounded again, and the shake is decided only on landing.
    /// </summary>
    IEnumerator TimeCheck()
    {
        float timer = 0f;
        while (!groundCheck.IsGrounded)
        {
            yield return null;
            timer += Time.deltaTime;
        }

        if(timer>= timeForCamShake)
        {
            cam.Shake();
        }
    }
}
