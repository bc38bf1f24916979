/*
 * Sets up a two-player networked match and routes incoming network messages to the host side or
 * the client side of the scene. Awake gathers the component and object references, and Unity runs
 * it before Start, which uses them. Start registers this object as MultiplayerController's update
 * listener and picks the role by comparing the first connected participant's id with the local id.
 * SetupMPGame then turns off the other role's objects and controls, draws the local team and sends
 * that team's info to the peer. Each receive callback checks isHost so that host messages reach
 * ClientControls and client messages reach HostControls, and team info must also carry a matching
 * version byte.
 */
using UnityEngine;

public class MPGameController : MonoBehaviour, UpdateListener
{
    public GlobalMaster globalMaster;
    private GameMaster gm;
    private HostControls hostControls;
    private ClientControls clientControls;
    private MultiplayerController mpController;
    /// <summary>
    /// Written into every team info message this device sends. Incoming team info is applied only
    /// when its version byte equals this value, so both peers must hold the same number; it is
    /// never changed here.
    /// </summary>
    private byte myMessageVersion = 0;

    /// <summary>
    /// Assigned in the inspector and needs at least 50 entries. Index 0 and 1 go to the P1 and P2
    /// team calls, 2–9 and 10–17 are the host's P1 and P2 sets, 18–25 and 26–33 the client's, and
    /// 34–41 and 42–49 the host's dunker sets.
    /// </summary>
    public SpriteRenderer[] teamSR;
    public bool gameStarted = false;
    /// <summary>
    /// Found by name in Awake; SetupMPGame deactivates whichever one does not match this device's
    /// role.
    /// </summary>
    private GameObject hostGame, clientGame;
    private bool isHost = false;
    private Vector2 pos;
    /// <summary>
    /// Scratch vector for moving the control buttons: read a position, edit one axis, write it
    /// back.
    /// </summary>
    private Vector3 pos3;

    void Awake() {
        globalMaster = GameObject.Find("GlobalMaster").GetComponent<GlobalMaster>();
        gm = GetComponent<GameMaster>();
        hostControls = GetComponent<HostControls>();
        clientControls = GetComponent<ClientControls>();
        hostGame = GameObject.Find("HostGame");
        clientGame = GameObject.Find("ClientGame");
    }

	// Use this for initialization
	void Start () {
        MultiplayerController.Instance.updateListener = this;
        var listOfPlayers = MultiplayerController.Instance.GetAllPlayers();
        // Throws if no participants are connected. The role depends on both peers getting the list
        // in the same order, so that exactly one of them matches index 0 and becomes host.
        if (listOfPlayers[0].ParticipantId == MultiplayerController.Instance.GetMyParticipantId()) {
            SetAsHost(true);
        } else {
            SetAsHost(false);
        }
        SetupMPGame();
	}

    void SetAsHost(bool willBeHost) {
        isHost = willBeHost;
    }

    void SetupMPGame() {
        if (isHost) {
            // The host keeps the P1 button's x and moves the P2 button to y = -50.
            pos3 = gm.controls.p2Btn.position;
            pos3.y = -50;
            gm.controls.p2Btn.position = pos3;
            clientGame.SetActive(false);
            clientControls.enabled = false;
            // On the host, gm.controls drives the game. The client branch instead disables
            // gm.controls and starts ClientControls.
            gm.controls.GotoStartGame(1, 0, 13, false, 0);
            // The host draws its own team in the P1 slots before telling the peer about it.
            HostUpdateP1TeamInfo(globalMaster.myMPTeamInfo[0], globalMaster.myMPTeamInfo[1], globalMaster.myMPTeamInfo[2]);
            // Each int is cast down, so values wrap: jersey, faces modulo 256 and mpStats[0]
            // modulo 65536.
            MultiplayerController.Instance.SendHostTeamInfo(myMessageVersion, (byte)globalMaster.myMPTeamInfo[0], (byte)globalMaster.myMPTeamInfo[1], (byte)globalMaster.myMPTeamInfo[2], (ushort)globalMaster.mpStats[0]);
        } else {
            // The client moves the P1 button to y = -50 and mirrors the P2 button across x = 0, so
            // an x of 3 becomes -3.
            pos3 = gm.controls.p1Btn.position;
            pos3.y = -50;
            gm.controls.p1Btn.position = pos3;
            pos3 = gm.controls.p2Btn.position;
            pos3.x = -pos3.x;
            gm.controls.p2Btn.position = pos3;
            hostGame.SetActive(false);
            hostControls.enabled = false;
            gm.controls.enabled = false;
            clientControls.StartGame();
            // The client's jersey is shifted by 30 (5 becomes 35). The same shifted value is drawn
            // locally in the P2 slots and sent, so the host draws it unchanged through
            // HostUpdateP2TeamInfo.
            ClientUpdateP2TeamInfo(globalMaster.myMPTeamInfo[0]+30, globalMaster.myMPTeamInfo[1], globalMaster.myMPTeamInfo[2]);
            MultiplayerController.Instance.SendClientTeamInfo(myMessageVersion, (byte)(globalMaster.myMPTeamInfo[0] + 30), (byte)globalMaster.myMPTeamInfo[1], (byte)globalMaster.myMPTeamInfo[2], (ushort)globalMaster.mpStats[0]);
        }
    }

    /// <summary>
    /// Draws the host's own team using the host's P1 sprite set and its P1 dunker set.
    /// </summary>
    void HostUpdateP1TeamInfo(int teamJersey, int pgFace, int cFace) {
        gm.spriteMaster.MultiplayerTeamUpdate(teamSR[0], teamSR[2], teamSR[3], teamSR[4], teamSR[5], teamSR[6], teamSR[7], teamSR[8], teamSR[9], teamJersey, pgFace, cFace);
        gm.spriteMaster.MultiplayerHostDunkersUpdate(teamSR[34], teamSR[35], teamSR[36], teamSR[37], teamSR[38], teamSR[39], teamSR[40], teamSR[41], teamJersey, pgFace, cFace);
    }
    
    /// <summary>
    /// Draws the client's team on the host. An oppRating of 0 leaves the stored temp rating
    /// untouched.
    /// </summary>
    void HostUpdateP2TeamInfo(int teamJersey, int pgFace, int cFace, int oppRating) {
        gm.spriteMaster.MultiplayerTeamUpdate(teamSR[1], teamSR[10], teamSR[11], teamSR[12], teamSR[13], teamSR[14], teamSR[15], teamSR[16], teamSR[17], teamJersey, pgFace, cFace);
        gm.spriteMaster.MultiplayerHostDunkersUpdate(teamSR[42], teamSR[43], teamSR[44], teamSR[45], teamSR[46], teamSR[47], teamSR[48], teamSR[49], teamJersey, pgFace, cFace);
        if (oppRating > 0) {
            globalMaster.SetTempRating(oppRating);
        }
    }

    /// <summary>
    /// Draws the host's team on the client. Unlike the host-side methods, it has no dunker update.
    /// </summary>
    void ClientUpdateP1TeamInfo(int teamJersey, int pgFace, int cFace, int oppRating) {
        gm.spriteMaster.MultiplayerTeamUpdate(teamSR[0], teamSR[18], teamSR[19], teamSR[20], teamSR[21], teamSR[22], teamSR[23], teamSR[24], teamSR[25], teamJersey, pgFace, cFace);
        if (oppRating > 0) {
            globalMaster.SetTempRating(oppRating);
        }
    }

    void ClientUpdateP2TeamInfo(int teamJersey, int pgFace, int cFace) {
        gm.spriteMaster.MultiplayerTeamUpdate(teamSR[1], teamSR[26], teamSR[27], teamSR[28], teamSR[29], teamSR[30], teamSR[31], teamSR[32], teamSR[33], teamJersey, pgFace, cFace);
    }

    /// <summary>
    /// Routes the peer-disconnect event to whichever controls match this device's role.
    /// </summary>
    public void OpponentLeftGame() {
        if (isHost) {
            hostControls.OpponentLeftGame();
        } else {
            clientControls.OpponentLeftGame();
        }
    }

    public void PlayerLeftGame() {
        if (isHost) {
            hostControls.PlayerLeftGame();
        } else {
            clientControls.PlayerLeftGame();
        }
    }

    /// <summary>
    /// Host state (ball, host players, scores, clocks). Only the client acts on it; on the host it
    /// is ignored.
    /// </summary>
    public void HostUpdateReceived(byte messageOrder, ushort bBallPosX, ushort bBallPosY, byte bBallRotZ, byte bBallVelX, byte bBallVelY, byte bBallAng, byte p1pgBPosX, byte p1pgBPosY, byte p1pgBRotZ, byte p1pgBVelX, byte p1pgBVelY, byte p1pgBAng, byte p1pgARot, byte p1cBPosX, byte p1cBPosY, byte p1cBRotZ, byte p1cBVelX, byte p1cBVelY, byte p1cBAng, byte p1cARot, byte p1Score, byte p2Score, byte gameTime, byte possTime, byte ballPoss) {
        if (!isHost) {
            clientControls.UpdatePositions(messageOrder, bBallPosX, bBallPosY, bBallRotZ, bBallVelX, bBallVelY, bBallAng, p1pgBPosX, p1pgBPosY, p1pgBRotZ, p1pgBVelX, p1pgBVelY, p1pgBAng, p1pgARot, p1cBPosX, p1cBPosY, p1cBRotZ, p1cBVelX, p1cBVelY, p1cBAng, p1cARot, p1Score, p2Score, gameTime, possTime, ballPoss);
        }
    }

    /// <summary>
    /// Host corrections carry P2 body fields and reach the client only.
    /// </summary>
    public void HostCorrectionReceived(byte messageOrder, byte p2pgBPosX, byte p2pgBPosY, byte p2pgBRotZ, byte p2pgBVelX, byte p2pgBVelY, byte p2pgBAng, byte p2pgARot, byte p2cBPosX, byte p2cBPosY, byte p2cBRotZ, byte p2cBVelX, byte p2cBVelY, byte p2cBAng, byte p2cARot) {
        if (!isHost) {
            clientControls.CorrectPositions(messageOrder, p2pgBPosX, p2pgBPosY, p2pgBRotZ, p2pgBVelX, p2pgBVelY, p2pgBAng, p2pgARot, p2cBPosX, p2cBPosY, p2cBRotZ, p2cBVelX, p2cBVelY, p2cBAng, p2cARot);
        }
    }

    /// <summary>
    /// Applied only on the client, and only when the version byte matches; otherwise the team info
    /// is dropped.
    /// </summary>
    public void HostTeamInfoReceived(byte messageVersion, byte teamJersey, byte pgFace, byte cFace, ushort oppRating) {
        if (!isHost && myMessageVersion == messageVersion) {
            ClientUpdateP1TeamInfo(teamJersey, pgFace, cFace, oppRating);
        }
    }

    public void GameOverReceived(byte statP1Poss, byte statP2Poss, byte statP1Shots, byte statP2Shots, byte statP1Accuracy, byte statP2Accuracy, byte statP1Steals, byte statP2Steals) {
        if (!isHost) {
            clientControls.GameOverScreen(statP1Poss, statP2Poss, statP1Shots, statP2Shots, statP1Accuracy, statP2Accuracy, statP1Steals, statP2Steals);
        }
    }

    /// <summary>
    /// Forwarded to ClientControls whatever the role, including on the host, where that component
    /// is disabled.
    /// </summary>
    public void DebugMessage(string msg) {
        clientControls.DebugText(msg);
    }

    /// <summary>
    /// A client's P2 positions reach the host's HostControls; the client ignores them.
    /// </summary>
    public void ClientUpdateReceived(byte messageOrder, byte p2pgBPosX, byte p2pgBPosY, byte p2pgBRotZ, byte p2pgBVelX, byte p2pgBVelY, byte p2pgBAng, byte p2pgARot, byte p2cBPosX, byte p2cBPosY, byte p2cBRotZ, byte p2cBVelX, byte p2cBVelY, byte p2cBAng, byte p2cARot) {
        if (isHost) {
            hostControls.UpdatePositions(messageOrder, p2pgBPosX, p2pgBPosY, p2pgBRotZ, p2pgBVelX, p2pgBVelY, p2pgBAng, p2pgARot, p2cBPosX, p2cBPosY, p2cBRotZ, p2cBVelX, p2cBVelY, p2cBAng, p2cARot);
        }
    }

    /// <summary>
    /// The client's team reaches the host, which draws it in the P2 slots and may take the opponent
    /// rating.
    /// </summary>
    public void ClientTeamInfoReceived(byte messageVersion, byte teamJersey, byte pgFace, byte cFace, ushort oppRating) {
        if (isHost && myMessageVersion == messageVersion) {
            HostUpdateP2TeamInfo(teamJersey, pgFace, cFace, oppRating);
        }
    }
}
