/*
 * Runs one networked match of a two-a-side physics basketball game from the side that drives the
 * P2 pair. Every 0.16 s Update packs the P2 legs and arm state into bytes through MPFunctions and
 * sends it with MultiplayerController. UpdatePositions takes the other side's P1 bodies, ball,
 * scores and clocks, and CorrectPositions forces the P2 bodies onto reported values. Possession is
 * the shared bBallPoss code: 0 is a free ball and 1 to 4 are the P1 pg, P1 c, P2 pg and P2 c
 * hands. UpdatePossession and ResetBasketball are the only writers of that code. DoubleJump and
 * ResetJump bracket each P2 jump, and FixedUpdate and Update drive arm swings, pickups, dunk
 * glides and the short ball slides.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>Client controls.</summary>
public class ClientControls : MonoBehaviour {
    /// <summary>
    /// Both come from this same GameObject in Awake, so this component must sit beside a GameMaster
    /// and an MPFunctions component or every later call through them throws.
    /// </summary>
    private GameMaster gm;
    private MPFunctions mpFunc;
    private Transform p2Btn, menuBtn, bBallProp, bBall;
    private Rigidbody2D rbBBall;
    private CircleCollider2D bBallColl;
    /// <summary>
    /// Written only by GameOverScreen, which fills each text from its matching argument.
    /// </summary>
    private TextMesh statP1PossText, statP2PossText, statP1ShotsText, statP2ShotsText, statP1AccuracyText, statP2AccuracyText, statP1StealsText, statP2StealsText;
    private Animator p1NetAnimator, p2NetAnimator; 
    /// <summary>
    /// World positions captured once in Awake, so moving the goal objects later has no effect here;
    /// p1Goal is the target of every P2 shot in Shoot and of the dunk launch force in DoubleJump.
    /// </summary>
    private Vector2 p1Goal, p2Goal;
    public bool p1CollDisabled, p2CollDisabled;
    private GameObject p1Rim, p2Rim;
    /// <summary>
    /// Shoot sets this to 3 when the P2 shooter's legs are at x &lt; 0 and to 2 otherwise,
    /// alongside lastPoss.
    /// </summary>
    public int lastShot = 2;
    public bool tipOff;
    /// <summary>
    /// These hold the last values drawn, so UpdatePositions rewrites the clock texts only when an
    /// incoming byte differs.
    /// </summary>
    public int curGameTime, curPossTime;
    private int p1CurScore, p2CurScore;
    private TextMesh p1ScoreText, p2ScoreText, gameTimeText, possTimeText;
    /// <summary>
    /// bBallPoss uses 0 for a free ball and 1 to 4 for the hand that holds it, in the order
    /// p1pgHand, p1cHand, p2pgHand, p2cHand, as UpdatePossession parents it.
    /// </summary>
    private int bBallPoss, lastRealPoss;
    public int lastPoss;
    /// <summary>The basketball normal scale.</summary>
    private Vector3 bBallNormalScale = new Vector3(0.8f, 0.8f, 0.8f);
    /// <summary>The basketball invert scale.</summary>
    private Vector3 bBallInvertScale = new Vector3(-0.8f, 0.8f, 0.8f);
    /// <summary>Indicates whether this basketball is being grabbed.</summary>
    private bool bBallBeingGrabbed;
    /// <summary>Indicates how safe the ball is from an own goal.</summary>
    public int safeFromOwnGoal;
    /// <summary>Grab data.</summary>
    private Vector2 grabStartPos;
    /// <summary>
    /// The hand the ball slides toward during a grab; Update compares it by reference against the
    /// four hand transforms to choose the possession code, so it must be one of them.
    /// </summary>
    private Transform grabberHand;
    /// <summary>
    /// Counts from 0 up to 0.1 s while a grab slide runs, and is reset to 0 when the slide ends.
    /// </summary>
    private float grabTimer;
    //--
    /// <summary>p1 pg parent.</summary>
    private Transform p1pgParent, p1pgHand, trP1pgA, p1pgDunkerParent;
    public Transform trP1pgB;
    private Rigidbody2D rbP1pgA, rbP1pgB;
    private BoxCollider2D collP1pgA;
    private GameObject p1pgDunkParent;
    /// <summary>p1 pg dunker.</summary>
    public Rigidbody2D[] p1pgDunker = new Rigidbody2D[3];
    //--
    /// <summary>p1 c parent.</summary>
    private Transform p1cParent, p1cHand, trP1cA, p1cDunkerParent;
    public Transform trP1cB;
    private Rigidbody2D rbP1cA, rbP1cB;
    private BoxCollider2D collP1cA;
    private GameObject p1cDunkParent;
    /// <summary>p1 c dunker.</summary>
    public Rigidbody2D[] p1cDunker = new Rigidbody2D[3];
    //--
    /// <summary>p2 pg parent.</summary>
    private Transform p2pgParent, p2pgHand, trP2pgA, p2pgDunkerParent;
    public Transform trP2pgB;
    private Rigidbody2D rbP2pgA, rbP2pgB;
    private BoxCollider2D collP2pgA;
    private GameObject p2pgDunkParent;
    /// <summary>p2 pg dunker.</summary>
    public Rigidbody2D[] p2pgDunker = new Rigidbody2D[3];
    //--
    /// <summary>p2 c parent.</summary>
    private Transform p2cParent, p2cHand, trP2cA, p2cDunkerParent;
    public Transform trP2cB;
    private Rigidbody2D rbP2cA, rbP2cB;
    private BoxCollider2D collP2cA;
    private GameObject p2cDunkParent;
    /// <summary>p2 c dunker.</summary>
    public Rigidbody2D[] p2cDunker = new Rigidbody2D[3];
    /// <summary>
    /// jumpingP2 is true from DoubleJump until ResetJump. The Rotating flags pick each arm's swing
    /// direction in FixedUpdate; the P1 flags are inferred from received arm angles, and the P2
    /// flags are set by jumps and by CorrectPositions.
    /// </summary>
    private bool jumpingP1, jumpingP2, p1PGARotating, p1CARotating, p2PGARotating, p2CARotating;
    /// <summary>
    /// Last received arm angles, compared with each new one to tell which way the arm is moving.
    /// </summary>
    private float lastP1PGARotZ, lastP1CARotZ, lastP2PGARotZ, lastP2CARotZ;
    //new control system
    private bool correctingBBall;
    /// <summary>
    /// A ball correction slides the ball from corrBBallOrigin to corrBBallDest while the timer
    /// rises toward 1, and then releases it with corrBBallVel.
    /// </summary>
    private float corrBBallTimer;
    private Vector2 corrBBallOrigin, corrBBallDest, corrBBallVel; 
    private bool correctingP1PG;
    private float corrP1PGTimer;
    private Vector2 corrP1PGOrigin, corrP1PGDest; 
    private bool correctingP1C;
    private float corrP1CTimer;
    private Vector2 corrP1COrigin, corrP1CDest;
    private bool correctingP2PG;
    private float corrP2PGTimer;
    private Vector2 corrP2PGOrigin, corrP2PGDest; 
    private bool correctingP2C;
    private float corrP2CTimer;
    private Vector2 corrP2COrigin, corrP2CDest;
    //--
    private Animator actionDesc;
    private Transform actionDescParent;
    /// <summary>
    /// Scratch vectors shared by UpdatePositions, CorrectPositions, FixedUpdate and the trajectory
    /// predictors. Each user writes the parts it reads before reading them, and only z of eulers
    /// and rot is ever set, so their x and y stay 0.
    /// </summary>
    private Vector2 pos = Vector2.zero, vel = Vector2.zero, pos2d = Vector2.zero;
    private Vector3 eulers = Vector3.zero, rot = Vector3.zero;
    /// <summary>
    /// armRotSpeed is the angular speed, in degrees per second, that FixedUpdate gives any swinging
    /// arm.
    /// </summary>
    private float nextBroadcastTime = 0f, armRotSpeed = 600f;
    /// <summary>
    /// Byte counters that wrap from 255 to 0. myMessageOrder numbers outgoing sends, starting at 1.
    /// The other two are the newest accepted counters for UpdatePositions and CorrectPositions, so
    /// each message kind is ordered only against its own kind.
    /// </summary>
    private byte myMessageOrder = 0, oppMessageOrder = 0, oppCorrMessageOrder = 0;
    private bool gameEnded = false, shootingBBall = false;
    /// <summary>
    /// jumpRot and distance are scratch values that DoubleJump computes for one player and then
    /// overwrites for the other.
    /// </summary>
    private float bBallSafeTimer, jumpRot, distance;
    /// <summary>
    /// Parking spot for bBallProp whenever it is not attached to the ball.
    /// </summary>
    private Vector2 objectPool = new Vector2(0, -50f);
    /// <summary>
    /// p2JumpForce starts full at 1400 and is zeroed at the end of every DoubleJump. FixedUpdate
    /// regrows it at 3400 per second while P2 is not jumping, so it is full again about 0.41 s
    /// after landing. shootingDir and error are Shoot's scratch values.
    /// </summary>
    private Vector2 p2JumpForce = new Vector2(0, 1400f), maxJumpForce = new Vector2(0, 1400f), shootingDir, error;
    /// <summary>
    /// The y of 3.65 stays fixed; PredictDunkTrajectory overwrites x on each successful prediction.
    /// </summary>
    private Vector2 dunkTarget = new Vector2(0, 3.65f);
    /// <summary>
    /// dunkApproaching runs for the 1.5 s set by DoubleJump, and dunking runs from Dunk until
    /// FinishDunk; FixedUpdate handles at most one of them per step.
    /// </summary>
    private bool dunkApproaching = false, dunking = false;
    private float dunkApproachTimer = 0f, dunkTimer = 0f;
    private int whoIsDunking;
    private Vector2 p1DunkControl, p2DunkControl, dunkStartPos, dunkPos, dunkForce;
    private Vector3 preDunkVelocity;
    private float preDunkFadeOutTimer = 0f, dunkSpeed;
    /// <summary>
    /// IsGrounded tests only these layers, so they must include the floor and exclude the player's
    /// own colliders.
    /// </summary>
    public LayerMask p2pgLayerMask, p2cLayerMask;
    private int rand;
    private TextMesh tempText;
    
    // Use this for initialization
	void Awake () {
        // Every lookup in Awake resolves by exact scene object name; a missing name leaves a null
        // field and the first use throws.
        gm = gameObject.GetComponent<GameMaster>();
        mpFunc = gameObject.GetComponent<MPFunctions>();
        //--
        p2Btn = GameObject.Find("P2Btn").transform;
        menuBtn = GameObject.Find("MenuBtn").transform;
        //--
        actionDesc = GameObject.Find("ActionDesc").GetComponent<Animator>();
        actionDescParent = GameObject.Find("ActionDescParent").transform;
        //--
		bBallProp = GameObject.Find("BballProp_CL").transform;
        bBall = GameObject.Find("Bball_CL").transform;
        rbBBall = bBall.GetComponent<Rigidbody2D>();
        bBallColl = bBall.GetComponent<CircleCollider2D>();
        //--
        statP1PossText = GameObject.Find("P1StatPossession").GetComponent<TextMesh>();
        statP2PossText = GameObject.Find("P2StatPossession").GetComponent<TextMesh>();
        statP1ShotsText = GameObject.Find("P1StatShots").GetComponent<TextMesh>();
        statP2ShotsText = GameObject.Find("P2StatShots").GetComponent<TextMesh>();
        statP1AccuracyText = GameObject.Find("P1StatAccuracy").GetComponent<TextMesh>();
        statP2AccuracyText = GameObject.Find("P2StatAccuracy").GetComponent<TextMesh>();
        statP1StealsText = GameObject.Find("P1StatSteals").GetComponent<TextMesh>();
        statP2StealsText = GameObject.Find("P2StatSteals").GetComponent<TextMesh>();
        // ScorePoint plays p2NetAnimator when team 1 scores and p1NetAnimator when team 2 scores.
        p1NetAnimator = GameObject.Find("P1BasketGO").GetComponent<Animator>();
        p2NetAnimator = GameObject.Find("P2BasketGO").GetComponent<Animator>();
        p1ScoreText = GameObject.Find("P1ScoreText").GetComponent<TextMesh>();
        p2ScoreText = GameObject.Find("P2ScoreText").GetComponent<TextMesh>();
        gameTimeText = GameObject.Find("GameTimeText").GetComponent<TextMesh>();
        possTimeText = GameObject.Find("PossTimeText").GetComponent<TextMesh>();
        //--
        p1pgParent = GameObject.Find("P1PG_CL").transform;
        p1cParent = GameObject.Find("P1C_CL").transform;
        p2pgParent = GameObject.Find("P2PG_CL").transform;
        p2cParent = GameObject.Find("P2C_CL").transform;
        //--
        p1pgHand = GameObject.Find("P1PGHand_CL").transform;
        p1cHand = GameObject.Find("P1CHand_CL").transform;
        p2pgHand = GameObject.Find("P2PGHand_CL").transform;
        p2cHand = GameObject.Find("P2CHand_CL").transform;
        //--
        trP1pgA = GameObject.Find("P1PGArm_CL").transform;
        trP1pgB = GameObject.Find("P1PGLegs_CL").transform;
        rbP1pgA = trP1pgA.GetComponent<Rigidbody2D>();
        rbP1pgB = trP1pgB.GetComponent<Rigidbody2D>();
        collP1pgA = trP1pgA.GetComponent<BoxCollider2D>();
        p1pgDunkerParent = GameObject.Find("P1PGDunkerParent_CL").transform;
        p1pgDunkParent = GameObject.Find("P1PGDunkParent_CL");
        p1pgDunker[0] = GameObject.Find("P1PGArmDunk_CL").GetComponent<Rigidbody2D>();
        p1pgDunker[1] = GameObject.Find("P1PGHandDunk_CL").GetComponent<Rigidbody2D>();
        p1pgDunker[2] = GameObject.Find("P1PGLegsDunk_CL").GetComponent<Rigidbody2D>();
        //--
        trP1cA = GameObject.Find("P1CArm_CL").transform;
        trP1cB = GameObject.Find("P1CLegs_CL").transform;
        rbP1cA = trP1cA.GetComponent<Rigidbody2D>();
        rbP1cB = trP1cB.GetComponent<Rigidbody2D>();
        collP1cA = trP1cA.GetComponent<BoxCollider2D>();
        p1cDunkerParent = GameObject.Find("P1CDunkerParent_CL").transform;
        p1cDunkParent = GameObject.Find("P1CDunkParent_CL");
        p1cDunker[0] = GameObject.Find("P1CArmDunk_CL").GetComponent<Rigidbody2D>();
        p1cDunker[1] = GameObject.Find("P1CHandDunk_CL").GetComponent<Rigidbody2D>();
        p1cDunker[2] = GameObject.Find("P1CLegsDunk_CL").GetComponent<Rigidbody2D>();
        //--
        trP2pgA = GameObject.Find("P2PGArm_CL").transform;
        trP2pgB = GameObject.Find("P2PGLegs_CL").transform;
        rbP2pgA = trP2pgA.GetComponent<Rigidbody2D>();
        rbP2pgB = trP2pgB.GetComponent<Rigidbody2D>();
        collP2pgA = trP2pgA.GetComponent<BoxCollider2D>();
        p2pgDunkerParent = GameObject.Find("P2PGDunkerParent_CL").transform;
        p2pgDunkParent = GameObject.Find("P2PGDunkParent_CL");
        p2pgDunker[0] = GameObject.Find("P2PGArmDunk_CL").GetComponent<Rigidbody2D>();
        p2pgDunker[1] = GameObject.Find("P2PGHandDunk_CL").GetComponent<Rigidbody2D>();
        p2pgDunker[2] = GameObject.Find("P2PGLegsDunk_CL").GetComponent<Rigidbody2D>();
        //--
        trP2cA = GameObject.Find("P2CArm_CL").transform;
        trP2cB = GameObject.Find("P2CLegs_CL").transform;
        rbP2cA = trP2cA.GetComponent<Rigidbody2D>();
        rbP2cB = trP2cB.GetComponent<Rigidbody2D>();
        collP2cA = trP2cA.GetComponent<BoxCollider2D>();
        p2cDunkerParent = GameObject.Find("P2CDunkerParent_CL").transform;
        p2cDunkParent = GameObject.Find("P2CDunkParent_CL");
        p2cDunker[0] = GameObject.Find("P2CArmDunk_CL").GetComponent<Rigidbody2D>();
        p2cDunker[1] = GameObject.Find("P2CHandDunk_CL").GetComponent<Rigidbody2D>();
        p2cDunker[2] = GameObject.Find("P2CLegsDunk_CL").GetComponent<Rigidbody2D>();
        //--
        p1Goal = GameObject.Find("P1GoalControl").transform.position;
        p2Goal = GameObject.Find("P2GoalControl").transform.position;
        p1Rim = GameObject.Find("P1Rim");
        p2Rim = GameObject.Find("P2Rim");
        p1DunkControl = GameObject.Find("P1DunkControl").transform.position;
        p2DunkControl = GameObject.Find("P2DunkControl").transform.position;
        // DebugText writes to this text, and Start clears it.
        tempText = GameObject.Find("ClientText").GetComponent<TextMesh>();
        //--
        rbP1pgA.centerOfMass = Vector2.zero;
        rbP1pgB.centerOfMass = Vector2.up * 0.06f;
        rbP1cA.centerOfMass = Vector2.zero;
        rbP1cB.centerOfMass = Vector2.up * 0.06f;
        rbP2pgA.centerOfMass = Vector2.zero;
        rbP2pgB.centerOfMass = Vector2.up * 0.06f;
        rbP2cA.centerOfMass = Vector2.zero;
        rbP2cB.centerOfMass = Vector2.up * 0.06f;
	}
	// Use this for initialization
	void Start () {
        //--
        p1pgDunkerParent.gameObject.SetActive(false);
        p1cDunkerParent.gameObject.SetActive(false);
        //--
        p2pgDunkerParent.gameObject.SetActive(false);
        p2cDunkerParent.gameObject.SetActive(false);
        //--
        lastP1PGARotZ = mpFunc.ByteToRot(mpFunc.RotToByte(359.9f));
        lastP1CARotZ = mpFunc.ByteToRot(mpFunc.RotToByte(359.9f));
        //--
        DebugText(string.Empty);
        //--
	}
	
	// Update is called once per frame
	void Update () {
        // About six sends per second. Each carries the counter plus seven bytes per P2 player:
        // legs position, rotation, velocity and angular velocity, and arm rotation. The arm
        // position is not sent, because it is rebuilt from the legs every frame.
        if (Time.time >= nextBroadcastTime) {
            // Incremented before sending, so the first message carries 1, and byte arithmetic
            // wraps 255 to 0.
            myMessageOrder++;
            if (myMessageOrder > 255) {
                myMessageOrder = 0;
            }
            MultiplayerController.Instance.SendClientUpdate(
                myMessageOrder,
                mpFunc.PosToByte(trP2pgB.position.x),
                mpFunc.PosToByte(trP2pgB.position.y),
                mpFunc.RotToByte(trP2pgB.rotation.eulerAngles.z),
                mpFunc.VelToByte(rbP2pgB.velocity.x),
                mpFunc.VelToByte(rbP2pgB.velocity.y),
                mpFunc.AngToByte(rbP2pgB.angularVelocity),
                mpFunc.RotToByte(trP2pgA.rotation.eulerAngles.z),
                mpFunc.PosToByte(trP2cB.position.x),
                mpFunc.PosToByte(trP2cB.position.y),
                mpFunc.RotToByte(trP2cB.rotation.eulerAngles.z),
                mpFunc.VelToByte(rbP2cB.velocity.x),
                mpFunc.VelToByte(rbP2cB.velocity.y),
                mpFunc.AngToByte(rbP2cB.angularVelocity),
                mpFunc.RotToByte(trP2cA.rotation.eulerAngles.z)
            );
            // The deadline is measured from now, not from the previous deadline, so a late frame
            // delays later sends instead of making them catch up.
            nextBroadcastTime = Time.time + 0.16f;
        }
        // Each arm is a separate body pinned every frame to a fixed offset from its legs. For
        // upright legs at (2, 0), the P1 pg arm lands at (2.2095, 1.58). The P2 players use minus
        // right, so the P2 pg arm lands at (1.7905, 1.58), mirrored.
        trP1pgA.position = trP1pgB.position + trP1pgB.up * 1.58f + trP1pgB.right * 0.2095f;
        trP1cA.position = trP1cB.position + trP1cB.up * 1.71f + trP1cB.right * 0.2095f;
        trP2pgA.position = trP2pgB.position + trP2pgB.up * 1.58f + trP2pgB.right * -0.2095f;
        trP2cA.position = trP2cB.position + trP2cB.up * 1.71f + trP2cB.right * -0.2095f;

        //--
        if (correctingBBall) {
            if (corrBBallTimer < 1f) {
                corrBBallTimer += 25f * Time.deltaTime;
                bBall.position = Vector2.Lerp(corrBBallOrigin, corrBBallDest, corrBBallTimer);
            } else {
                correctingBBall = false;
                rbBBall.isKinematic = false;
                rbBBall.velocity = corrBBallVel;
            }
        }
        if (correctingP1PG) {

        }
        if (correctingP1C) {

        }
        if (correctingP2PG) {

        }
        if (correctingP2C) {

        }
        //--
        if (bBallBeingGrabbed) {
            if (grabTimer < .1f) {
                grabTimer += Time.deltaTime;
                bBall.position = Vector2.Lerp(grabStartPos, grabberHand.position, grabTimer * 10f);
            } else {
                bBallBeingGrabbed = false;
                grabTimer = 0;
                // Possession is granted only once the slide has ended.
                if (grabberHand == p1pgHand) {
                    UpdatePossession(1);
                } else if (grabberHand == p1cHand) {
                    UpdatePossession(2);
                } else if (grabberHand == p2pgHand) {
                    UpdatePossession(3);
                } else if (grabberHand == p2cHand) {
                    UpdatePossession(4);
                }
            }
        }
	}

    /// <summary>Raises the fixed update event.</summary>
    void FixedUpdate() {
        // FixedUpdate runs only one of three branches: the dunk approach countdown, the dunk
        // glide, or the free-ball pickup. No pickup can happen during an approach or a dunk, and
        // an approach simply lapses after 1.5 s unless Dunk has been called. Inside FixedUpdate,
        // Time.deltaTime returns the fixed step.
        if (dunkApproaching) {
            if (dunkApproachTimer > 0) {
                dunkApproachTimer -= Time.deltaTime;
            } else {
                dunkApproaching = false;
                dunkApproachTimer = 0;
            }
        } else if (dunking) {
            // Each step sets the dunker parent onto the lerp point between dunkPos and dunkTarget,
            // then shifts it by preDunkVelocity × fade × step. The lerp resets the position on
            // every step, so the shift does not add up over steps. With dunkSpeed 7 and a 0.02 s
            // step, the timer gains 0.14 per step and is clamped to 1 on the eighth step. The step
            // after that calls FinishDunk.
            if (dunkTimer < 1) {
                if (whoIsDunking == 1) {
                    dunkTimer += dunkSpeed * Time.deltaTime;
                    if (dunkTimer > 1f) { dunkTimer = 1f; }
                    p1pgDunkerParent.position = Vector2.Lerp(dunkPos, dunkTarget, dunkTimer);
                    preDunkFadeOutTimer -= (dunkSpeed * Time.deltaTime);
                    if (dunkTimer < 0f) { dunkTimer = 0; }
                    p1pgDunkerParent.position += preDunkVelocity * (preDunkFadeOutTimer * Time.deltaTime);
                } else if (whoIsDunking == 2) {
                    dunkTimer += dunkSpeed * Time.deltaTime;
                    if (dunkTimer > 1f) { dunkTimer = 1f; }
                    p1cDunkerParent.position = Vector2.Lerp(dunkPos, dunkTarget, dunkTimer);
                    preDunkFadeOutTimer -= (dunkSpeed * Time.deltaTime);
                    if (dunkTimer < 0f) { dunkTimer = 0; }
                    p1cDunkerParent.position += preDunkVelocity * (preDunkFadeOutTimer * Time.deltaTime);
                } else if (whoIsDunking == 3) {
                    dunkTimer += dunkSpeed * Time.deltaTime;
                    if (dunkTimer > 1f) { dunkTimer = 1f; }
                    p2pgDunkerParent.position = Vector2.Lerp(dunkPos, dunkTarget, dunkTimer);
                    preDunkFadeOutTimer -= (dunkSpeed * Time.deltaTime);
                    if (dunkTimer < 0f) { dunkTimer = 0; }
                    p2pgDunkerParent.position += preDunkVelocity * (preDunkFadeOutTimer * Time.deltaTime);
                } else if (whoIsDunking == 4) {
                    dunkTimer += dunkSpeed * Time.deltaTime;
                    if (dunkTimer > 1f) { dunkTimer = 1f; }
                    p2cDunkerParent.position = Vector2.Lerp(dunkPos, dunkTarget, dunkTimer);
                    preDunkFadeOutTimer -= (dunkSpeed * Time.deltaTime);
                    if (dunkTimer < 0f) { dunkTimer = 0; }
                    p2cDunkerParent.position += preDunkVelocity * (preDunkFadeOutTimer * Time.deltaTime);
                }
            } else {
                FinishDunk(whoIsDunking);
            }
        } else if (!bBallBeingGrabbed && bBallPoss == 0) {
            // Hands are tested in a fixed order, and the first one within 0.8 of the ball decides
            // the step. The ball is grabbed only when its squared speed is under 12, which is
            // below about 3.46 units per second. A fast ball near the first hand blocks the others
            // from being checked in that step.
            if (Vector2.Distance(p1pgHand.position, bBall.position) < 0.8f) {
                if (rbBBall.velocity.sqrMagnitude < 12) {
                    GrabBall(p1pgHand);
                }
            } else if (Vector2.Distance(p1cHand.position, bBall.position) < 0.8f) {
                if (rbBBall.velocity.sqrMagnitude < 12) {
                    GrabBall(p1cHand);
                }
            } else if (Vector2.Distance(p2pgHand.position, bBall.position) < 0.8f) {
                if (rbBBall.velocity.sqrMagnitude < 12) {
                    GrabBall(p2pgHand);
                }
            } else if (Vector2.Distance(p2cHand.position, bBall.position) < 0.8f) {
                if (rbBBall.velocity.sqrMagnitude < 12) {
                    GrabBall(p2cHand);
                }
            }
        }
        //--
        if (p1PGARotating) {
            if (trP1pgA.rotation.eulerAngles.z > 190f || trP1pgA.rotation.eulerAngles.z < 90f) {
                rbP1pgA.angularVelocity = -armRotSpeed;
            } else {
                rbP1pgA.angularVelocity = 0f;
                rot.z = 179.9f;
                trP1pgA.rotation = Quaternion.Euler(rot);
            }
        } else {
            // When not rotating, the arm spins back at plus 600 degrees per second through 90 to
            // 350. Once outside that band it is snapped to the 359.9 rest, and its collider is
            // switched back on if it was off.
            if (trP1pgA.rotation.eulerAngles.z < 350f && trP1pgA.rotation.eulerAngles.z >= 90f) {
                rbP1pgA.angularVelocity = armRotSpeed;
            } else {
                if (!collP1pgA.enabled) { collP1pgA.enabled = true; }
                rbP1pgA.angularVelocity = 0f;
                rot.z = 359.9f;
                trP1pgA.rotation = Quaternion.Euler(rot);
            }
        }
        if (p1CARotating) {
            if (trP1cA.rotation.eulerAngles.z > 190f || trP1cA.rotation.eulerAngles.z < 90f) {
                rbP1cA.angularVelocity = -armRotSpeed;
            } else {
                rbP1cA.angularVelocity = 0f;
                rot.z = 179.9f;
                trP1cA.rotation = Quaternion.Euler(rot);
            }
        } else {
            if (trP1cA.rotation.eulerAngles.z < 350f && trP1cA.rotation.eulerAngles.z >= 90f) {
                rbP1cA.angularVelocity = armRotSpeed;
            } else {
                if (!collP1cA.enabled) { collP1cA.enabled = true; }
                rbP1cA.angularVelocity = 0f;
                rot.z = 359.9f;
                trP1cA.rotation = Quaternion.Euler(rot);
            }
        }
        // During a P2 jump, the pg arm of a pg whose teammate c holds the ball swings at minus 600
        // to the band at or below 10 or above 270, then rests at 0.1 with its collider on.
        // Otherwise the pg arm swings at plus 600 into 170 to 270 and is then held at 180.1. The c
        // arm below mirrors this with codes 3 and 4 swapped.
        if (jumpingP2) {
            if (bBallPoss == 4) {
                if (p2PGARotating) {
                    if (trP2pgA.rotation.eulerAngles.z > 10f && trP2pgA.rotation.eulerAngles.z <= 270f) {
                        rbP2pgA.angularVelocity = -armRotSpeed;
                    } else {
                        rbP2pgA.angularVelocity = 0f;
                        p2PGARotating = false;
                        collP2pgA.enabled = true;
                    }
                } else {
                    rbP2pgA.angularVelocity = 0f;
                    rot.z = 0.1f;
                    trP2pgA.rotation = Quaternion.Euler(rot);
                }
            } else {
                if (p2PGARotating) {
                    if (trP2pgA.rotation.eulerAngles.z < 170f || trP2pgA.rotation.eulerAngles.z > 270f) {
                        rbP2pgA.angularVelocity = armRotSpeed;
                    } else {
                        rbP2pgA.angularVelocity = 0f;
                        p2PGARotating = false;
                    }
                } else {
                    rbP2pgA.angularVelocity = 0f;
                    rot.z = 180.1f;
                    trP2pgA.rotation = Quaternion.Euler(rot);
                }
            }
            if (bBallPoss == 3) {
                if (p2CARotating) {
                    if (trP2cA.rotation.eulerAngles.z > 10f && trP2cA.rotation.eulerAngles.z <= 270f) {
                        rbP2cA.angularVelocity = -armRotSpeed;
                    } else {
                        rbP2cA.angularVelocity = 0f;
                        p2CARotating = false;
                        collP2cA.enabled = true;
                    }
                } else {
                    rbP2cA.angularVelocity = 0f;
                    rot.z = 0.1f;
                    trP2cA.rotation = Quaternion.Euler(rot);
                }
            } else {
                if (p2CARotating) {
                    if (trP2cA.rotation.eulerAngles.z < 170f || trP2cA.rotation.eulerAngles.z > 270f) {
                        rbP2cA.angularVelocity = armRotSpeed;
                    } else {
                        rbP2cA.angularVelocity = 0f;
                        p2CARotating = false;
                    }
                } else {
                    rbP2cA.angularVelocity = 0f;
                    rot.z = 180.1f;
                    trP2cA.rotation = Quaternion.Euler(rot);
                }
            }
        } else {
            // On the ground the jump force regrows, and both P2 arms swing back to the 0.1 rest.
            // ResetJump turns their colliders off, and they come back on only when each arm
            // arrives at rest.
            if (p2JumpForce.y < maxJumpForce.y) {
                p2JumpForce.y += Time.deltaTime * 3400f;
            }
            if (p2PGARotating) {
                if (trP2pgA.rotation.eulerAngles.z > 10f && trP2pgA.rotation.eulerAngles.z <= 270f) {
                    rbP2pgA.angularVelocity = -armRotSpeed;
                } else {
                    rbP2pgA.angularVelocity = 0f;
                    p2PGARotating = false;
                    collP2pgA.enabled = true;
                }
            } else {
                rbP2pgA.angularVelocity = 0f;
                rot.z = 0.1f;
                trP2pgA.rotation = Quaternion.Euler(rot);
            }
            if (p2CARotating) {
                if (trP2cA.rotation.eulerAngles.z > 10f && trP2cA.rotation.eulerAngles.z <= 270f) {
                    rbP2cA.angularVelocity = -armRotSpeed;
                } else {
                    rbP2cA.angularVelocity = 0f;
                    p2CARotating = false;
                    collP2cA.enabled = true;
                }
            } else {
                rbP2cA.angularVelocity = 0f;
                rot.z = 0.1f;
                trP2cA.rotation = Quaternion.Euler(rot);
            }
        }
    }

    /// <summary>Starts the game.</summary>
    public void StartGame() {
        // Opposite torques spin the two P2 legs bodies in opposite directions; the values are
        // fixed at 500.
        rbP2cB.AddTorque(500f);
        rbP2pgB.AddTorque(-500f);
    }

    /// <summary>Pauses the game.</summary>
    public void PauseGame() {
        //--
        gm.soundMaster.PlaySoundEffect(6);
        menuBtn.gameObject.SetActive(false);
        p2Btn.gameObject.SetActive(false);
        gm.gameMenu.transform.position = new Vector3(0f, gm.gameMenu.transform.position.y, gm.gameMenu.transform.position.z);
        gm.spriteMaster.actionText.transform.position = Vector2.zero + Vector2.up * -5f;
    }

    /// <summary>Resumes the game.</summary>
    public void ResumeGame() {
        //--
        gm.soundMaster.PlaySoundEffect(5);
        menuBtn.gameObject.SetActive(true);
        p2Btn.gameObject.SetActive(true);
        gm.gameMenu.transform.position = new Vector3(25f, gm.gameMenu.transform.position.y, gm.gameMenu.transform.position.z);
        gm.spriteMaster.actionText.transform.position = Vector2.zero + Vector2.up * 5.75f;
    }
    /// <summary>Updates the positions.</summary>
    public void UpdatePositions(
        byte messageOrder,
        ushort bBallPosX, ushort bBallPosY, byte bBallRotZ, byte bBallVelX, byte bBallVelY, byte bBallAng,
        byte p1pgBPosX, byte p1pgBPosY, byte p1pgBRotZ, byte p1pgBVelX, byte p1pgBVelY, byte p1pgBAng, byte p1pgARot,
        byte p1cBPosX, byte p1cBPosY, byte p1cBRotZ, byte p1cBVelX, byte p1cBVelY, byte p1cBAng, byte p1cARot,
        byte p1Score, byte p2Score, byte gameTime, byte possTime, byte ballPoss
        ) {
        // Messages that are older or repeated are dropped. The counter wraps, so a message up to
        // 127 ahead of the last one counts as newer, for example 230 then 1; a 250 arriving after
        // 1 is dropped.
        if (messageOrder != oppMessageOrder && (byte)(messageOrder - oppMessageOrder) < 128) {
            // Each P1 player is handled the same way. Legs position and rotation are overwritten
            // only when MPFunctions' tolerance check fails, so small drift is left to local
            // physics. Velocity and angular velocity are always taken from the message.
            oppMessageOrder = messageOrder;
            pos.x = mpFunc.ByteToPos(p1pgBPosX); pos.y = mpFunc.ByteToPos(p1pgBPosY);
            eulers.z = mpFunc.ByteToRot(p1pgBRotZ);
            if (!mpFunc.ToleratePos(trP1pgB.position, pos)) {
                trP1pgB.position = pos;
            }
            if (!mpFunc.TolerateAng(trP1pgB.rotation.eulerAngles.z, eulers.z)) {
                trP1pgB.rotation = Quaternion.Euler(eulers);
            }
            vel.x = mpFunc.ByteToVel(p1pgBVelX); vel.y = mpFunc.ByteToVel(p1pgBVelY);
            rbP1pgB.velocity = vel;

            rbP1pgB.angularVelocity = mpFunc.ByteToAng(p1pgBAng);
            // The arm is re-pinned after the legs may have moved, using the same offset as Update.
            trP1pgA.position = trP1pgB.position + trP1pgB.up * 1.58f + trP1pgB.right * 0.2095f;
            eulers.z = mpFunc.ByteToRot(p1pgARot);
            if (!mpFunc.TolerateAng(trP1pgA.rotation.eulerAngles.z, eulers.z)) {
                trP1pgA.rotation = Quaternion.Euler(eulers);
            }
            // A falling received arm angle sets the swing flag, and a rising one clears it. For
            // example, 300 after 330 sets it. An unchanged angle keeps the previous flag, and
            // FixedUpdate then keeps steering the arm in that direction.
            if (eulers.z > lastP1PGARotZ) {
                p1PGARotating = false;
            } else if (eulers.z < lastP1PGARotZ) {
                p1PGARotating = true;
            } lastP1PGARotZ = eulers.z;
            
            pos.x = mpFunc.ByteToPos(p1cBPosX); pos.y = mpFunc.ByteToPos(p1cBPosY);
            eulers.z = mpFunc.ByteToRot(p1cBRotZ);
            if (!mpFunc.ToleratePos(trP1cB.position, pos)) {
                trP1cB.position = pos;
            }
            if (!mpFunc.TolerateAng(trP1cB.rotation.eulerAngles.z, eulers.z)) {
                trP1cB.rotation = Quaternion.Euler(eulers);
            }
            vel.x = mpFunc.ByteToVel(p1cBVelX); vel.y = mpFunc.ByteToVel(p1cBVelY);
            rbP1cB.velocity = vel;

            rbP1cB.angularVelocity = mpFunc.ByteToAng(p1cBAng);
            trP1cA.position = trP1cB.position + trP1cB.up * 1.71f + trP1cB.right * 0.2095f;
            eulers.z = mpFunc.ByteToRot(p1cARot);
            if (!mpFunc.TolerateAng(trP1cA.rotation.eulerAngles.z, eulers.z)) {
                trP1cA.rotation = Quaternion.Euler(eulers);
            }
            if (eulers.z > lastP1CARotZ) {
                p1CARotating = false;
            } else if (eulers.z < lastP1CARotZ) {
                p1CARotating = true;
            } lastP1CARotZ = eulers.z;

            // The ball position uses the wider ushort encoding, unlike the players' single bytes.
            pos.x = mpFunc.ShortToPos(bBallPosX); pos.y = mpFunc.ShortToPos(bBallPosY);
            eulers.z = mpFunc.ByteToRot(bBallRotZ);
            vel.x = mpFunc.ByteToVel(bBallVelX); vel.y = mpFunc.ByteToVel(bBallVelY);
            if (!mpFunc.TolerateAng(bBall.rotation.eulerAngles.z, eulers.z)) {
                bBall.rotation = Quaternion.Euler(eulers);
            }
            // For a moving ball, HandlePossession frees it from any hand. An out-of-tolerance
            // position starts the short slide instead of a jump cut, and the reported velocity is
            // applied even while that slide runs.
            if (mpFunc.IsMoving(vel)) {
                HandlePossession(pos, ballPoss, true);
                if (!mpFunc.ToleratePos(bBall.position, pos)) {
                    CorrectPositionOf(0, pos, vel);
                }
                if (rbBBall.isKinematic) {
                    rbBBall.isKinematic = false;
                }
                rbBBall.velocity = vel;
            } else {
                HandlePossession(pos, ballPoss, false);
                // A resting ball whose reported position rounds to (0, 5), such as (0.4, 5.3), is
                // snapped there and made kinematic so that it hangs in place. This happens only
                // while no hand holds it.
                if (Mathf.Round(pos.x) == 0 && Mathf.Round(pos.y) == 5) {
                    if (bBallPoss == 0) {
                        if (!mpFunc.ToleratePos(bBall.position, pos)) {
                            bBall.position = pos;
                        }
                        if (!rbBBall.isKinematic) {
                            rbBBall.isKinematic = true;
                        }
                    }
                } else {
                    if (bBallPoss == 0) {
                        if (!mpFunc.ToleratePos(bBall.position, pos)) {
                            CorrectPositionOf(0, pos, vel);
                        }
                        if (rbBBall.isKinematic) {
                            rbBBall.isKinematic = false;
                        }
                    }
                }
                // For a resting report the ball's velocity is zeroed. A ball still under
                // correction picks up its stored velocity when the slide ends.
                rbBBall.velocity = Vector2.zero;
            }
            rbBBall.angularVelocity = mpFunc.ByteToAng(bBallAng);

            // Scores and both clocks are redrawn only on change; UpdateScores also plays the
            // scoring sound and net animation.
            if (p1Score != p1CurScore || p2Score != p2CurScore) { UpdateScores(p1Score, p2Score); }
            if (gameTime != curGameTime) { UpdateGameTime(gameTime); }
            if (possTime != curPossTime) { UpdatePossTime(possTime); }
        }
    }
    /// <summary>Force correct positions.</summary>
    public void CorrectPositions(
        byte messageOrder,
        byte p2pgBPosX, byte p2pgBPosY, byte p2pgBRotZ, byte p2pgBVelX, byte p2pgBVelY, byte p2pgBAng, byte p2pgARot,
        byte p2cBPosX, byte p2cBPosY, byte p2cBRotZ, byte p2cBVelX, byte p2cBVelY, byte p2cBAng, byte p2cARot
        ) {
        // Uses the same wrap rule as UpdatePositions, against its own counter. Unlike that method,
        // it overwrites the P2 positions and rotations with no tolerance test.
        if (messageOrder != oppCorrMessageOrder && (byte)(messageOrder - oppCorrMessageOrder) < 128) {
            oppCorrMessageOrder = messageOrder;
            pos.x = mpFunc.ByteToPos(p2pgBPosX); pos.y = mpFunc.ByteToPos(p2pgBPosY);
            eulers.z = mpFunc.ByteToRot(p2pgBRotZ);
            trP2pgB.position = pos;
            trP2pgB.rotation = Quaternion.Euler(eulers);
            vel.x = mpFunc.ByteToVel(p2pgBVelX); vel.y = mpFunc.ByteToVel(p2pgBVelY);
            rbP2pgB.velocity = vel;

            rbP2pgB.angularVelocity = mpFunc.ByteToAng(p2pgBAng);
            trP2pgA.position = trP2pgB.position + trP2pgB.up * 1.58f + trP2pgB.right * -0.2095f;
            eulers.z = mpFunc.ByteToRot(p2pgARot); trP2pgA.rotation = Quaternion.Euler(eulers);
            // This is mirrored from the P1 case: a rising received P2 arm angle sets the swing
            // flag, and a falling one clears it.
            if (eulers.z > lastP2PGARotZ) {
                p2PGARotating = true;
            } else if (eulers.z < lastP2PGARotZ) {
                p2PGARotating = false;
            } lastP2PGARotZ = eulers.z;

            pos.x = mpFunc.ByteToPos(p2cBPosX); pos.y = mpFunc.ByteToPos(p2cBPosY);
            eulers.z = mpFunc.ByteToRot(p2cBRotZ);
            trP2cB.position = pos;
            trP2cB.rotation = Quaternion.Euler(eulers);
            vel.x = mpFunc.ByteToVel(p2cBVelX); vel.y = mpFunc.ByteToVel(p2cBVelY);
            rbP2cB.velocity = vel;

            rbP2cB.angularVelocity = mpFunc.ByteToAng(p2cBAng);
            trP2cA.position = trP2cB.position + trP2cB.up * 1.71f + trP2cB.right * -0.2095f;
            eulers.z = mpFunc.ByteToRot(p2cARot); trP2cA.rotation = Quaternion.Euler(eulers);
            if (eulers.z > lastP2CARotZ) {
                p2CARotating = true;
            } else if (eulers.z < lastP2CARotZ) {
                p2CARotating = false;
            } lastP2CARotZ = eulers.z;
        }
    }
    /// <summary>Player leave game.</summary>
    public void PlayerLeaveGame() {
        //--
        MultiplayerController.Instance.LeaveGame();
    }
    /// <summary>Player left game.</summary>
    public void PlayerLeftGame() {
        //--
        MultiplayerController.Instance.updateListener = null;

        // The flag is set before LoadScene replaces this scene.
        gm.globalMaster.comingFromMP = true;
        SceneManager.LoadScene("Main");
    }
    /// <summary>Opponent left game.</summary>
    public void OpponentLeftGame() {
        //--
        if (!gameEnded) {
            // Runs only while the match is still going; after GameOverScreen sets gameEnded, an
            // opponent leaving changes nothing here.
            gm.globalMaster.SetFinalRating();
            MultiplayerController.Instance.LeaveGame();
        } else {
            
        }
    }
    /// <summary>Double jump.</summary>
    public void DoubleJump() {
        // Sets the next broadcast to 0.02 s from now, so the jump is sent almost at once instead
        // of waiting up to 0.16 s.
        nextBroadcastTime = Time.time + 0.02f;
        // A press while P2 holds the ball marks a shot, and ResetJump releases it on landing.
        if (bBallPoss > 2 && !shootingBBall) {
            shootingBBall = true;
        }
        PlaySound(2);
        jumpingP2 = true;
        //--
        if ((lastRealPoss > 0 && lastRealPoss < 3 && bBallSafeTimer > 0) || (bBallPoss > 0 && bBallPoss < 3)) {
            p2JumpForce *= 1.1f;
        }
        //--
        if (bBallPoss < 3 || bBallPoss == 3) {
            p2PGARotating = true;
            collP2pgA.enabled = true;
            //--
            rbP2pgB.gravityScale = 2f;
            // jumpRot leans the jump toward the ball. With the ball to the left, a legs rotation
            // of 10 gives 170 and a rotation of 350 gives 190. With the ball to the right, the
            // same rotations give -170 and -190. The sideways force below is minus jumpRot ×
            // distance × 1.2, so 170 with distance 5 pushes 1020 toward minus x.
            if (bBall.position.x < trP2pgB.position.x) {
                if (rbP2pgB.rotation > 180f) {
                    jumpRot = 180f - (rbP2pgB.rotation - 360f);
                } else {
                    jumpRot = 180f - rbP2pgB.rotation;
                }
            } else {
                if (rbP2pgB.rotation > 180f) {
                    jumpRot = -180 + (Mathf.Abs(rbP2pgB.rotation) - 360f);
                } else {
                    jumpRot = -180 + Mathf.Abs(rbP2pgB.rotation);
                }
            }
            // While P1 holds the ball the distance floor is 5 instead of 3.5, so the lean toward a
            // nearby ball carrier is stronger.
            if (bBallPoss < 3 && bBallPoss > 0) {
                distance = Mathf.Clamp(Mathf.Abs(trP2pgB.position.x - bBall.position.x), 5, 8f);
            } else {
                distance = Mathf.Clamp(Mathf.Abs(trP2pgB.position.x - bBall.position.x), 3.5f, 8f);
            }
            //--
            if (IsGrounded(3)) {
                if (shootingBBall && bBallPoss == 3) {
                    if (!dunking) {
                        // A grounded P2 carrier at x > 0.1 starts a 1.5 s dunk approach instead of
                        // a jump. Its mass is raised to 20 and gravity to 1.5, and its velocity is
                        // cleared so that only the launch force moves it.
                        if (trP2pgB.position.x > 0.1f) {
                            dunkApproaching = true; dunkApproachTimer = 1.5f;
                            rbP2pgB.mass = 20f; rbP2pgB.gravityScale = 1.5f;
                            rbP2pgB.velocity = Vector2.zero; rbP2pgB.angularVelocity = 0;
                            // The launch aims at p1Goal. For a player 3 left of and 2 below it, x
                            // = 4800, which is not under 1200, so y = 2 × 2400 = 4800. For a
                            // horizontal gap of 0.5, x = 800, so y uses 2000 per unit and x
                            // becomes 1200.
                            dunkForce.x = (p1Goal.x - trP2pgB.position.x) * 1600f;
                            if (Mathf.Abs(dunkForce.x) < 1200f) {
                                dunkForce.y = (p1Goal.y - trP2pgB.position.y) * 2000f;
                                dunkForce.x *= 1.5f;
                            } else {
                                dunkForce.y = (p1Goal.y - trP2pgB.position.y) * 2400f;
                            }
                            // The launch scales with the regrown jump force. A ratio of 0 gives
                            // 0.3, which is clamped up to 0.5. A ratio of 0.5 gives 0.8. Any ratio
                            // of 0.7 or more gives 1.
                            rbP2pgB.AddForce(dunkForce * Mathf.Clamp(0.3f + Mathf.Clamp(p2JumpForce.y / maxJumpForce.y, 0f, 0.7f), 0.5f, 1f));
                        } else {
                            // A carrier at x ≤ 0.1 makes an ordinary jump with the base push cut
                            // to one over 1.2.
                            rbP2pgB.AddForce(p2JumpForce / 1.2f);
                            rbP2pgB.AddForce(-Vector2.right * jumpRot * distance * 1.2f);
                            rbP2pgB.AddRelativeForce(maxJumpForce * 2);
                            rbP2pgB.AddTorque(jumpRot * 1.5f);
                        }
                    }
                } else {
                    rbP2pgB.AddForce(p2JumpForce);
                    rbP2pgB.AddForce(-Vector2.right * jumpRot * distance * 1.2f);
                    rbP2pgB.AddRelativeForce(maxJumpForce * 2);
                    rbP2pgB.AddTorque(jumpRot * 1.5f);
                }
            }
        }
        if (bBallPoss < 3 || bBallPoss == 4) {
            p2CARotating = true;
            collP2cA.enabled = true;
            //--
            rbP2cB.gravityScale = 2f;
            if (bBall.position.x < trP2cB.position.x) {
                if (rbP2cB.rotation > 180f) {
                    jumpRot = 180f - (rbP2cB.rotation - 360f);
                } else {
                    jumpRot = 180f - rbP2cB.rotation;
                }
            } else {
                if (rbP2cB.rotation > 180f) {
                    jumpRot = -180 + (Mathf.Abs(rbP2cB.rotation) - 360f);
                } else {
                    jumpRot = -180 + Mathf.Abs(rbP2cB.rotation);
                }
            }
            if (bBallPoss < 3 && bBallPoss > 0) {
                distance = Mathf.Clamp(Mathf.Abs(trP2cB.position.x - bBall.position.x), 5, 8f);
            } else {
                distance = Mathf.Clamp(Mathf.Abs(trP2cB.position.x - bBall.position.x), 3.5f, 8f);
            }
            //--
            if (IsGrounded(4)) {
                if (shootingBBall && bBallPoss == 4) {
                    if (!dunking) {
                        if (trP2cB.position.x > 0.1f) {
                            dunkApproaching = true; dunkApproachTimer = 1.5f;
                            rbP2cB.mass = 20f; rbP2cB.gravityScale = 1.5f;
                            rbP2cB.velocity = Vector2.zero; rbP2cB.angularVelocity = 0;
                            dunkForce.x = (p1Goal.x - trP2cB.position.x) * 1600f;
                            if (Mathf.Abs(dunkForce.x) < 1200f) {
                                dunkForce.y = (p1Goal.y - trP2cB.position.y) * 2000f;
                                dunkForce.x *= 1.5f;
                            } else {
                                dunkForce.y = (p1Goal.y - trP2cB.position.y) * 2400f;
                            }
                            rbP2cB.AddForce(dunkForce * Mathf.Clamp(0.3f + Mathf.Clamp(p2JumpForce.y / maxJumpForce.y, 0f, 0.7f), 0.5f, 1f));
                        } else {
                            rbP2cB.AddForce(p2JumpForce / 1.2f);
                            rbP2cB.AddForce(-Vector2.right * jumpRot * distance * 1.2f);
                            rbP2cB.AddRelativeForce(maxJumpForce * 2);
                            rbP2cB.AddTorque(jumpRot * 1.5f);
                        }
                    }
                } else {
                    rbP2cB.AddForce(p2JumpForce);
                    rbP2cB.AddForce(-Vector2.right * jumpRot * distance * 1.2f);
                    rbP2cB.AddRelativeForce(maxJumpForce * 2);
                    rbP2cB.AddTorque(jumpRot * 1.5f);
                }
            }
        }
        // Zeroed on every press, grounded or not, so a quick second press has little upward force
        // until FixedUpdate regrows it.
        p2JumpForce.y = 0;
    }
    /// <summary>Resets the jump.</summary>
    public void ResetJump() {
        //--
        gm.spriteMaster.ButtonSwitch(1, 2);
        // Landing restores the mass and gravity changed by a dunk approach and retracts both P2
        // arms with their colliders off. A P2 carrier that was marked as shooting releases the
        // shot now, and the mark ends with this jump.
        jumpingP2 = false;
        p2PGARotating = true;
        p2CARotating = true;
        collP2pgA.enabled = false;
        collP2cA.enabled = false;
        rbP2pgB.gravityScale = 3f;
        rbP2cB.gravityScale = 3f;
        rbP2pgB.mass = 10f;
        rbP2cB.mass = 10f;
        if (bBallPoss > 2 && shootingBBall) {
            Shoot(bBall.position, p1Goal);
        }
        shootingBBall = false;
    }
    /// <summary>Shoot the specified from and to positions.</summary>
    private void Shoot(Vector2 from, Vector2 to) {
        // The horizontal part is an absolute distance, so the final shot force always has
        // non-negative x, toward p1Goal's side.
        shootingDir.x = Mathf.Abs(to.x - from.x);
        shootingDir.y = to.y - from.y;
        //-
        error.x = 1f; error.y = 1f;
        // error scales the x and y of the shot by the shooter's legs tilt and arm angle. A legs
        // rotation between -10 and 10 leaves error unchanged, and the further the tilt the more
        // one axis gains at the other's cost. Arm angles from 80 to 120 also leave it unchanged.
        if (bBallPoss == 3) {
            if (rbP2pgB.rotation > 60) { error.x *= 0.85f; error.y *= 1.15f; }
            else if (rbP2pgB.rotation > 30) { error.x *= 0.9f; error.y *= 1.1f; }
            else if (rbP2pgB.rotation > 10) { error.x *= 0.95f; error.y *= 1.05f; }
            else if (rbP2pgB.rotation < -60) { error.x *= 1.15f; error.y *= 0.85f; }
            else if (rbP2pgB.rotation < -30) { error.x *= 1.1f; error.y *= 0.9f; }
            else if (rbP2pgB.rotation < -10) { error.x *= 1.05f; error.y *= 0.95f; }
            if (rbP2pgA.rotation > 240 || rbP2pgA.rotation < 40) { error.x *= 0.9f; error.y *= 1.1f; }
            else if (rbP2pgA.rotation < 80) { error.x *= 0.95f; error.y *= 1.05f; }
            else if (rbP2pgA.rotation < 120) { error.x *= 1f; error.y *= 1f; }
            else if (rbP2pgA.rotation < 160) { error.x *= 1.05f; error.y *= 0.95f; }
            else if (rbP2pgA.rotation <= 240) { error.x *= 1.1f; error.y *= 0.9f; }
        } else if (bBallPoss == 4) {
            if (rbP2cB.rotation > 60) { error.x *= 0.85f; error.y *= 1.15f; }
            else if (rbP2cB.rotation > 30) { error.x *= 0.9f; error.y *= 1.1f; }
            else if (rbP2cB.rotation > 10) { error.x *= 0.95f; error.y *= 1.05f; }
            else if (rbP2cB.rotation < -60) { error.x *= 1.15f; error.y *= 0.85f; }
            else if (rbP2cB.rotation < -30) { error.x *= 1.1f; error.y *= 0.9f; }
            else if (rbP2cB.rotation < -10) { error.x *= 1.05f; error.y *= 0.95f; }
            if (rbP2cA.rotation > 240 || rbP2cA.rotation < 40) { error.x *= 0.9f; error.y *= 1.1f; }
            else if (rbP2cA.rotation < 80) { error.x *= 0.95f; error.y *= 1.05f; }
            else if (rbP2cA.rotation < 120) { error.x *= 1f; error.y *= 1f; }
            else if (rbP2cA.rotation < 160) { error.x *= 1.05f; error.y *= 0.95f; }
            else if (rbP2cA.rotation <= 240) { error.x *= 1.1f; error.y *= 0.9f; }
        }
        // Distance bands follow. Each extra unit of horizontal distance adds 0.08 to the x factor
        // and takes 0.02 from the y factor, from (0.8, 1.06) under 1 up to (1.64, 0.84) at 10 or
        // more.
        if (shootingDir.x < 1) { error.x *= 0.8f; error.y *= 1.06f; }
        else if (shootingDir.x < 2) { error.x *= 0.9f; error.y *= 1.04f; }
        else if (shootingDir.x < 3) { error.x *= 1f; error.y *= 1.02f; }
        else if (shootingDir.x < 4) { error.x *= 1.08f; error.y *= 0.98f; }
        else if (shootingDir.x < 5) { error.x *= 1.16f; error.y *= 0.96f; }
        else if (shootingDir.x < 6) { error.x *= 1.24f; error.y *= 0.94f; }
        else if (shootingDir.x < 7) { error.x *= 1.32f; error.y *= 0.92f; }
        else if (shootingDir.x < 8) { error.x *= 1.4f; error.y *= 0.9f; }
        else if (shootingDir.x < 9) { error.x *= 1.48f; error.y *= 0.88f; }
        else if (shootingDir.x < 10) { error.x *= 1.56f; error.y *= 0.86f; }
        else { error.x *= 1.64f; error.y *= 0.84f; }
        // Random jitter widens with distance: at 6 units each factor is scaled by up to about 8.6
        // percent either way.
        if (bBallPoss > 2) {
            error.x *= Random.Range(1f - (shootingDir.x / 70f), 1f + (shootingDir.x / 70f));
            error.y *= Random.Range(1f - (shootingDir.x / 70f), 1f + (shootingDir.x / 70f));
        }
        // Reshape before scaling. With 6 horizontal and 2 vertical, an upright body, an arm
        // between 80 and 120 and no jitter: x = 6 + 14/5 = 8.8 and y = 2 + 13.2 = 15.2. The band
        // factors 1.32 and 0.92 give 11.616 and 13.984, and × 12 gives a force of about (139.4,
        // 167.8).
        shootingDir.x += ((20f - shootingDir.x) / 5f);
        shootingDir.y += shootingDir.x * 1.5f;
        shootingDir.x *= error.x;
        shootingDir.y *= error.y;
        shootingDir *= 12f;
        //-
        if (bBallPoss == 3) {
            // After any P2 shot, safeFromOwnGoal is 2 and the shooter's code is stored in
            // lastPoss.
            safeFromOwnGoal = 2;
            lastPoss = 3;
            if (trP2pgB.position.x < 0) {
                lastShot = 3;
            } else {
                lastShot = 2;
            }
            // ToggleColl(false) deactivates the P2Rim object and sets p2CollDisabled.
            ToggleColl(false);
        } else if (bBallPoss == 4) {
            safeFromOwnGoal = 2;
            lastPoss = 4;
            if (trP2cB.position.x < 0) {
                lastShot = 3;
            } else {
                lastShot = 2;
            }
            ToggleColl(false);
        }
        // During a dunk approach the ball position is stored as dunkPos, the start of the dunk
        // glide. When it lies within about 1.73 of p1DunkControl, PredictDunkTrajectory runs and
        // may set dunkTarget.x and dunkSpeed for a later Dunk.
        if (!tipOff) {
            if (dunkApproaching) {
                dunkPos = bBall.position;
                if (bBallPoss == 3) {
                    if ((dunkPos - p1DunkControl).sqrMagnitude < 3f) {
                        if (PredictDunkTrajectory(dunkPos, p1DunkControl, rbP2pgB.velocity)) {
                            // ResetBasketball must come before AddForce. A held ball is a
                            // kinematic child of the hand, and forces do not move kinematic
                            // bodies.
                            ResetBasketball();
                            rbBBall.AddForce(shootingDir);
                            rbBBall.AddTorque(shootingDir.x);
                            PlaySound(0);
                        } else {
                            ResetBasketball();
                            rbBBall.AddForce(shootingDir);
                            rbBBall.AddTorque(shootingDir.x);
                            PlaySound(0);
                        }
                    } else {
                        ResetBasketball();
                        rbBBall.AddForce(shootingDir);
                        rbBBall.AddTorque(shootingDir.x);
                        PlaySound(0);
                    }
                } else if (bBallPoss == 4) {
                    if ((dunkPos - p1DunkControl).sqrMagnitude < 3f) {
                        if (PredictDunkTrajectory(dunkPos, p1DunkControl, rbP2cB.velocity)) {
                            ResetBasketball();
                            rbBBall.AddForce(shootingDir);
                            rbBBall.AddTorque(shootingDir.x);
                            PlaySound(0);
                        } else {
                            ResetBasketball();
                            rbBBall.AddForce(shootingDir);
                            rbBBall.AddTorque(shootingDir.x);
                            PlaySound(0);
                        }
                    } else {
                        ResetBasketball();
                        rbBBall.AddForce(shootingDir);
                        rbBBall.AddTorque(shootingDir.x);
                        PlaySound(0);
                    }
                }
            } else {
                ResetBasketball();
                rbBBall.AddForce(shootingDir);
                rbBBall.AddTorque(shootingDir.x);
                PlaySound(0);
            }
        } else {
            // During a tip-off the ball is only released and popped straight up with a force of
            // 50.
            ResetBasketball();
            rbBBall.AddForce(Vector2.up * 50f);
        }
    }
    /// <summary>Determines whether the specified player is grounded.</summary>
    private bool IsGrounded(int player) {
        // Code 3 tests the pg legs, and any other value tests the c legs, each in a circle of
        // radius 0.5 at the legs' origin. A found collider counts as grounded.
        if (player == 3) {
            return Physics2D.OverlapCircle(trP2pgB.position, 0.5f, p2pgLayerMask);
        } else {
            return Physics2D.OverlapCircle(trP2cB.position, 0.5f, p2cLayerMask);
        }
    }
    /// <summary>Predicts whether a trajectory passes close to the future position.</summary>
    private bool PredictFutureTrajectory(Vector2 pastPos, Vector2 futurePos, Vector2 pastVelocity) {
        //-
        pos2d = pastPos; vel = pastVelocity;
        // Steps six 0.08 s Euler steps, 0.48 s in all, under gravity. It returns true once a step
        // lands within about 0.71 of futurePos, since 0.5 is that distance squared. It overwrites
        // the shared pos2d and vel scratch vectors.
        for (int i = 0; i < 6; i++) {
            vel += Physics2D.gravity * 0.08f;
            pos2d += vel * 0.08f;
            if ((futurePos - pos2d).sqrMagnitude < 0.5f) {
                return true;
            }
        }
        return false;
    }
    /// <summary>Predicts whether a dunk trajectory reaches the end position and sets the dunk target and speed.</summary>
    private bool PredictDunkTrajectory(Vector2 startPos, Vector2 endPos, Vector2 startVelocity) {
        //-
        pos2d = startPos; vel = startVelocity;
        // Same stepping, but the hit radius is 0.6. On a hit it sets dunkTarget.x to the absolute
        // x of the hit, clamped to 4.3 to 4.65. It also sets dunkSpeed to 7 minus 0.8 per elapsed
        // step, from 7 at the first step down to 3 at the sixth, so a quicker hit gives a faster
        // glide.
        for (int i = 0; i < 6; i++) {
            vel += Physics2D.gravity * 0.08f;
            pos2d += vel * 0.08f;
            if ((endPos - pos2d).sqrMagnitude < 0.36f) {
                dunkTarget.x = Mathf.Clamp(Mathf.Abs(pos2d.x), 4.3f, 4.65f);
                dunkSpeed = 7f - i * 0.8f;
                return true;
            }
        }
        return false;
    }
    /// <summary>Dunk.</summary>
    public void Dunk(int player) {
        // Ends any approach and starts the glide that FixedUpdate runs. The prop is parked
        // off-screen, and the ball is parented to the active dunker copy.
        dunkApproaching = false;
        dunking = true;
        dunkTimer = 0;
        bBallProp.parent = null;
        bBallProp.position = objectPool;
        bBallProp.localScale = bBallNormalScale;
        whoIsDunking = player;
        PlaySound(0);
        if (player == 1) {
            // Each branch copies the real arm, hand and legs poses onto the three dunker bodies
            // and keeps 1.6 times the legs velocity with a fade of 1. FixedUpdate lowers that fade
            // at dunkSpeed per second, so it reaches 0 as the glide completes.
            preDunkVelocity = rbP1pgB.velocity*1.6f; preDunkFadeOutTimer = 1f;
            p1pgDunkerParent.gameObject.SetActive(true);
            p1pgDunkerParent.position = p1pgHand.position;
            p1pgDunkerParent.rotation = p1pgHand.rotation;
            bBall.parent = p1pgDunkerParent; bBall.localScale = bBallNormalScale;
            p1pgDunker[0].transform.position = trP1pgA.position;
            p1pgDunker[0].transform.rotation = trP1pgA.rotation;
            p1pgDunker[1].transform.position = p1pgHand.position;
            p1pgDunker[1].transform.rotation = p1pgHand.rotation;
            p1pgDunker[2].transform.position = trP1pgB.position;
            p1pgDunker[2].transform.rotation = trP1pgB.rotation;
            // The real arm and legs are reparented under the dunk parent, which is then
            // deactivated, hiding them and their physics while the copy acts. ResetDunkParents
            // reverses this.
            trP1pgA.parent = p1pgDunkParent.transform;
            trP1pgB.parent = p1pgDunkParent.transform;
            p1pgDunkParent.gameObject.SetActive(false);
        } else if (player == 2) {
            preDunkVelocity = rbP1cB.velocity*1.6f; preDunkFadeOutTimer = 1f;
            p1cDunkerParent.gameObject.SetActive(true);
            p1cDunkerParent.position = p1cHand.position;
            p1cDunkerParent.rotation = p1cHand.rotation;
            bBall.parent = p1cDunkerParent; bBall.localScale = bBallNormalScale;
            p1cDunker[0].transform.position = trP1cA.position;
            p1cDunker[0].transform.rotation = trP1cA.rotation;
            p1cDunker[1].transform.position = p1cHand.position;
            p1cDunker[1].transform.rotation = p1cHand.rotation;
            p1cDunker[2].transform.position = trP1cB.position;
            p1cDunker[2].transform.rotation = trP1cB.rotation;
            trP1cA.parent = p1cDunkParent.transform;
            trP1cB.parent = p1cDunkParent.transform;
            p1cDunkParent.gameObject.SetActive(false);
        } else if (player == 3) {
            preDunkVelocity = rbP2pgB.velocity*1.6f; preDunkFadeOutTimer = 1f;
            p2pgDunkerParent.gameObject.SetActive(true);
            p2pgDunkerParent.position = p2pgHand.position;
            p2pgDunkerParent.rotation = p2pgHand.rotation;
            bBall.parent = p2pgDunkerParent; bBall.localScale = bBallInvertScale;
            p2pgDunker[0].transform.position = trP2pgA.position;
            p2pgDunker[0].transform.rotation = trP2pgA.rotation;
            p2pgDunker[1].transform.position = p2pgHand.position;
            p2pgDunker[1].transform.rotation = p2pgHand.rotation;
            p2pgDunker[2].transform.position = trP2pgB.position;
            p2pgDunker[2].transform.rotation = trP2pgB.rotation;
            trP2pgA.parent = p2pgDunkParent.transform;
            trP2pgB.parent = p2pgDunkParent.transform;
            p2pgDunkParent.gameObject.SetActive(false);
        } else if (player == 4) {
            preDunkVelocity = rbP2cB.velocity*1.6f; preDunkFadeOutTimer = 1f;
            p2cDunkerParent.gameObject.SetActive(true);
            p2cDunkerParent.position = p2cHand.position;
            p2cDunkerParent.rotation = p2cHand.rotation;
            bBall.parent = p2cDunkerParent; bBall.localScale = bBallInvertScale;
            p2cDunker[0].transform.position = trP2cA.position;
            p2cDunker[0].transform.rotation = trP2cA.rotation;
            p2cDunker[1].transform.position = p2cHand.position;
            p2cDunker[1].transform.rotation = p2cHand.rotation;
            p2cDunker[2].transform.position = trP2cB.position;
            p2cDunker[2].transform.rotation = trP2cB.rotation;
            trP2cA.parent = p2cDunkParent.transform;
            trP2cB.parent = p2cDunkParent.transform;
            p2cDunkParent.gameObject.SetActive(false);
        }
    }
    /// <summary>Finishes the dunk.</summary>
    public void FinishDunk(int player) {
        // Only P2 dunkers (3 and 4) get their dunker arm and legs made dynamic, with the legs
        // kicked toward plus x by a random 1000 to 2000. The ball is then freed and pushed down
        // with a force of 100.
        dunking = false;
        if (player == 3) {
            p2pgDunker[0].isKinematic = false;
            p2pgDunker[2].isKinematic = false;
            p2pgDunker[2].AddForce(Vector2.right * Random.Range(1000f, 2000f));
        } else if (player == 4) {
            p2cDunker[0].isKinematic = false;
            p2cDunker[2].isKinematic = false;
            p2cDunker[2].AddForce(Vector2.right * Random.Range(1000f, 2000f));
        }
        ResetBasketball();
        rbBBall.AddForce(-Vector2.up * 100f);
    }
    /// <summary>Resets the dunk parents.</summary>
    private void ResetDunkParents() {
        // Brings back every real player body and hides every dunker copy. Arm and legs are
        // reparented to their player root only when the arm is not already there.
        dunkApproaching = false; dunking = false;
        p1pgDunkParent.gameObject.SetActive(true);
        p1pgDunkerParent.gameObject.SetActive(false);
        p1cDunkParent.gameObject.SetActive(true);
        p1cDunkerParent.gameObject.SetActive(false);
        p2pgDunkParent.gameObject.SetActive(true);
        p2pgDunkerParent.gameObject.SetActive(false);
        p2cDunkParent.gameObject.SetActive(true);
        p2cDunkerParent.gameObject.SetActive(false);
        if (trP1pgA.parent != p1pgParent) {
            trP1pgA.parent = p1pgParent;
            trP1pgB.parent = p1pgParent;
        }
        if (trP1cA.parent != p1cParent) {
            trP1cA.parent = p1cParent;
            trP1cB.parent = p1cParent;
        }
        if (trP2pgA.parent != p2pgParent) {
            trP2pgA.parent = p2pgParent;
            trP2pgB.parent = p2pgParent;
        }
        if (trP2cA.parent != p2cParent) {
            trP2cA.parent = p2cParent;
            trP2cB.parent = p2cParent;
        }
    }
    /// <summary>Method outputs temp text.</summary>
    public void DebugText(string textToOutput) {
        tempText.text = textToOutput;
    }
    /// <summary>Game over screen.</summary>
    public void GameOverScreen(int statP1Poss, int statP2Poss, int statP1Shots, int statP2Shots, int statP1Accuracy, int statP2Accuracy, int statP1Steals, int statP2Steals) {
        // Setting gameEnded first makes a later OpponentLeftGame do nothing.
        gameEnded = true;
        gm.ButtonsVisible(0);
        HidePlayers(true);
        StopAllCoroutines();
        menuBtn.gameObject.SetActive(false);
        statP1PossText.text = string.Empty + statP1Poss + "%";
        statP2PossText.text = string.Empty + statP2Poss + "%";
        statP1ShotsText.text = string.Empty + statP1Shots;
        statP2ShotsText.text = string.Empty + statP2Shots;
        statP1AccuracyText.text = string.Empty + statP1Accuracy + "%";
        statP2AccuracyText.text = string.Empty + statP2Accuracy + "%";
        statP1StealsText.text = string.Empty + statP1Steals;
        statP2StealsText.text = string.Empty + statP2Steals;
        gm.gameOver.transform.position = new Vector3(0f, gm.gameOver.transform.position.y, gm.gameOver.transform.position.z);
        // gm.stats[0] is incremented once per call. stats[1] and stats[2] keep the highest P2
        // score and P2 steal count seen, and all three are saved by SavePrefs(0).
        gm.stats[0]++;
        if (p2CurScore > gm.stats[1]) {
            gm.stats[1] = p2CurScore;
        }
        if (statP2Steals > gm.stats[2]) {
            gm.stats[2] = statP2Steals;
        }
        if (p2CurScore > p1CurScore) {
            // The final rating is set only when P2 finishes ahead; a tie or a loss skips it.
            gm.globalMaster.SetFinalRating();
        }
        gm.SavePrefs(0);
    }
    /// <summary>Hides the players.</summary>
    private void HidePlayers(bool hide) {
        // The ball and all eight body parts share one flag, so hiding and showing are always
        // all-or-nothing.
        bBall.gameObject.SetActive(!hide);
        trP1pgA.gameObject.SetActive(!hide);
        trP1pgB.gameObject.SetActive(!hide);
        trP1cA.gameObject.SetActive(!hide);
        trP1cB.gameObject.SetActive(!hide);
        trP2pgA.gameObject.SetActive(!hide);
        trP2pgB.gameObject.SetActive(!hide);
        trP2cA.gameObject.SetActive(!hide);
        trP2cB.gameObject.SetActive(!hide);
    }
    //--
    /// <summary>Scores the point of the team.</summary>
    private void ScorePoint(int teamScoring) {
		PlaySound(4);
        // A point by team 1 plays the P2 basket's animation and any other value plays the P1 one,
        // so the ball is shown entering the basket on the opponent's side.
        if (teamScoring == 1) {
            p2NetAnimator.Play(0);
        } else {
            p1NetAnimator.Play(0);
        }
    }
    /// <summary>Updates the scores.</summary>
    private void UpdateScores(int newScore1, int newScore2) {
        //--
        if (newScore1 > p1CurScore) {
            // Only one animation plays per update: when both scores rise together only team 1's
            // plays. A lower score, such as a reset, updates the text with no sound.
            ScorePoint(1);
        } else if(newScore2 > p2CurScore) {
            ScorePoint(2);
        }
        p1CurScore = newScore1;
        p2CurScore = newScore2;
        //--
        p1ScoreText.text = string.Empty + p1CurScore;
        p2ScoreText.text = string.Empty + p2CurScore;
    }
    /// <summary>Updates the game time.</summary>
    private void UpdateGameTime(int newGameTime) {
        //--
        curGameTime = newGameTime;
        // Called only from UpdatePositions when the received byte differs from the shown value.
        gameTimeText.text = string.Empty + curGameTime;
    }
    /// <summary>Updates the possession time.</summary>
    private void UpdatePossTime(int newPossTime) {
        //--
        curPossTime = newPossTime;
        possTimeText.text = string.Empty + curPossTime;
    }
    /// <summary>Corrects the position of a part towards its true position.</summary>
    private void CorrectPositionOf(int corr, Vector2 theDest, Vector2 theVel) {
        // Only code 0, the ball, is handled; any other code does nothing. The release velocity is
        // stored at 1.25 times the reported one, and Update applies it when the slide ends.
        if (corr == 0) {
            correctingBBall = true;
            corrBBallTimer = 0f;
            corrBBallOrigin = bBall.position;
            corrBBallDest = theDest;
            corrBBallVel = theVel * 1.25f;
        }
    }
    /// <summary>Grabs the basketball.</summary>
    private void GrabBall(Transform theGrabberHand) {
        //--
        grabberHand = theGrabberHand;
        // Only starts a slide, leaving bBallPoss unchanged; Update assigns possession 0.1 s later
        // from the hand's identity.
        grabStartPos = bBall.position;
        grabTimer = 0f;
        bBallBeingGrabbed = true;
        //--
        bBallColl.enabled = false;
        // The ball is made kinematic with its collider off for the slide, so physics does not
        // fight the lerp.
        rbBBall.isKinematic = true;
        bBallProp.parent = bBall;
        bBallProp.localPosition = Vector2.zero;
        bBallProp.localScale = Vector3.one;
        bBallProp.localRotation = Quaternion.identity;
        PlaySound(1);
    }
    /// <summary>Handles the possession.</summary>
    private void HandlePossession(Vector3 theBallPos, int supposedPossession, bool isBallMoving) {
        //--
        if (isBallMoving) {
            // A moving report always frees the ball. A resting report follows the sender's
            // possession code: a new holder either finishes an ongoing grab at once or starts a
            // new grab slide.
            if (bBallPoss != 0) { UpdatePossession(0); }
        } else if (supposedPossession == 0) {
            UpdatePossession(0);
        } else if (supposedPossession == 1) {
            if (bBallPoss != 1) {
                if (bBallBeingGrabbed) {
                    UpdatePossession(1);
                } else {
                    if (bBallPoss > 2) {
                        // A change of team is marked with the action animation at the new holder's
                        // hand. Here P1 takes the ball from a P2 hand (code 3 or 4); the P2
                        // branches below check codes 1 and 2.
                        actionDescParent.position = p1pgHand.position;
                        actionDesc.Play(0);
                    }
                    GrabBall(p1pgHand);
                }
            }
        } else if (supposedPossession == 2) {
            if (bBallPoss != 2) {
                if (bBallBeingGrabbed) {
                    UpdatePossession(2);
                } else {
                    if (bBallPoss > 2) {
                        actionDescParent.position = p1cHand.position;
                        actionDesc.Play(0);
                    }
                    GrabBall(p1cHand);
                }
            }
        } else if (supposedPossession == 3) {
            if (bBallPoss != 3) {
                if (bBallBeingGrabbed) {
                    UpdatePossession(3);
                } else {
                    if (bBallPoss < 3 && bBallPoss > 0) {
                        actionDescParent.position = p2pgHand.position;
                        actionDesc.Play(0);
                    }
                    GrabBall(p2pgHand);
                }
            }
        } else if (supposedPossession == 4) {
            if (bBallPoss != 4) {
                if (bBallBeingGrabbed) {
                    UpdatePossession(4);
                } else {
                    if (bBallPoss < 3 && bBallPoss > 0) {
                        actionDescParent.position = p2cHand.position;
                        actionDesc.Play(0);
                    }
                    GrabBall(p2cHand);
                }
            }
        }
    }
    /// <summary>Updates the possession.</summary>
    public void UpdatePossession(int newPoss) {
        // Code 0 goes through ResetBasketball. Codes 1 to 4 parent the ball to that hand, centred,
        // with normal scale for P1 hands and mirrored scale for P2 hands, and attach the prop. Any
        // other nonzero value still disables the ball's collider and makes it kinematic, and
        // stores the code without reparenting.
        if (newPoss == 0) {
            ResetBasketball();
        } else {
            bBallColl.enabled = false;
            rbBBall.isKinematic = true;
            if (newPoss == 1) {
                bBall.parent = p1pgHand;
                bBall.localScale = bBallNormalScale;
            } else if (newPoss == 2) {
                bBall.parent = p1cHand;
                bBall.localScale = bBallNormalScale;
            } else if (newPoss == 3) {
                bBall.parent = p2pgHand;
                bBall.localScale = bBallInvertScale;
            } else if (newPoss == 4) {
                bBall.parent = p2cHand;
                bBall.localScale = bBallInvertScale;
            }
            // Local position zero centres the ball on its new hand; bBallPoss is written last,
            // after the ball is attached.
            bBall.localPosition = Vector2.zero;
            bBallProp.parent = bBall;
            bBallProp.localPosition = Vector2.zero;
            bBallProp.localScale = Vector3.one;
            bBallProp.localRotation = Quaternion.identity;
            bBallPoss = newPoss;
        }
    }

    /// <summary>Plays the sound.</summary>
    private void PlaySound(int soundType) {
        //--
        gm.soundMaster.PlaySoundEffect(soundType);
    }
    /// <summary>Toggles the coll with a bool.</summary>
    public void ToggleColl(bool cTog) {
        // Only the P2 rim is toggled, and p2CollDisabled is always its opposite.
        p2Rim.SetActive(cTog);
        p2CollDisabled = !cTog;
    }
    /// <summary>Resets the basketball.</summary>
    private void ResetBasketball() {
        // Frees the ball completely: no holder, parented to the game screen at normal scale,
        // collider on, dynamic, prop parked, and any grab slide ended. Shoot and FinishDunk rely
        // on this before adding force.
        bBallPoss = 0;
        bBall.parent = gm.gameScreen.transform; bBall.localScale = bBallNormalScale;
        bBallColl.enabled = true;
        rbBBall.isKinematic = false;
        bBallProp.parent = null;
        bBallProp.position = objectPool;
        bBallProp.localScale = bBallNormalScale;
        bBallBeingGrabbed = false;
    }
}
