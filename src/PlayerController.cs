/*
 * Drives a physics-based player whose only input is the primary mouse button or touch. Each frame,
 * Update refreshes IsStill, tilts the body from velocity, reads input unless _BlockInputs is set,
 * and then applies the screen bounds. A press while resting jumps, and a press in mid-air starts a
 * slow-motion charge that ends in a downward Stomp, either on release or after a scheduled delay.
 * Landing on a platform parents the player to it and clears the stomp flag. DisablePlayer,
 * PlayerDie and EnablePlayer followed by Activate switch simulation and inputs off and back on.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public RectTransform Body;
    Vector2 SpawnPosition;
    Rigidbody2D _Rb;
    /// <summary>
    /// Allows one stomp per airtime; it is set when a charge starts and cleared only by a platform
    /// landing or Activate.
    /// </summary>
    bool _alreadyStomped;

    [Header("Estados")]
    public bool IsStill;
    float _BodyAngle;
    public bool _BlockInputs;
    [SerializeField] ParticleSystem _Trail;
    [Header("Física")]
    public float JumpForce = 2000;
    public float SideForce = 2050;
    /// <summary>
    /// While true, the next jump uses a fixed near-vertical impulse and platform landings are
    /// ignored.
    /// </summary>
    bool _FirstJump = true;
    float _maxSlowTime = 1;

    private void Awake()
    {
        _Rb = GetComponent<Rigidbody2D>();
        SpawnPosition = transform.position;
    }
    private void Update()
    {
        PlayerState();
        RotationBody();
        if (!_BlockInputs)
        {
            PlayerInputs();
        }
        OutMapActions();        
    }
    /// <summary>
    /// Turns at half the vertical speed in degrees per second, with the sign set by horizontal
    /// direction; with vy = 200 and vx &gt; 0 the body turns 100 degrees per second about -z. When
    /// vx is zero there is no spin.
    /// </summary>
    void RotationBody()
    {
        if (_Rb.velocity.x > 0)
        {
            Body.Rotate(Vector3.back / 2 * _Rb.velocity.y * Time.deltaTime);
        }
        else if (_Rb.velocity.x < 0)
        {
            Body.Rotate(Vector3.forward / 2 * _Rb.velocity.y * Time.deltaTime);
        }
    }
    void PlayerState()
    {
        IsStill = _Rb.velocity == Vector2.zero;

    }
    /// <summary>
    /// Snaps the body to the nearest quarter turn, so a 100 degree tilt becomes 90 and 320 falls
    /// through to 0.
    /// </summary>
    void NormalizeRotation()
    {
        _BodyAngle = Mathf.Abs(Body.eulerAngles.z % 360);
        if (_BodyAngle > 45 && _BodyAngle <= 135)
        {
            Body.eulerAngles = new Vector3(0, 0, 90);
        }
        else if (_BodyAngle > 135 && _BodyAngle <= 225)
        {
            Body.eulerAngles = new Vector3(0, 0, 180);
        }
        else if (_BodyAngle > 225 && _BodyAngle <= 315)
        {
            Body.eulerAngles = new Vector3(0, 0, 270);
        }
        else
        {
            Body.eulerAngles = new Vector3(0, 0, 0);
        }
    }
    void PlayerInputs()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // Presses whose world-space y is above 844 are ignored.
            if (Camera.main.ScreenPointToRay(Input.mousePosition).origin.y > 844)
            {
                return;
            }
            if (!IsStill)
            {
                if (_Rb.velocity.y != 0 && !_alreadyStomped)
                {
                    _alreadyStomped = true;
                    GameManager.Instance.SlowMotion(true);
                    MyParticleCharSystem.Instance.ActivateChargeEffect();
                    // The fallback stomp delay is _maxSlowTime times slowTimeScale, so a scale of
                    // 0.3 gives 0.3 seconds. Returning here keeps the same press from also
                    // reaching Jump.
                    Invoke(nameof(Stomp), _maxSlowTime * GameManager.Instance.slowTimeScale);
                    return;
                }
            }
            if (IsStill)
            {
                Jump();
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            // Releasing during slow motion cancels the scheduled Stomp and runs it at once, so the
            // stomp fires only once.
            if (GameManager.Instance.IsSlowMotion)
            {
                CancelInvoke(nameof(Stomp));
                Stomp();

            }
        }
    }

    void Jump()
    {
        AudioManager.Instance.PlayPlayerJump();
        MyParticleCharSystem.Instance.SpawnOnJumpEffect();
        if (_FirstJump)
        {
            // The 0.1 sideways push gives vx a nonzero sign, which lets RotationBody start
            // spinning.
            _Rb.AddForce(new Vector2(0.1f, JumpForce), ForceMode2D.Impulse);
            _FirstJump = false;
        }
        else
        {
            float _midSpeed = GameManager.Instance.CurrentMidSpeed;
            // The sideways push swings with time: with midSpeed 2, amplitude 100 and a cosine of
            // 0.5, x = 2 × 0.5 × 100 = 100.
            _Rb.AddForce(new Vector2(_midSpeed * Mathf.Cos(Time.time  * _midSpeed) * GameManager.Instance.CurrentMidAmpl, JumpForce), ForceMode2D.Impulse);


        }
    }

    void Stomp()
    {
        MyParticleCharSystem.Instance.DesactivateChargeEffect();
        GameManager.Instance.SlowMotion(false);
        // Velocity is cleared before the impulse so the downward push of four jump forces does not
        // depend on the current motion.
        _Rb.velocity = Vector2.zero;
        _Rb.AddForce(new Vector2(0, -JumpForce * 4), ForceMode2D.Impulse);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Wall"))
        {
            AudioManager.Instance.PlayPlayerWallHit();
            CameraManager.Instance.Shake(0.15f, 25f, 10 , 90);

            if (transform.position.x < 0)
            {
                MyParticleCharSystem.Instance.SpawnParticleEffectSparkLeft();
            }
            else
            {
                MyParticleCharSystem.Instance.SpawnParticleEffectSparkRight();
            }
        }
        if (collision.gameObject.CompareTag("Platform"))
        {
            // Only contacts while falling or resting count as landings, and none count before the
            // first jump has been spent.
            if (_Rb.velocity.y <= 0 && !_FirstJump)
            {
                MyParticleCharSystem.Instance.SpawnOnStompEffect();
                if (GameManager.Instance.IsSlowMotion)
                {
                    CancelInvoke(nameof(Stomp));
                    MyParticleCharSystem.Instance.DesactivateChargeEffect();
                    GameManager.Instance.SlowMotion(false);
                }
                AudioManager.Instance.PlayPlayerLanding();
                _alreadyStomped = false;
                // Parenting to the platform makes the player move with it until OnCollisionExit2D
                // reparents it.
                transform.SetParent(collision.gameObject.transform);
                collision.gameObject.GetComponent<PlatformObject>().Next();
                NormalizeRotation();
                CameraManager.Instance.Shake(0.5f, 50f, 20, 90);

                // At a score of zero the next jump is the fixed first jump again.
                if (GameManager.Instance.Score == 0)
                {
                    _FirstJump = true;
                }
            }
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Platform"))
        {
            transform.SetParent(collision.gameObject.transform.parent);
            transform.SetSiblingIndex(4);

        }
    }

    /// <summary>
    /// The else-if chain applies at most one rule per frame, and falling below -1085 takes
    /// priority. The x clamp keeps the body's half-width inside ±540.
    /// </summary>
    void OutMapActions()
    {
        if (transform.position.y < -1085)
        {
            PlayerDie();
        }
        else if (transform.position.x > 540 - Body.sizeDelta.x / 2)
        {
            transform.position = new Vector2(540 - Body.sizeDelta.x / 2, transform.position.y);
        }
        else if (transform.position.x < -540 + Body.sizeDelta.x / 2)
        {
            transform.position = new Vector2(-540 + Body.sizeDelta.x / 2, transform.position.y);
        }
        else if(transform.position.y > 480)
        {
            if (_Rb.velocity.y > 0)
            {
                // Above y 480, upward speed is eased toward zero; at 60 fps about 3.3 percent of
                // vy is removed each frame.
                _Rb.velocity = Vector2.Lerp(_Rb.velocity, new Vector2(_Rb.velocity.x, 0), 2 * Time.deltaTime);
            }
        }
    }
    /// <summary>
    /// Unlike DisablePlayer, this also hides the body, moves it back to SpawnPosition and asks
    /// GameManager for the end screen.
    /// </summary>
    void PlayerDie()
    {
        StopAllCoroutines();
        CancelInvoke(nameof(Stomp));
        _Rb.velocity = Vector2.zero;
        transform.localPosition = SpawnPosition;
        Body.gameObject.SetActive(false);
        _BlockInputs = true;
        _Rb.simulated = false;
        _Trail.Stop();
        GameManager.Instance.SpawnEndGame();
    }
    public void DisablePlayer()
    {
        _BlockInputs = true;
        StopAllCoroutines();
        CancelInvoke(nameof(Stomp));
        _Rb.velocity = Vector2.zero;
        _Rb.simulated = false;
        _Trail.Stop();
    }
    public void EnablePlayer()
    {
        Body.eulerAngles = Vector3.zero;
        transform.localPosition = new Vector3(0, 125, 0);
        Body.gameObject.SetActive(true);
        // Physics and inputs stay off for half a second after the body reappears.
        Invoke("Activate", 0.5f);

    }
    public void Activate()
    {
        _BlockInputs = false;
        _Rb.simulated = true;
        _alreadyStomped = false;
        _FirstJump = true;
        _Trail.Play();
    }
}
