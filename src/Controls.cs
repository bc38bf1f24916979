using System.Collections;
using UnityEngine;

/// <summary>
/// Owner controls: the match run on this device, the local one in "Main" (1P against the computer,
/// 2P on one phone, 0P computer against computer) and the host's one in "MPGame", where
/// HostControls moves the remote P2 players and swings their arms.
/// </summary>
public class Controls : MonoBehaviour {
    private GameMaster gm;
    private MPFunctions mpFunc;
    private Input1P input1P;
    private Input2P input2P;
    private InputGameMenu inputGameMenu;
    private HostControls hostControls;
    public Transform p1Btn, p2Btn, bBall;
    private Transform menuBtn, replayResumeBtn, bBallProp;
    private Rigidbody2D rbBBall;
    private CircleCollider2D bBallColl;
    private TextMesh statP1PossText, statP2PossText, statP1ShotsText, statP2ShotsText, statP1AccuracyText, statP2AccuracyText, statP1StealsText, statP2StealsText;
    private Animator p1NetAnimator, p2NetAnimator;
    public Vector2 p1Goal;
    private Vector2 p2Goal;
    private GameObject p1Rim, p2Rim;
    private int lastShot = 2, lastPoss;
    public int curGameTime;
    private int curPossTime;
    private TextMesh p1ScoreText, p2ScoreText, gameTimeText, possTimeText;
    /// <summary>
    /// Possession codes: 0 is loose, 1 and 2 are the P1 point guard and centre, 3 and 4 are the P2
    /// point guard and centre.
    /// </summary>
    public int bBallPoss;
    private int lastRealPoss;
    /// <summary>The basketball normal scale.</summary>
    private Vector3 bBallNormalScale = new Vector3(0.8f, 0.8f, 0.8f);
    /// <summary>The basketball invert scale.</summary>
    private Vector3 bBallInvertScale = new Vector3(-0.8f, 0.8f, 0.8f);
    /// <summary>Indicates whether this basketball is being grabbed.</summary>
    private bool bBallBeingGrabbed;
    /// <summary>Grab data.</summary>
    private Vector2 grabStartPos;
    private int grabber;
    private float grabTimer;
    //--
    /// <summary>p1 pg parent.</summary>
    private Transform p1pgParent, p1pgHand, trP1pgA, trP1pgB, p1pgDunkerParent;
    private Rigidbody2D rbP1pgA, rbP1pgB;
    private BoxCollider2D collP1pgA;
    private GameObject p1pgDunkParent;
    private Rigidbody2D[] p1pgDunker = new Rigidbody2D[3];
    //--
    /// <summary>p1 c parent.</summary>
    private Transform p1cParent, p1cHand, trP1cA, trP1cB, p1cDunkerParent;
    private Rigidbody2D rbP1cA, rbP1cB;
    private BoxCollider2D collP1cA;
    private GameObject p1cDunkParent;
    private Rigidbody2D[] p1cDunker = new Rigidbody2D[3];
    //--
    /// <summary>p2 pg parent.</summary>
    private Transform p2pgParent, p2pgHand, trP2pgA, trP2pgB, p2pgDunkerParent;
    private Rigidbody2D rbP2pgA, rbP2pgB;
    private BoxCollider2D collP2pgA;
    private GameObject p2pgDunkParent;
    private Rigidbody2D[] p2pgDunker = new Rigidbody2D[3];
    //--
    /// <summary>p2 c parent.</summary>
    private Transform p2cParent, p2cHand, trP2cA, trP2cB, p2cDunkerParent;
    private Rigidbody2D rbP2cA, rbP2cB;
    private BoxCollider2D collP2cA;
    private GameObject p2cDunkParent;
    private Rigidbody2D[] p2cDunker = new Rigidbody2D[3];
    /// <summary>Legs' start spots and turns by player code, for the tip-off.</summary>
    private Vector3[] startPos = new Vector3[5];
    private Quaternion[] startRot = new Quaternion[5];
    //--
    /// <summary>By team (1 P1, 2 P2; 0 unused): jump held, carrier marked to shoot on release, jump charge.</summary>
    private bool[] jumping = new bool[3], shooting = new bool[3];
    private Vector2[] jumpForce = { Vector2.zero, new Vector2(0, 1400f), new Vector2(0, 1400f) };
    private Vector2 maxJumpForce = new Vector2(0, 1400f), shootingDir, error;
    /// <summary>By team: score, shots, made shots, steals and seconds in possession.</summary>
    private int[] score = new int[3], shots = new int[3], made = new int[3], steals = new int[3];
    private float[] possTime = new float[3];
    //--
    private Animator actionDesc;
    private Transform actionDescParent;
    private Vector2 vel = Vector2.zero, pos2d = Vector2.zero;
    private Vector3 rot = Vector3.zero;
    public float nextBroadcastTime = 0f;
    private float armRotSpeed = 600f;
    private byte myMessageOrder = 0;
    private float bBallSafeTimer, jumpRot, distance;
    private Vector2 objectPool = new Vector2(0, -50f), tipOffSpot = new Vector2(0, 5f);
    private Vector2 dunkTarget = new Vector2(0, 3.65f);
    private bool dunkApproaching = false, dunking = false;
    private float dunkApproachTimer = 0f, dunkTimer = 0f;
    private int whoIsDunking;
    private Vector2 p1DunkControl, p2DunkControl, dunkPos, dunkForce;
    private Vector3 preDunkVelocity;
    private float preDunkFadeOutTimer = 0f, dunkSpeed;
    public LayerMask p1pgLayerMask, p1cLayerMask, p2pgLayerMask, p2cLayerMask;
    //--
    /// <summary>The match's settings, kept for the rematch; online is the host's match.</summary>
    private int playerCount, p1Team, p2Team, bg;
    private bool online, cpuP1, cpuP2;
    /// <summary>
    /// gameOn runs from the start to the game over; play stops while paused or in the replay view.
    /// </summary>
    private bool gameOn, paused, replaying, gameMenuInputNext;
    /// <summary>Game and possession clocks in whole seconds, and the tip-off hold.</summary>
    private int gameLength = 60, possLength = 10, lastTeamPoss;
    private float gameTimer, possTimer, tipOffHold = 1f;
    /// <summary>Double-tap guards of the jump buttons.</summary>
    public float p1BtnTimer, p2BtnTimer;
    /// <summary>The computer's P1 in 0P: a twin of Input1P's cpu timer.</summary>
    private float p1CpuWait, p1CpuDur;

    // Use this for initialization
    void Awake() {
        // Every name looked up below must belong to an active object when the scene loads.
        gm = gameObject.GetComponent<GameMaster>();
        mpFunc = gameObject.GetComponent<MPFunctions>();
        // Input1P, Input2P and InputGameMenu exist in "Main" only, HostControls in "MPGame" only.
        input1P = gameObject.GetComponent<Input1P>();
        input2P = gameObject.GetComponent<Input2P>();
        inputGameMenu = gameObject.GetComponent<InputGameMenu>();
        hostControls = gameObject.GetComponent<HostControls>();
        //--
        p1Btn = GameObject.Find("P1Btn").transform;
        p2Btn = GameObject.Find("P2Btn").transform;
        menuBtn = GameObject.Find("MenuBtn").transform;
        replayResumeBtn = GameObject.Find("ReplayResumeBtn").transform;
        //--
        actionDesc = GameObject.Find("ActionDesc").GetComponent<Animator>();
        actionDescParent = GameObject.Find("ActionDescParent").transform;
        //--
        bBallProp = GameObject.Find("BballProp").transform;
        bBall = GameObject.Find("Bball").transform;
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
        p1NetAnimator = GameObject.Find("P1BasketGO").GetComponent<Animator>();
        p2NetAnimator = GameObject.Find("P2BasketGO").GetComponent<Animator>();
        p1ScoreText = GameObject.Find("P1ScoreText").GetComponent<TextMesh>();
        p2ScoreText = GameObject.Find("P2ScoreText").GetComponent<TextMesh>();
        gameTimeText = GameObject.Find("GameTimeText").GetComponent<TextMesh>();
        possTimeText = GameObject.Find("PossTimeText").GetComponent<TextMesh>();
        //--
        p1pgParent = GameObject.Find("P1PG").transform;
        p1cParent = GameObject.Find("P1C").transform;
        p2pgParent = GameObject.Find("P2PG").transform;
        p2cParent = GameObject.Find("P2C").transform;
        //--
        p1pgHand = GameObject.Find("P1PGHand").transform;
        p1cHand = GameObject.Find("P1CHand").transform;
        p2pgHand = GameObject.Find("P2PGHand").transform;
        p2cHand = GameObject.Find("P2CHand").transform;
        //--
        trP1pgA = GameObject.Find("P1PGArm").transform;
        trP1pgB = GameObject.Find("P1PGLegs").transform;
        rbP1pgA = trP1pgA.GetComponent<Rigidbody2D>();
        rbP1pgB = trP1pgB.GetComponent<Rigidbody2D>();
        collP1pgA = trP1pgA.GetComponent<BoxCollider2D>();
        p1pgDunkerParent = GameObject.Find("P1PGDunkerParent").transform;
        p1pgDunkParent = GameObject.Find("P1PGDunkParent");
        p1pgDunker[0] = GameObject.Find("P1PGArmDunk").GetComponent<Rigidbody2D>();
        p1pgDunker[1] = GameObject.Find("P1PGHandDunk").GetComponent<Rigidbody2D>();
        p1pgDunker[2] = GameObject.Find("P1PGLegsDunk").GetComponent<Rigidbody2D>();
        //--
        trP1cA = GameObject.Find("P1CArm").transform;
        trP1cB = GameObject.Find("P1CLegs").transform;
        rbP1cA = trP1cA.GetComponent<Rigidbody2D>();
        rbP1cB = trP1cB.GetComponent<Rigidbody2D>();
        collP1cA = trP1cA.GetComponent<BoxCollider2D>();
        p1cDunkerParent = GameObject.Find("P1CDunkerParent").transform;
        p1cDunkParent = GameObject.Find("P1CDunkParent");
        p1cDunker[0] = GameObject.Find("P1CArmDunk").GetComponent<Rigidbody2D>();
        p1cDunker[1] = GameObject.Find("P1CHandDunk").GetComponent<Rigidbody2D>();
        p1cDunker[2] = GameObject.Find("P1CLegsDunk").GetComponent<Rigidbody2D>();
        //--
        trP2pgA = GameObject.Find("P2PGArm").transform;
        trP2pgB = GameObject.Find("P2PGLegs").transform;
        rbP2pgA = trP2pgA.GetComponent<Rigidbody2D>();
        rbP2pgB = trP2pgB.GetComponent<Rigidbody2D>();
        collP2pgA = trP2pgA.GetComponent<BoxCollider2D>();
        p2pgDunkerParent = GameObject.Find("P2PGDunkerParent").transform;
        p2pgDunkParent = GameObject.Find("P2PGDunkParent");
        p2pgDunker[0] = GameObject.Find("P2PGArmDunk").GetComponent<Rigidbody2D>();
        p2pgDunker[1] = GameObject.Find("P2PGHandDunk").GetComponent<Rigidbody2D>();
        p2pgDunker[2] = GameObject.Find("P2PGLegsDunk").GetComponent<Rigidbody2D>();
        //--
        trP2cA = GameObject.Find("P2CArm").transform;
        trP2cB = GameObject.Find("P2CLegs").transform;
        rbP2cA = trP2cA.GetComponent<Rigidbody2D>();
        rbP2cB = trP2cB.GetComponent<Rigidbody2D>();
        collP2cA = trP2cA.GetComponent<BoxCollider2D>();
        p2cDunkerParent = GameObject.Find("P2CDunkerParent").transform;
        p2cDunkParent = GameObject.Find("P2CDunkParent");
        p2cDunker[0] = GameObject.Find("P2CArmDunk").GetComponent<Rigidbody2D>();
        p2cDunker[1] = GameObject.Find("P2CHandDunk").GetComponent<Rigidbody2D>();
        p2cDunker[2] = GameObject.Find("P2CLegsDunk").GetComponent<Rigidbody2D>();
        //--
        p1Goal = GameObject.Find("P1GoalControl").transform.position;
        p2Goal = GameObject.Find("P2GoalControl").transform.position;
        p1Rim = GameObject.Find("P1Rim");
        p2Rim = GameObject.Find("P2Rim");
        p1DunkControl = GameObject.Find("P1DunkControl").transform.position;
        p2DunkControl = GameObject.Find("P2DunkControl").transform.position;
        //--
        for (int p = 1; p <= 4; p++) {
            startPos[p] = Legs(p).position;
            startRot[p] = Legs(p).rotation;
            RbArm(p).centerOfMass = Vector2.zero;
            RbLegs(p).centerOfMass = Vector2.up * 0.06f;
        }
    }
    // Use this for initialization
    void Start() {
        replayResumeBtn.gameObject.SetActive(false);
        ResetDunkParents();
        // The match's input scripts are live only while a local match needs them.
        if (inputGameMenu != null) {
            input1P.enabled = false;
            input2P.enabled = false;
            inputGameMenu.enabled = false;
        }
    }

    // Update is called once per frame
    void Update() {
        if (gameMenuInputNext) {
            // Enabled a frame late, so that the key or touch that opened the menu is not read by
            // it again.
            gameMenuInputNext = false;
            inputGameMenu.enabled = true;
        }
        // The host's state is sent every 0.16 s; HostControls pulls the next send forward on a jump.
        if (online && Time.time >= nextBroadcastTime) {
            myMessageOrder++;
            MultiplayerController.Instance.SendHostUpdate(
                myMessageOrder,
                mpFunc.PosToShort(bBall.position.x),
                mpFunc.PosToShort(bBall.position.y),
                mpFunc.RotToByte(bBall.rotation.eulerAngles.z),
                mpFunc.VelToByte(rbBBall.velocity.x),
                mpFunc.VelToByte(rbBBall.velocity.y),
                mpFunc.AngToByte(rbBBall.angularVelocity),
                mpFunc.PosToByte(trP1pgB.position.x),
                mpFunc.PosToByte(trP1pgB.position.y),
                mpFunc.RotToByte(trP1pgB.rotation.eulerAngles.z),
                mpFunc.VelToByte(rbP1pgB.velocity.x),
                mpFunc.VelToByte(rbP1pgB.velocity.y),
                mpFunc.AngToByte(rbP1pgB.angularVelocity),
                mpFunc.RotToByte(trP1pgA.rotation.eulerAngles.z),
                mpFunc.PosToByte(trP1cB.position.x),
                mpFunc.PosToByte(trP1cB.position.y),
                mpFunc.RotToByte(trP1cB.rotation.eulerAngles.z),
                mpFunc.VelToByte(rbP1cB.velocity.x),
                mpFunc.VelToByte(rbP1cB.velocity.y),
                mpFunc.AngToByte(rbP1cB.angularVelocity),
                mpFunc.RotToByte(trP1cA.rotation.eulerAngles.z),
                (byte)score[1], (byte)score[2], (byte)curGameTime, (byte)curPossTime, (byte)bBallPoss
            );
            nextBroadcastTime = Time.time + 0.16f;
        }
        // The arms are pinned to the legs every frame. They sit 1.58 up for the point guards and
        // 1.71 up for the centres, with the side offset mirrored in sign for team 2.
        trP1pgA.position = trP1pgB.position + trP1pgB.up * 1.58f + trP1pgB.right * 0.2095f;
        trP1cA.position = trP1cB.position + trP1cB.up * 1.71f + trP1cB.right * 0.2095f;
        trP2pgA.position = trP2pgB.position + trP2pgB.up * 1.58f + trP2pgB.right * -0.2095f;
        trP2cA.position = trP2cB.position + trP2cB.up * 1.71f + trP2cB.right * -0.2095f;
        //--
        if (p1BtnTimer > 0) { p1BtnTimer -= Time.deltaTime; }
        if (p2BtnTimer > 0) { p2BtnTimer -= Time.deltaTime; }
        if (!IsPlaying()) {
            return;
        }
        //--
        if (bBallBeingGrabbed) {
            if (grabTimer < .1f) {
                grabTimer += Time.deltaTime;
                bBall.position = Vector2.Lerp(grabStartPos, Hand(grabber).position, grabTimer * 10f);
            } else {
                bBallBeingGrabbed = false;
                grabTimer = 0;
                UpdatePossession(grabber);
            }
        }
        //--
        gameTimer += Time.deltaTime;
        if (gameTimer >= 1f) {
            gameTimer -= 1f;
            UpdateGameTime(curGameTime - 1);
            if (curGameTime <= 0) {
                GameOverScreen();
                return;
            }
        }
        // The possession clock runs only while a team holds the ball. When it runs out the ball is
        // lost, its holder may not take it back for a moment, and the next holder gets a new clock.
        if (bBallPoss != 0 && !dunking) {
            possTime[Team(bBallPoss)] += Time.deltaTime;
            possTimer += Time.deltaTime;
            if (possTimer >= 1f) {
                possTimer -= 1f;
                UpdatePossTime(curPossTime - 1);
                if (curPossTime <= 0) {
                    lastRealPoss = bBallPoss; bBallSafeTimer = 1f;
                    UpdatePossession(0);
                    lastTeamPoss = 0;
                    UpdatePossTime(possLength);
                }
            }
        }
        //-- cpu jump timer for P1 in 0P, as Input1P's for P2
        if (cpuP1) {
            if (p1CpuWait > 0) {
                p1CpuWait -= Time.deltaTime;
                if (p1CpuWait <= 0) {
                    if (bBallPoss == 0) {
                        p1CpuDur = Random.Range(0.7f, 0.9f);
                    } else if (bBallPoss > 2) {
                        p1CpuDur = Random.Range(0.2f, 0.5f);
                    } else if (curGameTime < 4) {
                        p1CpuDur = 0.3f;
                    } else {
                        p1CpuDur = Random.Range(0.4f, 0.8f);
                    }
                    DoubleJump(1);
                }
            } else if (p1CpuDur > 0) {
                p1CpuDur -= Time.deltaTime;
                if (p1CpuDur <= 0) {
                    if (bBallPoss == 0) {
                        p1CpuWait = Random.Range(0.4f, 0.8f);
                    } else if (bBallPoss > 2) {
                        p1CpuWait = Random.Range(0.2f, 0.6f);
                    } else if (curGameTime < 4) {
                        p1CpuWait = 0.2f;
                    } else {
                        p1CpuWait = Random.Range(0.3f, 0.8f);
                    }
                    ResetJump(1);
                }
            }
        }
    }

    /// <summary>Raises the fixed update event.</summary>
    void FixedUpdate() {
        if (!IsPlaying()) {
            return;
        }
        if (bBallSafeTimer > 0) { bBallSafeTimer -= Time.deltaTime; }
        // The dunk approach is a 1.5 s window counted down in physics steps. A call to Dunk ends
        // it early.
        if (dunkApproaching) {
            dunkApproachTimer -= Time.deltaTime;
            if (dunkApproachTimer <= 0) {
                dunkApproaching = false;
            }
        } else if (dunking) {
            // The dunker glides from dunkPos to dunkTarget while the momentum it had before the
            // dunk fades out. Both timers move at dunkSpeed, so the fade reaches 0 as the glide
            // reaches 1.
            if (dunkTimer < 1) {
                Transform dunkerParent = DunkerParent(whoIsDunking);
                dunkTimer += dunkSpeed * Time.deltaTime;
                if (dunkTimer > 1f) { dunkTimer = 1f; }
                dunkerParent.position = Vector2.Lerp(dunkPos, dunkTarget, dunkTimer);
                preDunkFadeOutTimer -= (dunkSpeed * Time.deltaTime);
                dunkerParent.position += preDunkVelocity * (preDunkFadeOutTimer * Time.deltaTime);
            } else {
                FinishDunk(whoIsDunking);
            }
        }
        // A loose ball (not the one held kinematic for the tip-off) at a goal is a basket for the
        // team attacking that goal; else the first hand within reach grabs it if it is slow enough,
        // but not the hand that has just let it go. A held ball goes to an opposing hand within
        // reach whose arm is up: a steal.
        if (bBallPoss == 0 && !bBallBeingGrabbed && !rbBBall.isKinematic) {
            if (Vector2.Distance(bBall.position, p2Goal) < 0.6f) {
                ScorePoint(1);
            } else if (Vector2.Distance(bBall.position, p1Goal) < 0.6f) {
                ScorePoint(2);
            } else if (rbBBall.velocity.sqrMagnitude < 12) {
                for (int p = 1; p <= 4; p++) {
                    if (Vector2.Distance(Hand(p).position, bBall.position) < 0.8f && (p != lastRealPoss || bBallSafeTimer <= 0)) {
                        GrabBall(p);
                        break;
                    }
                }
            }
        } else if (bBallPoss != 0 && !bBallBeingGrabbed && !dunking) {
            for (int p = 1; p <= 4; p++) {
                if (Team(p) != Team(bBallPoss) && ArmUp(p) && Vector2.Distance(Hand(p).position, bBall.position) < 0.8f) {
                    GrabBall(p);
                    break;
                }
            }
        }
        //-- online, HostControls swings P2's arms
        for (int p = 1; p <= (online ? 2 : 4); p++) {
            SwingArm(p, ArmUp(p));
        }
        // Between jumps the jump force recharges at 3400 per second. DoubleJump zeroes it, so
        // a full 1400 takes about 0.41 s to rebuild.
        for (int team = 1; team <= 2; team++) {
            if (!jumping[team] && jumpForce[team].y < maxJumpForce.y) {
                jumpForce[team].y += Time.deltaTime * 3400f;
            }
        }
    }

    /// <summary>
    /// Swings an arm: up (P2 to 180.1, P1 to 179.9) or back to rest (P2 0.1, P1 359.9), where its
    /// collider comes back. P1 arms turn the other way, so their angles are mirrored (360 - z).
    /// </summary>
    private void SwingArm(int player, bool up) {
        float side = Side(Team(player));
        float z = Arm(player).rotation.eulerAngles.z;
        if (side < 0) { z = 360f - z; }
        if (up) {
            if (z < 170f || z > 270f) {
                RbArm(player).angularVelocity = side * armRotSpeed;
                return;
            }
            rot.z = 180.1f;
        } else {
            if (z > 10f && z <= 270f) {
                RbArm(player).angularVelocity = -side * armRotSpeed;
                return;
            }
            CollArm(player).enabled = true;
            rot.z = 0.1f;
        }
        RbArm(player).angularVelocity = 0f;
        if (side < 0) { rot.z = 360f - rot.z; }
        Arm(player).rotation = Quaternion.Euler(rot);
    }
    /// <summary>
    /// Whether a player's arm is up: it jumps with its team unless its teammate holds the ball.
    /// Online, P2's arms follow HostControls' swing.
    /// </summary>
    private bool ArmUp(int player) {
        if (online && player > 2) {
            return player == 3 ? hostControls.p2PGARotating : hostControls.p2CARotating;
        }
        return jumping[Team(player)] && bBallPoss != Mate(player);
    }
    /// <summary>Whether the match is being played: started, not over, not paused, no replay open.</summary>
    private bool IsPlaying() {
        return gameOn && !paused && !replaying;
    }

    /// <summary>Starts a match; local is false for the host's online match.</summary>
    public void GotoStartGame(int playerCount, int p1Team, int p2Team, bool local, int bg) {
        this.playerCount = playerCount;
        this.p1Team = p1Team;
        this.p2Team = p2Team;
        this.bg = bg;
        online = !local;
        // The computer plays P2 through Input1P in 1P and 0P, and P1 through Controls in 0P.
        cpuP2 = local && playerCount != 2;
        cpuP1 = local && playerCount == 0;
        gm.spriteMaster.SetBG(bg);
        StopAllCoroutines();
        Time.timeScale = 1f;
        gameOn = true; paused = false; replaying = false; gameMenuInputNext = false;
        replayResumeBtn.gameObject.SetActive(false);
        HideMenus();
        menuBtn.gameObject.SetActive(true);
        HidePlayers(false);
        gm.ButtonsVisible(playerCount);
        //--
        score = new int[3]; shots = new int[3]; made = new int[3]; steals = new int[3];
        possTime = new float[3];
        UpdateScores();
        UpdateGameTime(gameLength);
        gameTimer = 0f;
        p1CpuWait = 0f; p1CpuDur = 0f;
        StartCoroutine(TipOff());
        ModeInput(true);
    }
    /// <summary>Rematch with the same settings.</summary>
    public void Rematch() {
        GotoStartGame(playerCount, p1Team, p2Team, !online, bg);
    }
    /// <summary>Quits the match to the team picker.</summary>
    public void GotoQuitToMainMenu() {
        Time.timeScale = 1f;
        StopAllCoroutines();
        gameOn = false; paused = false; replaying = false; gameMenuInputNext = false;
        replayResumeBtn.gameObject.SetActive(false);
        ModeInput(false);
        HideMenus();
        ResetCourt();
        gm.ButtonsVisible(0);
        gm.ScreenTransition("QGMenu");
    }
    /// <summary>
    /// Tip-off: players back at their spots and the ball held at the tip-off spot for a moment,
    /// then tossed up.
    /// </summary>
    private IEnumerator TipOff() {
        ResetCourt();
        if (cpuP2) { input1P.TipOff(); }
        if (cpuP1) { ResetJump(1); p1CpuWait = 5f; }
        yield return new WaitForSeconds(tipOffHold);
        // The ball is freed and given only a 50-unit upward push.
        ResetBasketball();
        rbBBall.AddForce(Vector2.up * 50f);
        if (cpuP2) { input1P.ReadyForTipOff(0); }
        if (cpuP1) { ResetJump(1); p1CpuWait = Random.Range(0.15f, 0.35f); }
    }
    /// <summary>Puts the players at their start spots and holds the ball still at the tip-off spot.</summary>
    private void ResetCourt() {
        ResetDunkParents();
        UpdatePossession(0);
        rbBBall.isKinematic = true;
        bBall.position = tipOffSpot;
        bBall.rotation = Quaternion.identity;
        rbBBall.velocity = Vector2.zero;
        rbBBall.angularVelocity = 0f;
        lastShot = 2; lastPoss = 0; lastRealPoss = 0; bBallSafeTimer = 0f;
        lastTeamPoss = 0; possTimer = 0f;
        UpdatePossTime(possLength);
        for (int p = 1; p <= 4; p++) {
            Legs(p).position = startPos[p];
            Legs(p).rotation = startRot[p];
            RbLegs(p).velocity = Vector2.zero;
            RbLegs(p).angularVelocity = 0f;
            RbLegs(p).mass = 10f;
            RbLegs(p).gravityScale = 3f;
            if (!online || p < 3) {
                rot.z = p < 3 ? 359.9f : 0.1f;
                Arm(p).rotation = Quaternion.Euler(rot);
                RbArm(p).angularVelocity = 0f;
                CollArm(p).enabled = true;
            }
        }
    }

    /// <summary>Pauses the game.</summary>
    public void PauseGame() {
        if (!gameOn || paused || replaying) {
            return;
        }
        paused = true;
        Time.timeScale = 0f;
        ModeInput(false);
        inputGameMenu.ShowMenu();
        gameMenuInputNext = true;
        //--
        gm.soundMaster.PlaySoundEffect(6);
        menuBtn.gameObject.SetActive(false);
        gm.ButtonsVisible(0);
        gm.gameMenu.transform.position = new Vector3(0f, gm.gameMenu.transform.position.y, gm.gameMenu.transform.position.z);
        gm.spriteMaster.actionText.transform.position = Vector2.zero + Vector2.up * -5f;
    }
    /// <summary>Resumes the game.</summary>
    public void ResumeGame() {
        if (!paused) {
            return;
        }
        paused = false;
        Time.timeScale = 1f;
        gameMenuInputNext = false;
        inputGameMenu.HideMenu();
        inputGameMenu.enabled = false;
        ModeInput(true);
        //--
        gm.soundMaster.PlaySoundEffect(5);
        menuBtn.gameObject.SetActive(true);
        gm.ButtonsVisible(playerCount);
        gm.gameMenu.transform.position = new Vector3(25f, gm.gameMenu.transform.position.y, gm.gameMenu.transform.position.z);
        gm.spriteMaster.actionText.transform.position = Vector2.zero + Vector2.up * 5.75f;
    }
    /// <summary>Opens the replay view; play is paused while it is open.</summary>
    public void OpenReplay() {
        replaying = true;
        replayResumeBtn.gameObject.SetActive(true);
        Time.timeScale = 0f;
        // Only the match's input script reads ReplayResumeBtn, and it is off while paused or after
        // the game.
        if (!gameOn || paused) { ModeInput(true); }
    }
    /// <summary>Closes the replay view; play goes on unless paused or over.</summary>
    public void CloseReplay() {
        replaying = false;
        replayResumeBtn.gameObject.SetActive(false);
        if (!gameOn || paused) {
            ModeInput(false);
        } else {
            Time.timeScale = 1f;
        }
    }
    /// <summary>Turns the input script of the local mode on or off, forgetting its held touches first.</summary>
    private void ModeInput(bool on) {
        if (online) {
            return;
        }
        if (playerCount == 2) {
            input2P.ResetStates();
        } else {
            input1P.ResetStates();
        }
        input1P.enabled = on && playerCount != 2;
        input2P.enabled = on && playerCount == 2;
    }
    /// <summary>Hides the pause menu and the game-over screen.</summary>
    private void HideMenus() {
        if (!online) {
            inputGameMenu.HideMenu();
            inputGameMenu.HideGameOver();
            inputGameMenu.enabled = false;
        }
        gm.gameMenu.transform.position = new Vector3(25f, gm.gameMenu.transform.position.y, gm.gameMenu.transform.position.z);
        gm.gameOver.transform.position = new Vector3(25f, gm.gameOver.transform.position.y, gm.gameOver.transform.position.z);
    }

    /// <summary>Double jump: the team's players jump, except one whose teammate holds the ball.</summary>
    public void DoubleJump(int team) {
        if (!IsPlaying()) {
            return;
        }
        if (team == 1) { p1BtnTimer = 0.5f; } else { p2BtnTimer = 0.5f; }
        // A carrier that jumps is marked to shoot when the jump is released.
        if (Team(bBallPoss) == team) {
            shooting[team] = true;
        }
        PlaySound(2);
        jumping[team] = true;
        //--
        if ((Team(lastRealPoss) == 3 - team && bBallSafeTimer > 0) || Team(bBallPoss) == 3 - team) {
            jumpForce[team] *= 1.1f;
        }
        for (int p = team * 2 - 1; p <= team * 2; p++) {
            if (bBallPoss != Mate(p)) {
                Jump(p);
            }
        }
        // Zeroing the force here makes every jump rebuild its charge. It also means the 10% boost
        // lasts for this jump only.
        jumpForce[team].y = 0;
    }
    /// <summary>Jumps one player; a carrier marked to shoot in its attacking half starts a dunk approach.</summary>
    private void Jump(int player) {
        int team = Team(player);
        Transform legs = Legs(player);
        Rigidbody2D rbLegs = RbLegs(player);
        CollArm(player).enabled = true;
        rbLegs.gravityScale = 2f;
        // jumpRot folds the body angle into a signed turn toward the ball's side. For example,
        // with the ball to the left and a rotation of 10, jumpRot is 170, pushing toward -x
        // with a torque of 255.
        if (bBall.position.x < legs.position.x) {
            if (rbLegs.rotation > 180f) {
                jumpRot = 180f - (rbLegs.rotation - 360f);
            } else {
                jumpRot = 180f - rbLegs.rotation;
            }
        } else {
            if (rbLegs.rotation > 180f) {
                jumpRot = -180 + (Mathf.Abs(rbLegs.rotation) - 360f);
            } else {
                jumpRot = -180 + Mathf.Abs(rbLegs.rotation);
            }
        }
        // The horizontal pull uses the gap to the ball clamped to 3.5 to 8. The minimum rises
        // to 5 while the other team holds the ball.
        if (Team(bBallPoss) == 3 - team) {
            distance = Mathf.Clamp(Mathf.Abs(legs.position.x - bBall.position.x), 5, 8f);
        } else {
            distance = Mathf.Clamp(Mathf.Abs(legs.position.x - bBall.position.x), 3.5f, 8f);
        }
        //--
        if (!IsGrounded(player)) {
            return;
        }
        bool carrierShooting = shooting[team] && bBallPoss == player;
        if (carrierShooting && dunking) {
            return;
        }
        if (carrierShooting && legs.position.x * Side(team) > 0.1f) {
            // A dunk approach starts only on the ground with the ball in hand and in the attacking
            // half. The body is made heavier and stopped first, so the force starts from rest.
            dunkApproaching = true; dunkApproachTimer = 1.5f;
            rbLegs.mass = 20f; rbLegs.gravityScale = 1.5f;
            rbLegs.velocity = Vector2.zero; rbLegs.angularVelocity = 0;
            // When the horizontal gap to the goal is under 0.75 (force under 1200), x is boosted
            // 1.5 times and the y factor drops to 2000.
            Vector2 goal = Goal(team);
            dunkForce.x = (goal.x - legs.position.x) * 1600f;
            if (Mathf.Abs(dunkForce.x) < 1200f) {
                dunkForce.y = (goal.y - legs.position.y) * 2000f;
                dunkForce.x *= 1.5f;
            } else {
                dunkForce.y = (goal.y - legs.position.y) * 2400f;
            }
            // The charge scale is 0.3 plus the charge ratio capped at 0.7, then held between 0.5
            // and 1.
            rbLegs.AddForce(dunkForce * Mathf.Clamp(0.3f + Mathf.Clamp(jumpForce[team].y / maxJumpForce.y, 0f, 0.7f), 0.5f, 1f));
        } else {
            // A carrier marked to shoot jumps with a sixth less charge.
            rbLegs.AddForce(jumpForce[team] / (carrierShooting ? 1.2f : 1f));
            rbLegs.AddForce(-Vector2.right * jumpRot * distance * 1.2f);
            rbLegs.AddRelativeForce(maxJumpForce * 2);
            rbLegs.AddTorque(jumpRot * 1.5f);
        }
    }
    /// <summary>Resets the jump: the team's arms retract, and its carrier marked to shoot shoots.</summary>
    public void ResetJump(int team) {
        // Landing restores the mass and gravity changed by a dunk approach and retracts both arms
        // with their colliders off.
        jumping[team] = false;
        for (int p = team * 2 - 1; p <= team * 2; p++) {
            CollArm(p).enabled = false;
            RbLegs(p).gravityScale = 3f;
            RbLegs(p).mass = 10f;
        }
        if (IsPlaying() && Team(bBallPoss) == team && shooting[team] && !dunking) {
            Shoot(bBall.position, Goal(team));
        }
    }
    /// <summary>The carrier shoots from and to the given positions, or dunks from a dunk approach.</summary>
    public void Shoot(Vector2 from, Vector2 to) {
        if (bBallPoss == 0) {
            return;
        }
        int shooter = bBallPoss, team = Team(shooter);
        float side = Side(team);
        // The horizontal gap is taken as an absolute value; the team's side gives the direction
        // at the end. The vertical part keeps its sign.
        shootingDir.x = Mathf.Abs(to.x - from.x);
        shootingDir.y = to.y - from.y;
        //-
        error.x = 1f; error.y = 1f;
        // For body tilt, a larger lean back (a positive turn for P2, negative for P1) shortens x
        // and lifts y.
        float tilt = RbLegs(shooter).rotation * side;
        if (tilt > 60) { error.x *= 0.85f; error.y *= 1.15f; }
        else if (tilt > 30) { error.x *= 0.9f; error.y *= 1.1f; }
        else if (tilt > 10) { error.x *= 0.95f; error.y *= 1.05f; }
        else if (tilt < -60) { error.x *= 1.15f; error.y *= 0.85f; }
        else if (tilt < -30) { error.x *= 1.1f; error.y *= 0.9f; }
        else if (tilt < -10) { error.x *= 1.05f; error.y *= 0.95f; }
        // For the arm angle (P1's mirrored), 80 to 120 is neutral. Above 240 or below 40 gives
        // 0.9/1.1, 40 to 80 gives 0.95/1.05, 120 to 160 gives 1.05/0.95, and 160 to 240 gives
        // 1.1/0.9.
        float armRot = side > 0 ? RbArm(shooter).rotation : 360f - RbArm(shooter).rotation;
        if (armRot > 240 || armRot < 40) { error.x *= 0.9f; error.y *= 1.1f; }
        else if (armRot < 80) { error.x *= 0.95f; error.y *= 1.05f; }
        else if (armRot < 120) { error.x *= 1f; error.y *= 1f; }
        else if (armRot < 160) { error.x *= 1.05f; error.y *= 0.95f; }
        else if (armRot <= 240) { error.x *= 1.1f; error.y *= 0.9f; }
        // From 3 units out, each extra unit of distance adds 0.08 to the x factor and takes 0.02
        // from the y factor, capped at 10 units and more.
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
        // The random spread grows with distance as ±dx/70, drawn separately for x and y.
        error.x *= Random.Range(1f - (shootingDir.x / 70f), 1f + (shootingDir.x / 70f));
        error.y *= Random.Range(1f - (shootingDir.x / 70f), 1f + (shootingDir.x / 70f));
        // Before the error factors, x is pulled a fifth of the way toward 20 and y gains 1.5 times
        // the new x; all is then scaled by 12.
        shootingDir.x += ((20f - shootingDir.x) / 5f);
        shootingDir.y += shootingDir.x * 1.5f;
        shootingDir.x *= error.x;
        shootingDir.y *= error.y;
        shootingDir *= 12f;
        shootingDir.x *= side;
        //-
        // A shot from beyond the half is worth 3. The shooter may not take the ball back at once.
        lastPoss = shooter;
        lastShot = Legs(shooter).position.x * side < 0 ? 3 : 2;
        shots[team]++;
        lastRealPoss = shooter; bBallSafeTimer = 0.5f;
        dunkPos = bBall.position;
        if (dunkApproaching && (dunkPos - DunkControl(team)).sqrMagnitude < 3f && PredictDunkTrajectory(dunkPos, DunkControl(team), RbLegs(shooter).velocity)) {
            Dunk(shooter);
        } else {
            UpdatePossession(0);
            rbBBall.AddForce(shootingDir);
            rbBBall.AddTorque(shootingDir.x);
            PlaySound(0);
        }
        // The shooter's own rim is off while the shot is loose.
        ToggleColl(team, false);
    }
    /// <summary>Determines whether the specified player is grounded.</summary>
    private bool IsGrounded(int player) {
        // This is an overlap circle of radius 0.5 at the legs' origin.
        return Physics2D.OverlapCircle(Legs(player).position, 0.5f, LayerMaskOf(player));
    }
    /// <summary>Predicts whether a dunk trajectory reaches the end position and sets the dunk target and speed.</summary>
    private bool PredictDunkTrajectory(Vector2 startPos, Vector2 endPos, Vector2 startVelocity) {
        //-
        pos2d = startPos; vel = startVelocity;
        // This looks ahead 6 steps of 0.08 s under gravity and hits within 0.6 (squared 0.36). An
        // earlier hit gives a faster dunk: step 0 gives speed 7, step 5 gives 3. The target x is
        // held between 4.3 and 4.65 on the side of the end position.
        for (int i = 0; i < 6; i++) {
            vel += Physics2D.gravity * 0.08f;
            pos2d += vel * 0.08f;
            if ((endPos - pos2d).sqrMagnitude < 0.36f) {
                dunkTarget.x = Mathf.Sign(endPos.x) * Mathf.Clamp(Mathf.Abs(pos2d.x), 4.3f, 4.65f);
                dunkSpeed = 7f - i * 0.8f;
                return true;
            }
        }
        return false;
    }
    /// <summary>Dunk.</summary>
    private void Dunk(int player) {
        // The prop is parked, the ball rides the dunker's parent, and the dunker rigidbodies copy
        // the arm, hand and legs pose. The normal body is then moved under a dunk parent that is
        // switched off, so only the dunker shows.
        dunkApproaching = false;
        dunking = true;
        dunkTimer = 0;
        bBallProp.parent = null;
        bBallProp.position = objectPool;
        bBallProp.localScale = bBallNormalScale;
        whoIsDunking = player;
        PlaySound(0);
        Transform dunkerParent = DunkerParent(player), hand = Hand(player);
        Rigidbody2D[] dunker = Dunker(player);
        // Carry-over momentum is 1.6 times the legs' velocity and fades out over the glide in
        // FixedUpdate.
        preDunkVelocity = RbLegs(player).velocity * 1.6f; preDunkFadeOutTimer = 1f;
        dunkerParent.gameObject.SetActive(true);
        dunkerParent.position = hand.position;
        dunkerParent.rotation = hand.rotation;
        // Team 2 holds the ball with a mirrored scale to match their flipped sprites.
        bBall.parent = dunkerParent; bBall.localScale = player < 3 ? bBallNormalScale : bBallInvertScale;
        dunker[0].transform.position = Arm(player).position;
        dunker[0].transform.rotation = Arm(player).rotation;
        dunker[1].transform.position = hand.position;
        dunker[1].transform.rotation = hand.rotation;
        dunker[2].transform.position = Legs(player).position;
        dunker[2].transform.rotation = Legs(player).rotation;
        dunker[0].isKinematic = true;
        dunker[2].isKinematic = true;
        Arm(player).parent = DunkParent(player).transform;
        Legs(player).parent = DunkParent(player).transform;
        DunkParent(player).SetActive(false);
    }
    /// <summary>Finishes the dunk: the ball is freed at the basket, where the basket rule scores it.</summary>
    private void FinishDunk(int player) {
        dunking = false;
        // The dunker's arm and legs go dynamic and the legs get a kick of 1000 to 2000 past the
        // basket.
        Rigidbody2D[] dunker = Dunker(player);
        dunker[0].isKinematic = false;
        dunker[2].isKinematic = false;
        dunker[2].AddForce(Vector2.right * Side(Team(player)) * Random.Range(1000f, 2000f));
        UpdatePossession(0);
        bBall.position = Goal(Team(player));
        rbBBall.velocity = Vector2.zero;
        rbBBall.AddForce(-Vector2.up * 100f);
    }
    /// <summary>Resets the dunk parents.</summary>
    private void ResetDunkParents() {
        // This undoes Dunk: the normal bodies are shown again and the dunker copies are hidden.
        dunkApproaching = false; dunking = false;
        for (int p = 1; p <= 4; p++) {
            DunkParent(p).SetActive(true);
            DunkerParent(p).gameObject.SetActive(false);
            // The parent check is made on the arm only, since arm and legs are always moved together.
            if (Arm(p).parent != Parent(p)) {
                Arm(p).parent = Parent(p);
                Legs(p).parent = Parent(p);
            }
        }
    }
    /// <summary>Game over screen: play stops, the stats are shown, kept and, online, sent.</summary>
    private void GameOverScreen() {
        gameOn = false;
        StopAllCoroutines();
        ResetDunkParents();
        float possTotal = possTime[1] + possTime[2];
        int statP1Poss = possTotal > 0 ? Mathf.RoundToInt(possTime[1] * 100f / possTotal) : 0;
        int statP2Poss = possTotal > 0 ? 100 - statP1Poss : 0;
        int statP1Accuracy = shots[1] > 0 ? made[1] * 100 / shots[1] : 0;
        int statP2Accuracy = shots[2] > 0 ? made[2] * 100 / shots[2] : 0;
        gm.spriteMaster.GameOverTextChange(score[1] > score[2] ? 1 : 2);
        gm.ButtonsVisible(0);
        HidePlayers(true);
        menuBtn.gameObject.SetActive(false);
        statP1PossText.text = string.Empty + statP1Poss + "%";
        statP2PossText.text = string.Empty + statP2Poss + "%";
        statP1ShotsText.text = string.Empty + shots[1];
        statP2ShotsText.text = string.Empty + shots[2];
        statP1AccuracyText.text = string.Empty + statP1Accuracy + "%";
        statP2AccuracyText.text = string.Empty + statP2Accuracy + "%";
        statP1StealsText.text = string.Empty + steals[1];
        statP2StealsText.text = string.Empty + steals[2];
        gm.gameOver.transform.position = new Vector3(0f, gm.gameOver.transform.position.y, gm.gameOver.transform.position.z);
        if (!online) {
            ModeInput(false);
            inputGameMenu.ShowGameOver();
            gameMenuInputNext = true;
            // stats[0] counts games. stats[1] and stats[2] keep the best P1 score and P1 steals
            // seen so far; the computer's games are not counted.
            if (playerCount > 0) {
                gm.stats[0]++;
                if (score[1] > gm.stats[1]) {
                    gm.stats[1] = score[1];
                }
                if (steals[1] > gm.stats[2]) {
                    gm.stats[2] = steals[1];
                }
                gm.spriteMaster.DetermineIfTeamsAreLocked();
                gm.SavePrefs(0);
            }
        } else {
            // gameEnded stops a later opponent departure from finalizing the rating again.
            hostControls.gameEnded = true;
            MultiplayerController.Instance.SendGameOverMessage((byte)statP1Poss, (byte)statP2Poss, (byte)shots[1], (byte)shots[2], (byte)statP1Accuracy, (byte)statP2Accuracy, (byte)steals[1], (byte)steals[2]);
            // The final rating is set only on a host (P1) win.
            if (score[1] > score[2]) {
                gm.globalMaster.SetFinalRating();
            }
        }
    }
    /// <summary>Hides the players.</summary>
    private void HidePlayers(bool hide) {
        bBall.gameObject.SetActive(!hide);
        for (int p = 1; p <= 4; p++) {
            Arm(p).gameObject.SetActive(!hide);
            Legs(p).gameObject.SetActive(!hide);
        }
    }
    //--
    /// <summary>Scores the point of the team: a loose ball reached the basket it attacks.</summary>
    private void ScorePoint(int teamScoring) {
        PlaySound(4);
        // A P1 score animates the P2 basket and a P2 score animates the P1 basket.
        if (teamScoring == 1) {
            p2NetAnimator.Play(0);
        } else {
            p1NetAnimator.Play(0);
        }
        score[teamScoring] += lastShot;
        if (Team(lastPoss) == teamScoring) {
            made[teamScoring]++;
        }
        UpdateScores();
        StartCoroutine(TipOff());
    }
    /// <summary>Updates the score texts.</summary>
    private void UpdateScores() {
        p1ScoreText.text = string.Empty + score[1];
        p2ScoreText.text = string.Empty + score[2];
    }
    /// <summary>Updates the game time.</summary>
    private void UpdateGameTime(int newGameTime) {
        //--
        curGameTime = newGameTime;
        gameTimeText.text = string.Empty + curGameTime;
    }
    /// <summary>Updates the possession time.</summary>
    private void UpdatePossTime(int newPossTime) {
        //--
        curPossTime = newPossTime;
        possTimeText.text = string.Empty + curPossTime;
    }
    /// <summary>Grabs the basketball: it glides to the hand for 0.1 s, then UpdatePossession.</summary>
    private void GrabBall(int player) {
        //--
        grabber = player;
        grabStartPos = bBall.position;
        grabTimer = 0f;
        bBallBeingGrabbed = true;
        //--
        bBallColl.enabled = false;
        rbBBall.isKinematic = true;
        rbBBall.velocity = Vector2.zero;
        rbBBall.angularVelocity = 0f;
        bBallProp.parent = bBall;
        bBallProp.localPosition = Vector2.zero;
        bBallProp.localScale = Vector3.one;
        bBallProp.localRotation = Quaternion.identity;
        PlaySound(1);
    }
    /// <summary>Updates the possession: every change of bBallPoss goes through here.</summary>
    private void UpdatePossession(int newPoss) {
        int oldTeam = Team(bBallPoss), newTeam = Team(newPoss);
        dunkApproaching = false;
        shooting[1] = false;
        shooting[2] = false;
        ToggleColl(1, true);
        ToggleColl(2, true);
        if (newPoss == 0) {
            ResetBasketball();
            return;
        }
        // Straight from one team's hand to the other's is a steal.
        if (oldTeam != 0 && oldTeam != newTeam) {
            steals[newTeam]++;
            actionDescParent.position = Hand(newPoss).position;
            actionDesc.Play(0);
        }
        if (newTeam != lastTeamPoss) {
            lastTeamPoss = newTeam;
            possTimer = 0f;
            UpdatePossTime(possLength);
        }
        // A held ball is kinematic with no collider and sits at the hand's origin, and the
        // prop rides under it.
        bBallColl.enabled = false;
        rbBBall.isKinematic = true;
        bBall.parent = Hand(newPoss);
        bBall.localScale = newTeam == 1 ? bBallNormalScale : bBallInvertScale;
        bBall.localPosition = Vector2.zero;
        bBallProp.parent = bBall;
        bBallProp.localPosition = Vector2.zero;
        bBallProp.localScale = Vector3.one;
        bBallProp.localRotation = Quaternion.identity;
        bBallPoss = newPoss;
        //-- the online P2 shoots through HostControls; the computer reacts to its team's ball
        if (online && newPoss == 3) {
            hostControls.p2PGAWillShoot = 1;
        } else if (online && newPoss == 4) {
            hostControls.p2CAWillShoot = 1;
        }
        if (cpuP2 && newTeam == 2) {
            input1P.ReceivedBall();
        }
        if (cpuP1 && newTeam == 1) {
            p1CpuWait = 0f;
            p1CpuDur = 0.1f;
        }
    }

    /// <summary>Plays the sound.</summary>
    private void PlaySound(int soundType) {
        //--
        gm.soundMaster.PlaySoundEffect(soundType);
    }
    /// <summary>Toggles the rim of the team's own basket.</summary>
    private void ToggleColl(int team, bool cTog) {
        if (team == 1) {
            p1Rim.SetActive(cTog);
        } else {
            p2Rim.SetActive(cTog);
        }
    }
    /// <summary>Resets the basketball.</summary>
    private void ResetBasketball() {
        // Freeing the ball also cancels any grab glide and parks the prop at objectPool.
        bBallPoss = 0;
        bBall.parent = gm.gameScreen.transform; bBall.localScale = bBallNormalScale;
        bBallColl.enabled = true;
        rbBBall.isKinematic = false;
        bBallProp.parent = null;
        bBallProp.position = objectPool;
        bBallProp.localScale = bBallNormalScale;
        bBallBeingGrabbed = false;
    }
    //-- per player (codes 1 P1 pg, 2 P1 c, 3 P2 pg, 4 P2 c) and per team (1, 2)
    /// <summary>Team of a player or possession code: 0 for none, 1 for 1 and 2, 2 for 3 and 4.</summary>
    private int Team(int player) {
        return (player + 1) / 2;
    }
    /// <summary>Teammate of a player code.</summary>
    private int Mate(int player) {
        return player % 2 == 1 ? player + 1 : player - 1;
    }
    /// <summary>The x direction a team attacks: P1 towards the P2 basket (-x), P2 towards p1Goal (+x).</summary>
    private float Side(int team) {
        return team == 1 ? -1f : 1f;
    }
    /// <summary>The goal a team scores in.</summary>
    private Vector2 Goal(int team) {
        return team == 1 ? p2Goal : p1Goal;
    }
    /// <summary>The dunk spot of the goal a team scores in.</summary>
    private Vector2 DunkControl(int team) {
        return team == 1 ? p2DunkControl : p1DunkControl;
    }
    /// <summary>The player's hand.</summary>
    private Transform Hand(int player) {
        return player == 1 ? p1pgHand : player == 2 ? p1cHand : player == 3 ? p2pgHand : p2cHand;
    }
    /// <summary>The player's arm.</summary>
    private Transform Arm(int player) {
        return player == 1 ? trP1pgA : player == 2 ? trP1cA : player == 3 ? trP2pgA : trP2cA;
    }
    /// <summary>The player's legs.</summary>
    private Transform Legs(int player) {
        return player == 1 ? trP1pgB : player == 2 ? trP1cB : player == 3 ? trP2pgB : trP2cB;
    }
    /// <summary>The player's arm body.</summary>
    private Rigidbody2D RbArm(int player) {
        return player == 1 ? rbP1pgA : player == 2 ? rbP1cA : player == 3 ? rbP2pgA : rbP2cA;
    }
    /// <summary>The player's legs body.</summary>
    private Rigidbody2D RbLegs(int player) {
        return player == 1 ? rbP1pgB : player == 2 ? rbP1cB : player == 3 ? rbP2pgB : rbP2cB;
    }
    /// <summary>The player's arm collider.</summary>
    private BoxCollider2D CollArm(int player) {
        return player == 1 ? collP1pgA : player == 2 ? collP1cA : player == 3 ? collP2pgA : collP2cA;
    }
    /// <summary>The player's parent.</summary>
    private Transform Parent(int player) {
        return player == 1 ? p1pgParent : player == 2 ? p1cParent : player == 3 ? p2pgParent : p2cParent;
    }
    /// <summary>The player's dunk parent, switched off while its dunker shows.</summary>
    private GameObject DunkParent(int player) {
        return player == 1 ? p1pgDunkParent : player == 2 ? p1cDunkParent : player == 3 ? p2pgDunkParent : p2cDunkParent;
    }
    /// <summary>The player's dunker parent.</summary>
    private Transform DunkerParent(int player) {
        return player == 1 ? p1pgDunkerParent : player == 2 ? p1cDunkerParent : player == 3 ? p2pgDunkerParent : p2cDunkerParent;
    }
    /// <summary>The player's dunker bodies: arm, hand, legs.</summary>
    private Rigidbody2D[] Dunker(int player) {
        return player == 1 ? p1pgDunker : player == 2 ? p1cDunker : player == 3 ? p2pgDunker : p2cDunker;
    }
    /// <summary>The player's floor mask.</summary>
    private LayerMask LayerMaskOf(int player) {
        return player == 1 ? p1pgLayerMask : player == 2 ? p1cLayerMask : player == 3 ? p2pgLayerMask : p2cLayerMask;
    }
}
