/*
 * Runs one rider of a lane-based runner on a CharacterController. Start picks a per-frame
 * coroutine from IsHost: the host moves forward, handles jumps, rolls and lane changes from a
 * one-frame input, and updates its shadow. The other rider is parented under its partner and only
 * updates its shadow. A separate coroutine rebuilds the score every 0.2 s and stores it through
 * EncryptUtil. Damage and Respawn grant timed invulnerability by blinking the renderers while
 * collisions between the player and physics layers are ignored. IsHost is read in Start and
 * Respawn, so changing it later does not switch the running loop until Respawn.
 */
using UnityEngine;
using System.Collections;
using Tools;

/// <summary>
/// Unity adds a CharacterController when this component is added, so the null check in Start only
/// logs.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class PlayerController : MonoBehaviour {
    public float speedMove = 5f;
    /// <summary>
    /// Multiplied by Time.deltaTime to give the per-frame Lerp fraction for sideways moves. At 12
    /// and 60 fps, settling into a lane covers 0.2 of the remaining gap per frame, a bump step 0.4
    /// and a gyro step 0.3.
    /// </summary>
    public float turnSmooth = 12f;
    /// <summary>
    /// Side lanes sit at x = -laneDistance and +laneDistance, and the middle lane at x = 0.
    /// CheckLane looks this far for walls; CheckLane2 looks half as far and clamps x at 1.25 times
    /// this value.
    /// </summary>
    public float laneDistance = 1.6f;
    /// <summary>
    /// Subtracted from moveDir.y, scaled by deltaTime, each frame; jumpValue is the upward velocity
    /// a jump adds.
    /// </summary>
    public float gravity;
    public float jumpValue;
    /// <summary>
    /// Hit points. UpdateAction loops while life is above zero. A value above 1 at Start plays the
    /// opening shield effect, and dropping to exactly 1 ends the shield.
    /// </summary>
    public int life = 1;
    public float acceleration;

    public const float AgelessDuration = 3f;
    /// <summary>
    /// Multipliers CountDistanceScore applies to distance, coins and the two GameManager counters.
    /// </summary>
    public const int ScoreDistance = 10;
    public const int ScoreCoin = 10;
    public const int ScoreLiandian = 500;
    public const int ScoreCaping = 500;

    private bool _isHost = true;
	/// <summary>
	/// Last value from GyroInput; CheckLane2 reads it every frame to steer and tilt.
	/// </summary>
	private float _gyroValue = 0f;
    /// <summary>
    /// Holds a direction for a single frame: KeyInput or TouchInput sets it, the UpdateAction
    /// coroutine consumes it, and LateUpdate clears it.
    /// </summary>
    private DirectionInput directInput = DirectionInput.None;

    public enum BumpDirection {
        Left,
        Right,
        None
    }

    public enum Position
    {
        Middle,
        Left,
        Right,
        None
    }

    /// <summary>
    /// Set by Dead and cleared by Respawn.
    /// </summary>
    public bool isDead;  //resurrection
    public int respawnTimes;

    private Transform selfTransform;
    private Animator animator;
    /// <summary>
    /// Invulnerability time still left when a pause cut Blink short; Resume restarts the blink with
    /// it.
    /// </summary>
    private float blinkRemain;
    /// <summary>
    /// All child renderers, switched on and off together; Blink reads the first one to decide the
    /// next state.
    /// </summary>
    private Renderer[] _renderers;

    /// <summary>
    /// Encrypted numbers; an empty or null string reads as 0 through Score and Coin.
    /// </summary>
    public string scoreStr;
    public string coinStr;
    public bool ageless;

    public int skinId;

    private CharacterController characterController;
    private PlayerFxController playerFxController;
    private PropController propController;
    /// <summary>
    /// Result of the last characterController.Move. IsGrounded reads it, so grounding reflects the
    /// previous move.
    /// </summary>
    private CollisionFlags _collisionFlags;
    private float lastPosZ;
    private float deltaDis;
    /// <summary>
    /// Placed under the player every frame by AdjustShadow.
    /// </summary>
    public Transform shadow;
    private int playerLayer;
    private int physicsLayer;

    /// <summary>
    /// Direction of the bump currently playing. The partner reads it through GetBumpDirection to
    /// decide whether it may push into this player's lane.
    /// </summary>
    private BumpDirection eBumpDirection;
    /// <summary>
    /// Copied from the partner at the start of each CheckLane.
    /// </summary>
    private BumpDirection ePatternerBumpDirection;//bump direction of his/her patterner
    
    /// <summary>
    /// Target x of the outward leg of a bump, computed from the lane and the bump distance.
    /// </summary>
    private float fBumpLeftPosX;
    private float fBumpRightPosX;
    /// <summary>
    /// Bump offsets: Big when the target lane holds the partner, Normal when a wall is hit, Small
    /// when pushing outward from a side lane.
    /// </summary>
    private float fBumpDistanceBig = 0.9f;
    private float fBumpDistanceNormal = 0.7f;
    private float fBumpDistanceSmall = 0.5f;
    private Vector3 moveDir;

    /// <summary>
    /// Current lane. A non-host rider is set to None, so it never blocks its partner's lane
    /// changes.
    /// </summary>
    public Position positionStand;
    private bool bBumpLeft = false;//bump left when coming into side
    private bool bBumpRight = false;//whether bump right when coming into left side
    /// <summary>
    /// False while a bump moves out toward its target x, true while it returns to the lane centre.
    /// </summary>
    private bool bBumpBack = false;

    public int Score
    {
        get
        {
            // Returns 0 without decrypting when nothing has been stored yet or after Clear.
            if (string.IsNullOrEmpty(scoreStr)) return 0;
            return EncryptUtil.DecryptDES2Int(scoreStr);
        }
    }

    public int Coin
    {
        get
        {
            if (string.IsNullOrEmpty(coinStr)) return 0;
            return EncryptUtil.DecryptDES2Int(coinStr);
        }
    }

    private GameObject _bike;
    private GameObject _bikeShake;

    /// <summary>
    /// Caches the transform and makes sure a PropController exists, so the power-up wrappers can
    /// forward to it without null checks, even before Start.
    /// </summary>
    void Awake() {
        selfTransform = transform;
        propController = GetComponent<PropController>();
        if (propController == null) {
            propController = gameObject.AddComponent<PropController>();
        }
    }

    void Start() {
        characterController = GetComponent<CharacterController>();
        if (characterController == null) {
            Debug.LogError("CharacterController is null!");
        }
        playerFxController = GetComponent<PlayerFxController>();
        animator = GetComponent<Animator>();

        // PerformMotion does nothing in the reward scene, so the run clip is started directly
        // here, with a different clip for each rider.
        if (GameAttribute.instance.isRewardScene) {
            if (IsHost) {
                animator.Play(NameHashUtil.run2Hash);
            } else {
                animator.Play(NameHashUtil.run22Hash);
            }
        }
        // 查找所有的renderers
        _renderers = GetComponentsInChildren<Renderer>();

        speedMove = GameManager.instance.GetPlayerSpeed();

        eBumpDirection = BumpDirection.None;
        ePatternerBumpDirection = BumpDirection.None;
        
        lastPosZ = 0f;
        deltaDis = 0f;

        // Layer ids for IgnoreLayerCollision, which switches collision for every object on the two
        // layers, not just this one.
        playerLayer = LayerMask.NameToLayer("PlayerLayer");
        physicsLayer = LayerMask.NameToLayer("PhysicsLayer");

        // The non-host rides parented under its partner, so its CharacterController is disabled
        // and only its shadow is kept in place.
        if (IsHost) {
            StartCoroutine(UpdateAction());
        } else {
            characterController.enabled = false;
            StartCoroutine(UpdateShadow());
        }

        // Turns player/physics collisions back on in case an earlier Blink left them ignored.
        Physics.IgnoreLayerCollision(playerLayer, physicsLayer, false);
        StartCoroutine(CountDistanceScore());

        if (!GameAttribute.instance.isRewardScene && life > 1) {
            playerFxController.PlayOpeningFx(OpeningPowerUpType.Opening_Shield);
        }
    }


    void LateUpdate() {
        // LateUpdate runs after coroutines resumed by yield return 0 in the same frame, so each
        // input affects exactly one frame of UpdateAction.
        directInput = DirectionInput.None;
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Freezes the visuals only: animator speeds go to 0, every child carrying an iTween is paused,
    /// and particle emission stops. Movement halts because UpdateAction checks isPause.
    /// </summary>
    public void Pause() {
        gameObject.GetComponent<Animator>().speed = 0f;

        Animator[] animators = gameObject.GetComponentsInChildren<Animator>();
        for (int i = 0; i < animators.Length; i++) {
            animators[i].speed = 0f;
        }

        iTween[] iTweens = gameObject.GetComponentsInChildren<iTween>();
        for (int i = 0; i < iTweens.Length; i++) {
            iTween.Pause(iTweens[i].gameObject);
        }

        ParticleSystem[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particleSystems.Length; i++) {
            particleSystems[i].enableEmission = false;
        }
    }

    /// <summary>
    /// Reverses Pause: speeds return to 1, tweens resume and emission is re-enabled.
    /// </summary>
    public void Resume() {
        gameObject.GetComponent<Animator>().speed = 1.0f;
        Animator[] animators = gameObject.GetComponentsInChildren<Animator>();
        for (int i = 0; i < animators.Length; i++) {
            animators[i].speed = 1.0f;
        }

        iTween[] iTweens = gameObject.GetComponentsInChildren<iTween>();
        for (int i = 0; i < iTweens.Length; i++) {
            iTween.Resume(iTweens[i].gameObject);
        }

        ParticleSystem[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < particleSystems.Length; i++) {
            particleSystems[i].enableEmission = true;
        }

        // 播放无敌剩余的闪烁
        if (blinkRemain > 0) {
            // Blink set ageless to false when it stopped on pause, so SetAgeless starts a new
            // blink with the time that was left.
            SetAgeless(blinkRemain);
            blinkRemain = 0;
        }
    }

    //死亡后复活
    public void Respawn() {
        // Respawn always continues with at least one life.
        if (life < 1) {
            life = 1;
        }

        PowerUpType curPowerUpType = propController.CurPowerUpType;
        OpeningPowerUpType curOpeningPowerUpType = propController.CurOpeningPowerUpType;

        // With one life left, the Fangdumianju power-up and the opening shield are ended instead
        // of being carried through the respawn.
        if (life == 1) {
            if (curPowerUpType == PowerUpType.Fangdumianju) {
                propController.EndPowerUp(PowerUpType.Fangdumianju, false);
            }
            if (curOpeningPowerUpType == OpeningPowerUpType.Opening_Shield) {
                EndOpeningPowerup(OpeningPowerUpType.Opening_Shield);
            }
            
        }


        // These three power-ups are always ended on respawn, whatever the life count.
        if (curPowerUpType == PowerUpType.Adiwang ||
                      curPowerUpType == PowerUpType.Tiekucha ||
                      curPowerUpType == PowerUpType.Lvmaozi) {
            propController.EndPowerUp(curPowerUpType, false);
        }

        // Clearing ageless here is what lets the SetAgeless call at the end start a new Blink,
        // because SetAgeless does nothing while ageless is true.
        ageless = false;
        isDead = false;
        blinkRemain = 0f;
        PerformMotion(MotionType.Run);              //resurrection run again
        Physics.IgnoreLayerCollision(playerLayer, physicsLayer, false);
        

        // Stops the shadow and score loops and any running Blink before restarting them, so each
        // runs only once. UpdateAction has already ended, since Dead is reached only after it.
        StopAllCoroutines();
        if (_isHost) {
           StartCoroutine(UpdateAction());
        } else {
            characterController.enabled = false;
            StartCoroutine(UpdateShadow());
        }

        StartCoroutine(CountDistanceScore());

        // 复活无敌3s
        SetAgeless(AgelessDuration);
    }

    /// <summary>
    /// Runs every frame while life is above zero. Once GetHurt brings life to 0 or below, the loop
    /// ends at its next check and Dead runs once. The reward scene steers by gyro through
    /// CheckLane2; otherwise lanes come from directional input.
    /// </summary>
    private IEnumerator UpdateAction() {
        //keep updating action
        while (life > 0) {
            if (GameConfig.isRunning && 
                                !GameManager.instance.isPause && 
                                !GameManager.instance.isGameOver) {
                if (!GameAttribute.instance.isRewardScene) {
                    CheckLane();
                } else {
                    CheckLane2();
                }
                MoveForward();
            }

            yield return 0;
        }
        Dead();
    }

    /// <summary>
    /// Never exits by itself; only StopAllCoroutines, as in Respawn, ends it.
    /// </summary>
    IEnumerator UpdateShadow() {
        while (true) {
            AdjustShadow();
            yield return 0;
        }
    }

    private void Dead() {
        isDead = true;
        GameManager.instance.GameOver();
    }

    /// <summary>
    /// Pushes the player 3 units back along z under five times the normal gravity. It finishes once
    /// z is within 0.05 of the target or past it.
    /// </summary>
    private IEnumerator MoveBack() {
        float dst = transform.position.z - 3f;
        bool complete = false;


        while (!complete) {
            moveDir.y -= 5.0f * gravity * Time.deltaTime;
            moveDir.z = 0.0f;

            // z is reset first and then 8 units backward are added, so the backward speed stays
            // fixed while the fall speed in y keeps growing.
            moveDir += transform.TransformDirection(8.0f * Vector3.back);
            _collisionFlags = characterController.Move(moveDir * Time.deltaTime);

            if (transform.position.z - dst < 0.05f) {
                complete = true;
            }

            yield return 0;
        }
        yield return 0;
    }

    /// <summary>
    /// Rebuilds the whole score from scratch every 0.2 s while the game runs. Example: 12 coins
    /// give 120, a displayed distance of 250.7 truncates to 250 and gives 2500, and one Liandian
    /// gives 500, so the total is 3120 when the Caping count is 0.
    /// </summary>
    private IEnumerator CountDistanceScore() {
        while (true) {
            yield return new WaitForSeconds(0.2f);
            if (GameConfig.isRunning && 
                            !GameManager.instance.isPause && 
                            !GameManager.instance.isGameOver) {
                int coinScore = Coin * ScoreCoin;
                int distanceScore = (int)GameManager.instance.GetDisplayDistance() * ScoreDistance;
                int liandianScore = GameManager.instance.numOfLiandian * ScoreLiandian;
                int capingScore = GameManager.instance.numOfCaping * ScoreCaping;
                int sum = distanceScore + coinScore + liandianScore + capingScore;
                // Stored only in encrypted form; Score decrypts it on read.
                scoreStr = EncryptUtil.EncryptDES(sum);
            } else {
                // When not running, it waits one extra frame on top of the 0.2 s.
                yield return 0;
            }
        }
    }

    /// <summary>
    /// Toggles all renderers every 0.15 s for the given duration; 3 s gives about 20 toggles.
    /// Collisions between the player and physics layers stay ignored throughout.
    /// </summary>
    IEnumerator Blink(float duration) {
        if (_renderers != null) {
            Physics.IgnoreLayerCollision(playerLayer, physicsLayer, true);
            while (duration > 0) {
                // On pause, the time left is saved and the loop stops. The cleanup below still
                // runs, so collisions come back and ageless is false until Resume restarts the
                // blink.
                if (GameManager.instance.isPause) {
                    blinkRemain = duration;
                    break;
                } else {
                    yield return new WaitForSeconds(0.15f);
                    SetRendererEnable(!_renderers[0].enabled);
                    duration -= 0.15f;
                }
            }

            Physics.IgnoreLayerCollision(playerLayer, physicsLayer, false);
            ageless = false;
            // Leaves the player visible whatever state the last toggle left.
            SetRendererEnable(true);
        }
    }

    private void SetRendererEnable(bool enable) {
        for (int i = 0; i < _renderers.Length; i++) {
            _renderers[i].enabled = enable;
        }
    }

    bool IsGrounded() {
        // Uses the flags from the last Move, so the result lags one move behind.
        return (_collisionFlags & CollisionFlags.CollidedBelow) != 0;
    }

    void QuickGround() {
        // Airborne Down input pushes the vertical velocity down by three jump strengths to land
        // sooner.
        moveDir.y -= jumpValue * 3;
    }

    public bool IsRolling() {
        // Checks the current state of animator layer 0 only.
        int curHash = animator.GetCurrentAnimatorStateInfo(0).nameHash;
        if (NameHashUtil.IsRoll(curHash)) {
            return true;
        }
        return false;
    }

    public bool IsJumping() {
        int curHash = animator.GetCurrentAnimatorStateInfo(0).nameHash;
        if (NameHashUtil.IsJump(curHash)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Example: life 2 and hurt 1 give life 1. Fangdumianju and the opening shield end, and 3 s of
    /// invulnerability start. At life 0, no invulnerability is granted, and UpdateAction ends and
    /// calls Dead.
    /// </summary>
    public void GetHurt(int hurt) {
        life -= hurt;
        if (propController.CurPowerUpType == PowerUpType.Fangdumianju) {
            propController.EndPowerUp(PowerUpType.Fangdumianju, false);
        }
        if (life == 1) {
            EndOpeningPowerup(OpeningPowerUpType.Opening_Shield);
        }
        if (life > 0) {
            // 受伤无敌3s
            SetAgeless(AgelessDuration);
        }
    }

    /// <summary>
    /// May return null; CheckLane treats a null partner as standing in no lane.
    /// </summary>
    public PlayerController GetOtherController() {
        return GameManager.instance.GetParterner(this);
    }

    /// <summary>
    /// Point half a unit above the player's position.
    /// </summary>
    public Vector3 GetCollectorPos() {
        return selfTransform.position + new Vector3(0f, 0.5f, 0f);
    }

    public BumpDirection GetBumpDirection() {
        return eBumpDirection;
    }

    public bool IsInBumping() {
        if (eBumpDirection == BumpDirection.None) {
            return false;
        }
        return true;
    }

    //for common use
    public void SetAgeless() {
        // Only starts when not already ageless, so overlapping calls neither stack nor extend the
        // current blink.
        if (ageless == false) {
            ageless = true;
            StartCoroutine(Blink(AgelessDuration));
        }
    }
    //for special use, duration of ageless
    public void SetAgeless(float duration) {
        if (ageless == false) {
            ageless = true;
            StartCoroutine(Blink(duration));
        }
    }
    
    /// <summary>
    /// Score and Coin read 0 afterwards, until CountDistanceScore writes the score again.
    /// </summary>
    public void Clear() {
        coinStr = string.Empty;
        scoreStr = string.Empty;
    }

    public void KeyInput(DirectionInput sdir) {
        if (sdir != DirectionInput.None) {
            // While Tiekucha is active, Down is dropped entirely. Every other accepted direction
            // also cancels the reported bump direction.
            if (propController.CurPowerUpType == PowerUpType.Tiekucha &&
                                        sdir == DirectionInput.Down) {
                return;
            }
            directInput = sdir;
            eBumpDirection = BumpDirection.None;
        } 
    }

    /// <summary>
    /// Same handling as KeyInput.
    /// </summary>
    public void TouchInput(DirectionInput sdir) {
        if (sdir != DirectionInput.None) {
            if (propController.CurPowerUpType == PowerUpType.Tiekucha &&
                                        sdir == DirectionInput.Down) {
                return;
            }
            directInput = sdir;
            eBumpDirection = BumpDirection.None;
        }
    }

    void MoveForward() {
        // Re-read every frame, so speed changes from GameManager apply right away.
        speedMove = GameManager.instance.GetPlayerSpeed();

        if (IsGrounded()) {
            // On the ground, the leftover fall speed is dropped. Jump adds jumpValue after this
            // reset, so the jump velocity survives into this frame's move.
            moveDir = Vector3.zero;
            if (directInput == DirectionInput.Up) {
                Jump();
            }
        } else {
            if (directInput == DirectionInput.Down) {
                QuickGround();
            }
        }

        // z is overwritten before the forward speed is added, so forward speed never builds up
        // across frames.
        moveDir.z = 0.0f;
        moveDir += Vector3.forward * speedMove;
        moveDir.y -= gravity * Time.deltaTime;

        // No move while time is frozen, so the collision flags keep their last value.
        if (Time.timeScale > 0f) {
            _collisionFlags = characterController.Move(moveDir * Time.deltaTime);
        }

        AdjustShadow();
    }

    /// <summary>
    /// Casts straight down against buildings and obstacles. The shadow goes 0.08 above the surface
    /// hit; with no hit, it keeps its old height. It is shifted in x by the sine of the roll angle.
    /// </summary>
    private void AdjustShadow() {
        RaycastHit hit;
        LayerMask layerMask = (1 << LayerMask.NameToLayer("BuildingLayer")) | 
                                        (1 << LayerMask.NameToLayer("ObstacleLayer"));
        float sinz = 0.0f;
        if (IsHost) {
            // The non-host rides its partner, so it uses the partner's roll for the sideways
            // shadow shift.
            sinz = Mathf.Sin(Mathf.Deg2Rad * selfTransform.localEulerAngles.z);
        } else {
            sinz = Mathf.Sin(Mathf.Deg2Rad * GetOtherController().transform.localEulerAngles.z);
        }
        float y = shadow.position.y;
        if (Physics.Raycast(selfTransform.position, Vector3.down, out hit, Mathf.Infinity, layerMask.value)) {
            y = selfTransform.position.y - hit.distance + 0.08f;
        }
        shadow.position = new Vector3(selfTransform.position.x - sinz, y, selfTransform.position.z);
        shadow.eulerAngles = new Vector3(270.0f, 0.0f, 0.0f);
    }

    void Jump() {
        PerformMotion(MotionType.Jump);       
    }

    /// <summary>
    /// Adds 1.15 jump strengths on top of the one PerformMotion adds when the jump is allowed,
    /// giving 2.15 in total; if the jump is refused, only the 1.15 is added.
    /// </summary>
    void JumpSeccond() {
        PerformMotion(MotionType.Jump);
        moveDir.y += jumpValue * 1.15f;
    }

    /// <summary>
    /// Handles lane changes and bumps for the lane-based game. Left or Right input moves to the
    /// next lane unless the partner holds it or a wall lies within laneDistance, in which case a
    /// bump plays. A bump goes out to a target x and comes back to the lane centre, and Down input
    /// rolls at the end in any lane.
    /// </summary>
    private void CheckLane() {
        PlayerController otherController = GetOtherController();
        Position otherPosition = Position.None;
        if (otherController != null) {
            otherPosition = otherController.positionStand;
        }

        if (GameManager.instance.GetParterner(this) != null) {
            ePatternerBumpDirection = GameManager.instance.GetParterner(this).GetBumpDirection();
        }

        RaycastHit hit;
        // Only the wall layer blocks a lane change.
        LayerMask layerMask = (1 << LayerMask.NameToLayer("WallLayer"));
        Vector3 pos = selfTransform.position;
        Vector3 posLeft = pos + new Vector3(-laneDistance, 0, 0);
        Vector3 posRight = pos + new Vector3(laneDistance, 0, 0);
        if (positionStand == Position.Middle) {
            if (directInput == DirectionInput.Right) {
                if (otherPosition == Position.Right) {
                    // If the partner in the right lane is itself bumping left toward this lane,
                    // the frame ends here with no bump and no sideways step. Otherwise this player
                    // bumps 0.9 toward the occupied lane and then returns to 0.
                    if (ePatternerBumpDirection != BumpDirection.Left) {
                        //stay wall
                        AudioManager.instance.PlaySound("crash", 0.3f, AudioManager.DefaultPriority, false);
                        PerformMotion(MotionType.BumpRight);
                        bBumpRight = true;
                        bBumpBack = false;
                        fBumpRightPosX = fBumpDistanceBig;
                        eBumpDirection = BumpDirection.Right;
                    } else {
                        return;
                    }
                } else {
                    // A wall between the centre and the right lane turns the move into a shorter
                    // bump to 0.7.
                    if (Physics.Linecast(pos, posRight, out hit, layerMask.value)) {
                        //touch wall
                        AudioManager.instance.PlaySound("crash", 0.3f, AudioManager.DefaultPriority, false);
                        PerformMotion(MotionType.BumpRight);
                        bBumpRight = true;
                        bBumpBack = false;
                        fBumpRightPosX = fBumpDistanceNormal;
                        eBumpDirection = BumpDirection.Right;
                    } else {
                        // The turn animation plays only on the ground, but the lane changes in the
                        // air as well.
                        if (IsGrounded()) {
                            PerformMotion(MotionType.TurnRight);
                        }
                        positionStand = Position.Right;
                    }
                }
            } else if (directInput == DirectionInput.Left) {
                if (otherPosition == Position.Left) {
                    if (ePatternerBumpDirection != BumpDirection.Right) {
                        //stay wall
                        AudioManager.instance.PlaySound("crash", 0.3f, AudioManager.DefaultPriority, false);
                        PerformMotion(MotionType.BumpLeft);
                        bBumpLeft = true;
                        bBumpBack = false;
                        fBumpLeftPosX = -fBumpDistanceBig;
                        eBumpDirection = BumpDirection.Left;
                    } else {
                        return;
                    }
                } else {
                    if (Physics.Linecast(pos, posLeft, out hit, layerMask.value)) {
                        //touch wall
                        AudioManager.instance.PlaySound("crash", 0.3f, AudioManager.DefaultPriority, false);
                        PerformMotion(MotionType.BumpLeft);
                        bBumpLeft = true;
                        bBumpBack = false;
                        fBumpLeftPosX = -fBumpDistanceNormal;
                        eBumpDirection = BumpDirection.Left;
                    } else {
                        if (IsGrounded()) {
                            PerformMotion(MotionType.TurnLeft);
                        }
                        positionStand = Position.Left;
                    }
                }
            }

            // The outward leg moves at twice the settle rate until within 0.01 of the target. The
            // return leg then runs to the lane centre, and both flags clear.
            if (bBumpLeft) {
                if (!bBumpBack) {
                    transform.position = Vector3.Lerp(transform.position, new Vector3(fBumpLeftPosX, transform.position.y, transform.position.z), 2.0f * turnSmooth * Time.deltaTime);
                    if (Mathf.Abs(transform.position.x - fBumpLeftPosX) < 0.01f) {
                        bBumpBack = true;
                    }
                } else {
                    transform.position = Vector3.Lerp(transform.position, new Vector3(0, transform.position.y, transform.position.z), 2.0f * turnSmooth * Time.deltaTime);
                    if (Mathf.Abs(transform.position.x) < 0.01f) {
                        bBumpLeft = false;
                        bBumpBack = false;
                    }
                }
            } else if (bBumpRight) {
                if (!bBumpBack) {
                    transform.position = Vector3.Lerp(transform.position, new Vector3(fBumpRightPosX, transform.position.y, transform.position.z), 2.0f * turnSmooth * Time.deltaTime);
                    if (Mathf.Abs(transform.position.x - fBumpRightPosX) < 0.01f) {
                        bBumpBack = true;
                    }
                } else {
                    transform.position = Vector3.Lerp(transform.position, new Vector3(0, transform.position.y, transform.position.z), 2.0f * turnSmooth * Time.deltaTime);
                    if (Mathf.Abs(transform.position.x) < 0.01f) {
                        bBumpRight = false;
                        bBumpBack = false;
                    }
                }
            } else {
                // With no bump in progress, the reported direction clears and x eases toward the
                // lane centre at the settle rate.
                eBumpDirection = BumpDirection.None;
                transform.position = Vector3.Lerp(transform.position, new Vector3(0, transform.position.y, transform.position.z), turnSmooth * Time.deltaTime);
            }
        } else if (positionStand == Position.Left) {
            if (directInput == DirectionInput.Right) {
                if (otherPosition == Position.Middle) {
                    if (ePatternerBumpDirection != BumpDirection.Left) {
                        //stay wall
                        AudioManager.instance.PlaySound("crash", 0.3f, AudioManager.DefaultPriority, false);
                        PerformMotion(MotionType.BumpRight);
                        bBumpRight = true;
                        bBumpBack = false;
                        // From the left lane with laneDistance 1.6, the target is -1.6 + 0.9 =
                        // -0.7 before returning to -1.6.
                        fBumpRightPosX = -laneDistance + fBumpDistanceBig;
                        eBumpDirection = BumpDirection.Right;
                    } else {
                        return;
                    }
                } else {
                    if (Physics.Linecast(pos, posRight, out hit, layerMask.value)) {
                        //touch wall
                        AudioManager.instance.PlaySound("crash", 0.3f, AudioManager.DefaultPriority, false);
                        PerformMotion(MotionType.BumpRight);
                        bBumpRight = true;
                        bBumpBack = false;
                        fBumpRightPosX = -laneDistance + fBumpDistanceNormal;
                        eBumpDirection = BumpDirection.Right;
                    } else {
                        if (IsGrounded()) {
                            PerformMotion(MotionType.TurnRight);
                        }
                        positionStand = Position.Middle;
                    }
                }
            } else if (directInput == DirectionInput.Left) {
                // Pushing outward from a side lane always bumps, with no partner or wall check.
                // The target is -1.6 - 0.5 = -2.1 with the default lane distance.
                AudioManager.instance.PlaySound("crash", 0.3f, AudioManager.DefaultPriority, false);
                PerformMotion(MotionType.BumpLeft);
                bBumpLeft = true;
                bBumpBack = false;
                fBumpLeftPosX = -laneDistance - fBumpDistanceSmall;
                eBumpDirection = BumpDirection.Left;
            }

            if (bBumpLeft) {
                if (!bBumpBack) {
                    transform.position = Vector3.Lerp(transform.position, new Vector3(fBumpLeftPosX, transform.position.y, transform.position.z), 2.0f * turnSmooth * Time.deltaTime);
                    if (Mathf.Abs(transform.position.x - fBumpLeftPosX) < 0.01f) {
                        bBumpBack = true;
                    }
                } else {
                    transform.position = Vector3.Lerp(transform.position, new Vector3(-laneDistance, transform.position.y, transform.position.z), 2.0f * turnSmooth * Time.deltaTime);
                    if (Mathf.Abs(transform.position.x + laneDistance) < 0.01f) {
                        bBumpLeft = false;
                        bBumpBack = false;
                    }
                }
            } else if (bBumpRight) {
                if (!bBumpBack) {
                    transform.position = Vector3.Lerp(transform.position, new Vector3(fBumpRightPosX, transform.position.y, transform.position.z), 2.0f * turnSmooth * Time.deltaTime);
                    if (Mathf.Abs(transform.position.x - fBumpRightPosX) < 0.01f) {
                        bBumpBack = true;
                    }
                } else {
                    transform.position = Vector3.Lerp(transform.position, new Vector3(-laneDistance, transform.position.y, transform.position.z), 2.0f * turnSmooth * Time.deltaTime);
                    if (Mathf.Abs(transform.position.x + laneDistance) < 0.01f) {
                        bBumpRight = false;
                        bBumpBack = false;
                    }
                }
            } else {
                eBumpDirection = BumpDirection.None;
                transform.position = Vector3.Lerp(transform.position, new Vector3(-laneDistance, transform.position.y, transform.position.z), turnSmooth * Time.deltaTime);
            }

        } else if (positionStand == Position.Right) {
            if (directInput == DirectionInput.Left) {
                if (otherPosition == Position.Middle) {
                    if (ePatternerBumpDirection != BumpDirection.Right) {
                        //stay wall
                        AudioManager.instance.PlaySound("crash", 0.3f, AudioManager.DefaultPriority, false);
                        PerformMotion(MotionType.BumpLeft);
                        bBumpLeft = true;
                        bBumpBack = false;
                        // Mirror of the left lane: 1.6 - 0.9 = 0.7 when the partner holds the
                        // middle lane.
                        fBumpLeftPosX = laneDistance - fBumpDistanceBig;
                        eBumpDirection = BumpDirection.Left;
                    } else {
                        return;
                    }
                } else {
                    if (Physics.Linecast(pos, posLeft, out hit, layerMask.value)) {
                        //touch wall
                        AudioManager.instance.PlaySound("crash", 0.3f, AudioManager.DefaultPriority, false);
                        PerformMotion(MotionType.BumpLeft);
                        bBumpLeft = true;
                        bBumpBack = false;
                        fBumpLeftPosX = laneDistance - fBumpDistanceNormal;
                        eBumpDirection = BumpDirection.Left;
                    } else {
                        if (IsGrounded()) {
                            PerformMotion(MotionType.TurnLeft);
                        }
                        positionStand = Position.Middle;
                    }
                }
            } else if (directInput == DirectionInput.Right) {
                AudioManager.instance.PlaySound("crash", 0.3f, AudioManager.DefaultPriority, false);
                PerformMotion(MotionType.BumpRight);
                bBumpRight = true;
                bBumpBack = false;
                // Outward bump to 1.6 + 0.5 = 2.1 with the default lane distance.
                fBumpRightPosX = laneDistance + fBumpDistanceSmall;
                eBumpDirection = BumpDirection.Right;
            }

            if (bBumpLeft) {
                if (!bBumpBack) {
                    transform.position = Vector3.Lerp(transform.position, new Vector3(fBumpLeftPosX, transform.position.y, transform.position.z), 2.0f * turnSmooth * Time.deltaTime);
                    if (Mathf.Abs(transform.position.x - fBumpLeftPosX) < 0.01f) {
                        bBumpBack = true;
                    }
                } else {
                    transform.position = Vector3.Lerp(transform.position, new Vector3(laneDistance, transform.position.y, transform.position.z), 2.0f * turnSmooth * Time.deltaTime);
                    if (Mathf.Abs(transform.position.x - laneDistance) < 0.01f) {
                        bBumpLeft = false;
                        bBumpBack = false;
                    }
                }
            } else if (bBumpRight) {
                if (!bBumpBack) {
                    transform.position = Vector3.Lerp(transform.position, new Vector3(fBumpRightPosX, transform.position.y, transform.position.z), 2.0f * turnSmooth * Time.deltaTime);
                    if (Mathf.Abs(transform.position.x - fBumpRightPosX) < 0.01f) {
                        bBumpBack = true;
                    }
                } else {
                    transform.position = Vector3.Lerp(transform.position, new Vector3(laneDistance, transform.position.y, transform.position.z), 2.0f * turnSmooth * Time.deltaTime);
                    if (Mathf.Abs(transform.position.x - laneDistance) < 0.01f) {
                        bBumpRight = false;
                        bBumpBack = false;
                    }
                }
            } else {
                eBumpDirection = BumpDirection.None;
                transform.position = Vector3.Lerp(transform.position, new Vector3(laneDistance, transform.position.y, transform.position.z), turnSmooth * Time.deltaTime);
            }
        }

        // Runs after the lane logic, except when an early return above ended the frame.
        if (directInput == DirectionInput.Down) {
            PerformMotion(MotionType.Roll);
        }
    }

    /// <summary>
    /// Decides from the current layer-0 state whether a motion may start. Run is allowed only out
    /// of dead or slip. Turns are refused during either jump, either roll, dead or slip. Roll and
    /// Jump are refused only during dead or slip, Slide only during dead, and Dead always passes.
    /// </summary>
    private bool CanTurnToMotion(int curHash, MotionType toMotion) {
        switch (toMotion) {
            case MotionType.Run:
                if (curHash == NameHashUtil.deadHash ||
                                        curHash == NameHashUtil.slipHash) {
                    return true;
                }
                return false;
            case MotionType.TurnLeft:
                if (curHash != NameHashUtil.jumpHash1 &&
                                        curHash != NameHashUtil.rollHash1 &&
                                        curHash != NameHashUtil.jumpHash2 &&
                                        curHash != NameHashUtil.rollHash2 &&
                                        curHash != NameHashUtil.deadHash &&
                                        curHash != NameHashUtil.slipHash) {
                    return true;
                }
                return false;
            case MotionType.TurnRight:
                if (curHash != NameHashUtil.jumpHash1 &&
                                        curHash != NameHashUtil.rollHash1 &&
                                        curHash != NameHashUtil.jumpHash2 &&
                                        curHash != NameHashUtil.rollHash2 &&
                                        curHash != NameHashUtil.deadHash &&
                                        curHash != NameHashUtil.slipHash) {
                    return true;
                }
                return false;
            case MotionType.Roll:
                if (curHash != NameHashUtil.deadHash &&
                                        curHash != NameHashUtil.slipHash) {
                    return true;
                }
                return false;
            case MotionType.Jump:
                if (curHash != NameHashUtil.deadHash &&
                                        curHash != NameHashUtil.slipHash) {
                    return true;
                }
                return false;
            case MotionType.Slide:
                if (curHash != NameHashUtil.deadHash) {
                    return true;
                } 
                return false;
            case MotionType.Dead:
                return true;
            default:
                return false;
        }
    }

    public void PerformMotion(MotionType type) {
        // In the reward scene, no animation plays and a jump adds no velocity here.
        if (GameAttribute.instance.isRewardScene) {
            return;
        }
        int curHash = animator.GetCurrentAnimatorStateInfo(0).nameHash;
        switch (type) {
            case MotionType.Run:
                if (CanTurnToMotion(curHash, MotionType.Run)) {
                    animator.CrossFade(NameHashUtil.runHash, 0.1f);
                }
                break;
            case MotionType.TurnLeft:
                if (CanTurnToMotion(curHash, MotionType.TurnLeft)) {
                    animator.CrossFade(NameHashUtil.turnLeftHash, 0.0f);
                }
                break;
            case MotionType.TurnRight:
                if (CanTurnToMotion(curHash, MotionType.TurnRight)) {
                    animator.CrossFade(NameHashUtil.turnRightHash, 0.0f);
                }
                break;
            case MotionType.Roll:
                // Does not restart a roll already playing; otherwise it picks one of two roll
                // clips with equal chance.
                if (!IsRolling() && CanTurnToMotion(curHash, MotionType.Roll)) {
                    if (UnityEngine.Random.value < 0.5f) {
                        animator.CrossFade(NameHashUtil.rollHash1, 0.1f);
                    } else {
                        animator.CrossFade(NameHashUtil.rollHash2, 0.1f);
                    }	
                }
                break;
            case MotionType.Jump:
                if (CanTurnToMotion(curHash, MotionType.Jump)) {
                    if (AudioManager.instance != null)
                        AudioManager.instance.PlaySound("jump", 0.8f, AudioManager.DefaultPriority, false);

                    if (UnityEngine.Random.value < 0.5f) {
                        animator.CrossFade(NameHashUtil.jumpHash1, 0.1f);
                    } else {
                        animator.CrossFade(NameHashUtil.jumpHash2, 0.1f);
                    }

                    // The upward velocity is added only when the jump is allowed, so a refused
                    // jump leaves moveDir untouched.
                    moveDir.y += jumpValue;
                }
                break;
            case MotionType.Slide:
                if (CanTurnToMotion(curHash, MotionType.Slide)) {
                    animator.CrossFade(NameHashUtil.slipHash, 0.1f);
                }
                break;
            // Dead and both bumps cross-fade without consulting CanTurnToMotion.
            case MotionType.Dead:
                animator.CrossFade(NameHashUtil.deadHash, 0.1f);
                break;
            case MotionType.BumpRight:
                animator.CrossFade(NameHashUtil.bumpRightHash, 0.05f);
                break;
            case MotionType.BumpLeft:
                animator.CrossFade(NameHashUtil.bumpLeftHash, 0.05f);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Gyro steering for the reward scene. The tilt sets yaw and roll, a wall within half a lane on
    /// the tilted side stops this frame's sideways step, and x eases toward a clamped target.
    /// </summary>
    private void CheckLane2() {
        // Example: gyro 0.5 gives a yaw of 35, unless GameConfig.MaxRotateY is lower, and a roll
        // of -10.
        float rotateY = _gyroValue * 70f;
        if (rotateY > GameConfig.MaxRotateY) {
            rotateY = GameConfig.MaxRotateY;
        } 
        if (rotateY < -GameConfig.MaxRotateY) {
            rotateY = -GameConfig.MaxRotateY;
        }
        transform.localEulerAngles = new Vector3(0f, rotateY, -_gyroValue * 20f);

        RaycastHit hit;
        LayerMask layerMask = (1 << LayerMask.NameToLayer("WallLayer"));
        Vector3 pos = selfTransform.position;
        Vector3 posLeft = pos + new Vector3(-laneDistance / 2, 0, 0);
        Vector3 posRight = pos + new Vector3(laneDistance / 2, 0, 0);
        if (_gyroValue > 0) {
            if (Physics.Linecast(pos, posRight, out hit, layerMask.value)) {
                return;
            }
        } 
        if (_gyroValue < 0) {
            if (Physics.Linecast(pos, posLeft, out hit, layerMask.value)) {
                return;
            }
        }

        // Steering grows faster than linearly: gyro 0.5 moves the target by 0.5 × 1.45 = 0.725,
        // while gyro 1 moves it by 2.2.
        float nextX = transform.position.x + _gyroValue * (1.2f + _gyroValue * _gyroValue);
        // Clamped to 1.25 lane widths on each side, ±2.0 with laneDistance 1.6.
        if (nextX < -laneDistance / 4 * 5) {
            nextX = -laneDistance / 4 * 5;
        } 
        if (nextX > laneDistance / 4 * 5) {
            nextX = laneDistance / 4 * 5;
        }
        transform.position = Vector3.Lerp(transform.position, new Vector3(nextX, transform.position.y, transform.position.z), turnSmooth * 1.5f * Time.deltaTime);
    }
               
    /// <summary>
    /// Adds jump velocity without any animation or state check. Every other motion type is ignored.
    /// </summary>
    public void PerformMotion2(MotionType type) {
        switch (type) {
            case MotionType.Jump:
                moveDir.y += jumpValue;
                break;
            default:
                return;
        }
        return;
    }

    /// <summary>
    /// MALE skins give 4 and FEMALE skins 3. CHARACTER items give 2 for id 301, 1 for id 302 and 0
    /// otherwise, and any other type gives 0.
    /// </summary>
    public int HetiPriority {
        get {
            ItemType type = ItemManager.Instance.GetItemById(skinId).type;
            if (type == ItemType.MALE) {
                return 4;
            } else if (type == ItemType.FEMALE) {
                return 3;
            } else if (type == ItemType.CHARACTER) {
                if (skinId == 301) {
                    return 2;
                }
                if (skinId == 302) {
                    return 1;
                }
                return 0;
            }

            return 0;
        }
    }

    public bool IsHost {
        set {
            _isHost = value;
            if (_isHost) {
                // The host loads the bike prefab from Resources, parents it at its own local
                // origin and keeps a reference to a nested child of it.
                _bike = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Player/Player_Bike") as GameObject, 
                                                        Vector3.zero, Quaternion.identity) as GameObject;
                _bike.transform.parent = transform;
                _bike.transform.localPosition = new Vector3(0, 0.0f, 0.0f);
                _bikeShake = _bike.transform.Find("jiaotache/jiaotache").gameObject;
            } else {
                // The non-host is parented under its partner, so it follows the partner's
                // transform. Its local offset depends on the skin, and other skins keep their
                // current local position.
                transform.parent = GetOtherController().transform;
                if (ItemManager.Instance.GetItemById(skinId).type == ItemType.FEMALE) {
                    transform.localPosition = new Vector3(0.0f, 0.04f, -0.18f);
                } else if (skinId == 301) {
                    transform.localPosition = new Vector3(0.0f, 0.0f, -0.3f);
                } else if (skinId == 302) {
                    transform.localPosition = new Vector3(0.0f, -0.03f, -0.33f);
                }

                // With no lane, the partner's CheckLane never sees this rider as occupying a lane.
                positionStand = Position.None;
            }
        }
        get {
            return _isHost;
        }
    }

    /// <summary>
    /// Stores the tilt for CheckLane2; it takes effect on the next frame of UpdateAction.
    /// </summary>
    public void GyroInput(float moveValue) {
        _gyroValue = moveValue;
		HideTutorial ();
    }

	private void HideTutorial() {
		// Hides the reward tutorial once the tilt exceeds 0.1 in either direction and the tutorial
		// object exists.
		if (Mathf.Abs(_gyroValue) > 0.1f && GUIController.instance != null && GUIController.instance.shakeTutorial != null) {
			GameManager.instance.HideRewardTutorial();
		}
	}

    //Power up logic
    public PowerUpType GetCurPowerUpType() {
        return propController.CurPowerUpType;
    }

    public OpeningPowerUpType GetCurOpeningPowerUpType() {
        return propController.CurOpeningPowerUpType;
    }

    public float GetPowerUpRate() {
        return propController.CurPowerupRate;
    }

    public float GetPowerupDuration() {
        return propController.GetPowerupDuration();
    }

    /// <summary>
    /// These wrappers forward to the PropController that Awake guarantees is present.
    /// </summary>
    public void CollectPowerUp(PowerUpType type, Transform powerup = null) {
        propController.CollectPowerUp(type, powerup);
    }

    public void UseOpeningPowerup(OpeningPowerUpType type) {
        propController.UseOpeningPowerup(type);
    }

    /// <summary>
    /// Also called by GetHurt and Respawn when life drops to or stays at 1.
    /// </summary>
    public void EndOpeningPowerup(OpeningPowerUpType type) {
        propController.EndOpeningPowerup(type);
    }
}
