/*
 * Wraps Google Play Games sign-in, quick-match room creation and real-time messaging for a
 * one-versus-one match, and serves as the room's listener. It is a lazily created singleton that
 * activates the platform once, when the instance is built. Callers attach gmListener for sign-in
 * results, lobbyListener during matchmaking and updateListener during play. The Send methods pack
 * values into reusable byte lists that start with a message code (0 host update, 1 client update,
 * 2 host correction, 3 host team info, 4 client team info, 5 game over). OnRealTimeMessageReceived
 * decodes the same layouts by code and minimum length and passes the fields to updateListener.
 * Position traffic is sent unreliably, while team info and game over are sent reliably.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class MultiplayerController : RealTimeMultiplayerListener
{
    /// <summary>
    /// Each listener is checked for null before every callback, so an unset listener simply gets no
    /// notifications.
    /// </summary>
    public GameMasterListener gmListener = null;
    public LobbyListener lobbyListener = null;
    public UpdateListener updateListener = null;
    private uint gameVariation = 0;
    /// <summary>
    /// Min and max opponents are both 1, so a quick game always pairs exactly two players, using
    /// variant 0.
    /// </summary>
    private uint minOpponents = 1;
    private uint maxOpponents = 1;
    private byte protocolVersion = 1;
    /// <summary>
    /// Send buffers cleared and refilled on every send. hostUpdate's 29 bytes are code 1 + order 1
    /// + two ushorts 4 + ball 4 + two players of 7 + 5 game bytes. Client update and correction
    /// take 16 bytes (code, order, 14 fields), and game over takes 9.
    /// </summary>
    List<byte> hostUpdate;
    List<byte> clientUpdate;
    List<byte> hostCorrUpdate;
    List<byte> teamInfoMsg;
    List<byte> gameOverMsg;

    /// <summary>
    /// Private, so the only way to get an instance is through Instance, which makes
    /// PlayGamesPlatform.Activate run when it is first accessed.
    /// </summary>
    private MultiplayerController()
    {
        hostUpdate = new List<byte>(29);
        clientUpdate = new List<byte>(16);
        hostCorrUpdate = new List<byte>(16);
        teamInfoMsg = new List<byte>(6);
        gameOverMsg = new List<byte>(9);
        PlayGamesPlatform.Activate();
    }
    private static MultiplayerController _instance = null;
    /// <summary>
    /// Builds the single instance on first access and returns that same object every time after.
    /// </summary>
    public static MultiplayerController Instance {
        get {
            if (_instance == null) {
                _instance = new MultiplayerController();
            }
            return _instance;
        }
    }

    /// <summary>
    /// If the user is not signed in, it authenticates first and starts matchmaking only on success,
    /// reporting the result to gmListener. If already signed in, it goes straight to matchmaking
    /// and gmListener gets no callback.
    /// </summary>
    public void SignInAndStartMPGame() {
        if (!PlayGamesPlatform.Instance.localUser.authenticated) {
            PlayGamesPlatform.Instance.localUser.Authenticate((bool success) => {
                if (success) {
                    if (gmListener != null) {
                        gmListener.GPLoggedIn(true);
                    }
                    StartMatchMaking();
                } else {
                    if (gmListener != null) {
                        gmListener.GPLoggedIn(false);
                    }
                }
            });
        } else {
            StartMatchMaking();
        }
    }

    /// <summary>
    /// Passes true for the silent flag and reports the outcome to gmListener. If the user is
    /// already signed in it does nothing and sends no callback.
    /// </summary>
    public void TrySilentSignIn() {
        if (!PlayGamesPlatform.Instance.localUser.authenticated) {
            PlayGamesPlatform.Instance.Authenticate((bool success) => {
                if (success) {
                    if (gmListener != null) {
                        gmListener.GPLoggedIn(true);
                    }
                } else {
                    if (gmListener != null) {
                        gmListener.GPLoggedIn(false);
                    }
                }
            }, true);
        } else {

        }
    }

    /// <summary>
    /// Always calls Authenticate, even when already signed in, with the silent flag false.
    /// </summary>
    public void SignIn() {
        PlayGamesPlatform.Instance.Authenticate((bool success) => {
            if (success) {
                if (gmListener != null) {
                    gmListener.GPLoggedIn(true);
                }
            } else {
                if (gmListener != null) {
                    gmListener.GPLoggedIn(false);
                }
            }
        }, false);
    }

    /// <summary>
    /// Signs out and reports the user to gmListener as logged out.
    /// </summary>
    public void SignOut() {
        PlayGamesPlatform.Instance.SignOut();
        if (gmListener != null) {
            gmListener.GPLoggedIn(false);
        }
    }

    public bool IsAuthenticated() {
        return PlayGamesPlatform.Instance.localUser.authenticated;
    }

    private void StartMatchMaking() {
        // Passing this as the listener routes every room callback below to the singleton.
        PlayGamesPlatform.Instance.RealTime.CreateQuickGame(minOpponents, maxOpponents, gameVariation, this);
    }

    private void ShowMPStatus(string message) {
        Debug.Log(message);
    }

    public List<Participant> GetAllPlayers() {
        // MPGameController treats index 0 of this list as the host.
        return PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
    }

    public string GetMyParticipantId() {
        return PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId;
    }


    // RealTimeMultiplayerListener implementation

    public void OnRoomSetupProgress(float percent) {

    }

    /// <summary>
    /// On success, lobbyListener gets StartUpCommunication and is then cleared before the MPGame
    /// scene loads. Clearing it makes a later OnLeftRoom go to updateListener instead of the lobby.
    /// On failure, the lobby is told no opponent was found.
    /// </summary>
    public void OnRoomConnected(bool success) {
        if (success) {
            if (lobbyListener != null) {
                lobbyListener.StartUpCommunication(0);
                Instance.lobbyListener = null;
            }
            SceneManager.LoadScene("MPGame");
        } else {
            if (lobbyListener != null) {
                lobbyListener.OpponentNotFound();
            }
        }
    }

    public void LeaveGame() {
        PlayGamesPlatform.Instance.RealTime.LeaveRoom();
    }
    
    /// <summary>
    /// lobbyListener being set means matchmaking was still in progress, so leaving counts as a
    /// cancel. Otherwise it is reported to the in-game listener as the local player leaving.
    /// </summary>
    public void OnLeftRoom() {
        if (lobbyListener != null) {
            lobbyListener.FindingGameCanceled();
        } else if (updateListener != null) {
            updateListener.PlayerLeftGame();
        }
    }
    
    public void OnPeersConnected(string[] participantIds) {
        foreach (string member in participantIds) {
        }
    }

    /// <summary>
    /// OpponentLeftGame fires once per disconnected id; with one opponent allowed, that means once.
    /// </summary>
    public void OnPeersDisconnected(string[] participantIds) {
        foreach (string member in participantIds) {
            if (updateListener != null) {
                updateListener.OpponentLeftGame();
            }
        }
    }

    public void OnParticipantLeft(Participant participant) {
    }

    /// <summary>
    /// Dispatches on data[0]. Each code needs a minimum length, and shorter messages or unknown
    /// codes are silently dropped while extra trailing bytes are ignored. Multi-byte fields use
    /// BitConverter in the machine's byte order, matching the Send methods.
    /// </summary>
    public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data) {
        if (data == null || data.Length == 0) {
            return;
        }
        byte messageCode = data[0];

        // Code 0, host update: byte 1 is the order, bytes 2–3 and 4–5 are the ball's ushort X and
        // Y, 6–9 are ball bytes, 10–16 and 17–23 are the two P1 players' seven fields, and 24–28
        // are scores, clocks and possession.
        if (messageCode == 0 && data.Length >= 29) {
            byte messageOrder = data[1];
            ushort bBallPosX = System.BitConverter.ToUInt16(data, 2);
            ushort bBallPosY = System.BitConverter.ToUInt16(data, 4);
            byte bBallRotZ = data[6];
            byte bBallVelX = data[7];
            byte bBallVelY = data[8];
            byte bBallAng = data[9];
            byte p1pgBPosX = data[10];
            byte p1pgBPosY = data[11];
            byte p1pgBRotZ = data[12];
            byte p1pgBVelX = data[13];
            byte p1pgBVelY = data[14];
            byte p1pgBAng = data[15];
            byte p1pgARot = data[16];
            byte p1cBPosX = data[17];
            byte p1cBPosY = data[18];
            byte p1cBRotZ = data[19];
            byte p1cBVelX = data[20];
            byte p1cBVelY = data[21];
            byte p1cBAng = data[22];
            byte p1cARot = data[23];
            byte p1Score = data[24];
            byte p2Score = data[25];
            byte gameTime = data[26];
            byte possTime = data[27];
            byte ballPoss = data[28];

            if (updateListener != null) {
                updateListener.HostUpdateReceived(messageOrder, bBallPosX, bBallPosY, bBallRotZ, bBallVelX, bBallVelY, bBallAng, p1pgBPosX, p1pgBPosY, p1pgBRotZ, p1pgBVelX, p1pgBVelY, p1pgBAng, p1pgARot, p1cBPosX, p1cBPosY, p1cBRotZ, p1cBVelX, p1cBVelY, p1cBAng, p1cARot, p1Score, p2Score, gameTime, possTime, ballPoss);
            }
        } else if (messageCode == 1 && data.Length >= 16) {
            byte messageOrder = data[1];
            byte p2pgBPosX = data[2];
            byte p2pgBPosY = data[3];
            byte p2pgBRotZ = data[4];
            byte p2pgBVelX = data[5];
            byte p2pgBVelY = data[6];
            byte p2pgBAng = data[7];
            byte p2pgARot = data[8];
            byte p2cBPosX = data[9];
            byte p2cBPosY = data[10];
            byte p2cBRotZ = data[11];
            byte p2cBVelX = data[12];
            byte p2cBVelY = data[13];
            byte p2cBAng = data[14];
            byte p2cARot = data[15];
            if (updateListener != null) {
                updateListener.ClientUpdateReceived(messageOrder, p2pgBPosX, p2pgBPosY, p2pgBRotZ, p2pgBVelX, p2pgBVelY, p2pgBAng, p2pgARot, p2cBPosX, p2cBPosY, p2cBRotZ, p2cBVelX, p2cBVelY, p2cBAng, p2cARot);
            }
        } else if (messageCode == 2 && data.Length >= 16) {
            byte messageOrder = data[1];
            byte p2pgBPosX = data[2];
            byte p2pgBPosY = data[3];
            byte p2pgBRotZ = data[4];
            byte p2pgBVelX = data[5];
            byte p2pgBVelY = data[6];
            byte p2pgBAng = data[7];
            byte p2pgARot = data[8];
            byte p2cBPosX = data[9];
            byte p2cBPosY = data[10];
            byte p2cBRotZ = data[11];
            byte p2cBVelX = data[12];
            byte p2cBVelY = data[13];
            byte p2cBAng = data[14];
            byte p2cARot = data[15];

            if (updateListener != null) {
                updateListener.HostCorrectionReceived(messageOrder, p2pgBPosX, p2pgBPosY, p2pgBRotZ, p2pgBVelX, p2pgBVelY, p2pgBAng, p2pgARot, p2cBPosX, p2cBPosY, p2cBRotZ, p2cBVelX, p2cBVelY, p2cBAng, p2cARot);
            }
        } else if (messageCode == 3 && data.Length >= 7) {
            byte messageVersion = data[1];
            byte teamJersey = data[2];
            byte pgFace = data[3];
            byte cFace = data[4];
            ushort oppRating = System.BitConverter.ToUInt16(data, 5);

            if (updateListener != null) {
                updateListener.HostTeamInfoReceived(messageVersion, teamJersey, pgFace, cFace, oppRating);
            }
        } else if (messageCode == 4 && data.Length >= 7) {
            byte messageVersion = data[1];
            byte teamJersey = data[2];
            byte pgFace = data[3];
            byte cFace = data[4];
            ushort oppRating = System.BitConverter.ToUInt16(data, 5);

            if (updateListener != null) {
                updateListener.ClientTeamInfoReceived(messageVersion, teamJersey, pgFace, cFace, oppRating);
            }
        } else if (messageCode == 5 && data.Length >= 9) {
            byte statP1Poss = data[1];
            byte statP2Poss = data[2];
            byte statP1Shots = data[3];
            byte statP2Shots = data[4];
            byte statP1Accuracy = data[5];
            byte statP2Accuracy = data[6];
            byte statP1Steals = data[7];
            byte statP2Steals = data[8];

            if (updateListener != null) {
                updateListener.GameOverReceived(statP1Poss, statP2Poss, statP1Shots, statP2Shots, statP1Accuracy, statP2Accuracy, statP1Steals, statP2Steals);
            }
        }
    }

    // Multiplayer Communications

    public void SendHostUpdate(byte messageOrder, ushort bBallPosX, ushort bBallPosY, byte bBallRotZ, byte bBallVelX, byte bBallVelY, byte bBallAng, byte p1pgBPosX, byte p1pgBPosY, byte p1pgBRotZ, byte p1pgBVelX, byte p1pgBVelY, byte p1pgBAng, byte p1pgARot, byte p1cBPosX, byte p1cBPosY, byte p1cBRotZ, byte p1cBVelX, byte p1cBVelY, byte p1cBAng, byte p1cARot, byte p1Score, byte p2Score, byte gameTime, byte possTime, byte ballPoss) {
        // The order of the Adds defines the wire layout and must match the indices read in
        // OnRealTimeMessageReceived for code 0.
        hostUpdate.Clear();
        hostUpdate.Add(0);
        hostUpdate.Add(messageOrder);
        // A ushort becomes exactly 2 bytes, which is what shifts the ball bytes to start at index
        // 6.
        hostUpdate.AddRange(System.BitConverter.GetBytes(bBallPosX));
        hostUpdate.AddRange(System.BitConverter.GetBytes(bBallPosY));
        hostUpdate.Add(bBallRotZ);
        hostUpdate.Add(bBallVelX);
        hostUpdate.Add(bBallVelY);
        hostUpdate.Add(bBallAng);
        hostUpdate.Add(p1pgBPosX);
        hostUpdate.Add(p1pgBPosY);
        hostUpdate.Add(p1pgBRotZ);
        hostUpdate.Add(p1pgBVelX);
        hostUpdate.Add(p1pgBVelY);
        hostUpdate.Add(p1pgBAng);
        hostUpdate.Add(p1pgARot);
        hostUpdate.Add(p1cBPosX);
        hostUpdate.Add(p1cBPosY);
        hostUpdate.Add(p1cBRotZ);
        hostUpdate.Add(p1cBVelX);
        hostUpdate.Add(p1cBVelY);
        hostUpdate.Add(p1cBAng);
        hostUpdate.Add(p1cARot);
        hostUpdate.Add(p1Score);
        hostUpdate.Add(p2Score);
        hostUpdate.Add(gameTime);
        hostUpdate.Add(possTime);
        hostUpdate.Add(ballPoss);

        byte[] messageToSend = hostUpdate.ToArray();
        // Sent unreliably (false), so a lost update is not resent.
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(false, messageToSend);
    }

    /// <summary>
    /// Code 2: host-sent values in the P2 field layout, which the client passes to
    /// CorrectPositions.
    /// </summary>
    public void SendHostCorrection(byte messageOrder, byte p2pgBPosX, byte p2pgBPosY, byte p2pgBRotZ, byte p2pgBVelX, byte p2pgBVelY, byte p2pgBAng, byte p2pgARot, byte p2cBPosX, byte p2cBPosY, byte p2cBRotZ, byte p2cBVelX, byte p2cBVelY, byte p2cBAng, byte p2cARot) {
        hostCorrUpdate.Clear();
        hostCorrUpdate.Add(2);
        hostCorrUpdate.Add(messageOrder);
        hostCorrUpdate.Add(p2pgBPosX);
        hostCorrUpdate.Add(p2pgBPosY);
        hostCorrUpdate.Add(p2pgBRotZ);
        hostCorrUpdate.Add(p2pgBVelX);
        hostCorrUpdate.Add(p2pgBVelY);
        hostCorrUpdate.Add(p2pgBAng);
        hostCorrUpdate.Add(p2pgARot);
        hostCorrUpdate.Add(p2cBPosX);
        hostCorrUpdate.Add(p2cBPosY);
        hostCorrUpdate.Add(p2cBRotZ);
        hostCorrUpdate.Add(p2cBVelX);
        hostCorrUpdate.Add(p2cBVelY);
        hostCorrUpdate.Add(p2cBAng);
        hostCorrUpdate.Add(p2cARot);

        byte[] messageToSend = hostCorrUpdate.ToArray();
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(false, messageToSend);
    }

    /// <summary>
    /// Code 3, sent reliably. It shares teamInfoMsg with SendClientTeamInfo and is sent as soon as
    /// it is built, before the buffer is reused.
    /// </summary>
    public void SendHostTeamInfo(byte myMessageVersion, byte teamJersey, byte pgFace, byte cFace, ushort oppRating) {
        teamInfoMsg.Clear();
        teamInfoMsg.Add(3);
        teamInfoMsg.Add(myMessageVersion);
        teamInfoMsg.Add(teamJersey);
        teamInfoMsg.Add(pgFace);
        teamInfoMsg.Add(cFace);
        teamInfoMsg.AddRange(System.BitConverter.GetBytes(oppRating));

        byte[] messageToSend = teamInfoMsg.ToArray();
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, messageToSend);
    }

    /// <summary>
    /// Code 5, sent reliably so the final stats arrive.
    /// </summary>
    public void SendGameOverMessage(byte statP1Poss, byte statP2Poss, byte statP1Shots, byte statP2Shots, byte statP1Accuracy, byte statP2Accuracy, byte statP1Steals, byte statP2Steals) {
        gameOverMsg.Clear();
        gameOverMsg.Add(5);
        gameOverMsg.Add(statP1Poss);
        gameOverMsg.Add(statP2Poss);
        gameOverMsg.Add(statP1Shots);
        gameOverMsg.Add(statP2Shots);
        gameOverMsg.Add(statP1Accuracy);
        gameOverMsg.Add(statP2Accuracy);
        gameOverMsg.Add(statP1Steals);
        gameOverMsg.Add(statP2Steals);
        byte[] messageToSend = gameOverMsg.ToArray();
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, messageToSend);
    }

    /// <summary>
    /// Code 1, sent unreliably like the host update.
    /// </summary>
    public void SendClientUpdate(byte messageOrder, byte p2pgBPosX, byte p2pgBPosY, byte p2pgBRotZ, byte p2pgBVelX, byte p2pgBVelY, byte p2pgBAng, byte p2pgARot, byte p2cBPosX, byte p2cBPosY, byte p2cBRotZ, byte p2cBVelX, byte p2cBVelY, byte p2cBAng, byte p2cARot) {
        clientUpdate.Clear();
        clientUpdate.Add(1);
        clientUpdate.Add(messageOrder);
        clientUpdate.Add(p2pgBPosX);
        clientUpdate.Add(p2pgBPosY);
        clientUpdate.Add(p2pgBRotZ);
        clientUpdate.Add(p2pgBVelX);
        clientUpdate.Add(p2pgBVelY);
        clientUpdate.Add(p2pgBAng);
        clientUpdate.Add(p2pgARot);
        clientUpdate.Add(p2cBPosX);
        clientUpdate.Add(p2cBPosY);
        clientUpdate.Add(p2cBRotZ);
        clientUpdate.Add(p2cBVelX);
        clientUpdate.Add(p2cBVelY);
        clientUpdate.Add(p2cBAng);
        clientUpdate.Add(p2cARot);

        byte[] messageToSend = clientUpdate.ToArray();
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(false, messageToSend);
    }

    /// <summary>
    /// Code 4: the same layout as SendHostTeamInfo but with the client's code, so the receiver
    /// routes it to ClientTeamInfoReceived.
    /// </summary>
    public void SendClientTeamInfo(byte myMessageVersion, byte teamJersey, byte pgFace, byte cFace, ushort oppRating) {
        teamInfoMsg.Clear();
        teamInfoMsg.Add(4);
        teamInfoMsg.Add(myMessageVersion);
        teamInfoMsg.Add(teamJersey);
        teamInfoMsg.Add(pgFace);
        teamInfoMsg.Add(cFace);
        teamInfoMsg.AddRange(System.BitConverter.GetBytes(oppRating));

        byte[] messageToSend = teamInfoMsg.ToArray();
        PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, messageToSend);
    }
}
