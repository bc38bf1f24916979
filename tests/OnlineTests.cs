/*
 * Tests online play in two ways. OnlineMatchTests starts a second copy of the program with dotnet,
 * sends it command lines on standard input, collects its standard output in shown, and plays a
 * short match in which this copy hosts; RunUntil runs frames here in real time so both copies
 * advance. OnlineRuleTests loads the "MPGame" scene with no room and feeds the messages recorded
 * in PlayGamesPlatform.Instance.RealTime.sent back into MultiplayerController's receiver. It
 * checks message order, dropped messages, host corrections, shooting, game over and the byte
 * encodings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class OnlineMatchTests : GameTest {
    /// <summary>
    /// Holds the other copy's output lines. They are added on the output event's thread, so every
    /// access locks the list.
    /// </summary>
    readonly List<string> shown = new List<string>();

    /// <summary>Runs this copy's frames in real time until the condition holds or the seconds pass.</summary>
    bool RunUntil(Func<bool> condition, float seconds) {
        // Each round checks the condition, sleeps 50 ms of real time and runs 0.05 s of frames, so
        // 5 seconds makes about 100 rounds. The check after the loop catches a condition met
        // during the final round.
        for (float t = 0; t < seconds; t += 0.05f) {
            if (condition()) {
                return true;
            }
            Thread.Sleep(50);
            session.Wait(0.05f);
        }
        return condition();
    }

    bool Shown(string start, string end) {
        lock (shown) {
            // Matches lines such as P1ScoreText with text "3" by their start and end only.
            return shown.Any(l => l.StartsWith(start) && l.EndsWith(end));
        }
    }

    static void Tell(Process other, params string[] commands) {
        // Commands are joined by newlines, with a trailing one so the last is a complete line, and
        // flushed so the other copy gets them at once.
        other.StandardInput.Write(string.Join("\n", commands) + "\n");
        other.StandardInput.Flush();
    }

    [Fact]
    public void TwoCopiesMeetPlayAndLeave() {
        Environment.SetEnvironmentVariable("ROOM_PORT", "47941");
        // This copy searches first, so it is the first participant and hosts.
        Do("key Space", "key M", "wait 0.2", "tap MPStartGameBtn", "tap MPStartGameBtn");
        // Runs the test assembly itself under dotnet. The path is quoted so that spaces in it keep
        // it a single argument.
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + typeof(Session).Assembly.Location + "\"") {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
        };
        // A separate prefs file keeps the two copies from sharing saved state, and it is deleted
        // in the finally block.
        info.Environment["PREFS_FILE"] = prefsFile + ".other";
        using Process other = Process.Start(info);
        // e.Data is null when the stream closes, and is stored as an empty line.
        other.OutputDataReceived += (sender, e) => { lock (shown) { shown.Add(e.Data ?? ""); } };
        other.BeginOutputReadLine();
        try {
            PlayTheMatch(other);
        } finally {
            // Cleanup runs even when an assert fails: leave the room, kill the other copy if it is
            // still running, and delete its prefs file.
            PlayGamesPlatform.Instance.RealTime.LeaveRoom();
            if (!other.HasExited) {
                other.Kill();
            }
            File.Delete(prefsFile + ".other");
        }
    }

    void PlayTheMatch(Process other) {
        Tell(other, "key Space", "key M", "wait 0.2", "tap MPStartGameBtn", "tap MPStartGameBtn");
        // Gives both copies up to 20 s to meet. This side must build the host game and show the
        // game timer, and must not have the client game.
        Assert.True(RunUntil(() => Obj("HostGame") != null && Get<TextMesh>("GameTimeText").text != "", 20));
        Assert.False(Active("ClientGame"));
        Assert.Equal(-50f, Obj("P2Btn").transform.position.y);
        // The client's team info: its jersey (offset by 30) and its rating, counted as a loss for now.
        Assert.True(RunUntil(() => Sprite("teamSR[1]") == "flagSprites[11]", 5));
        // This copy's own stats already hold a loss booked at the start of the match: 984, one
        // game, no wins, one loss, the same 984 that an even loss gives in the rating test.
        Assert.Equal(new[] { 984, 1, 0, 1 }, gm.globalMaster.mpStats);
        // The other copy reports its team flag and P1 button later, and jumps by holding P2Btn for
        // 0.3 s.
        Tell(other, "wait 0.5", "show teamSR[0]", "show P1Btn", "hold P2Btn", "wait 0.3", "release P2Btn");
        // The client's jump reaches the host's copy of its players.
        Assert.True(RunUntil(() => Get<Rigidbody2D>("P2PGLegs").velocity.y > 1f, 8));
        // The ball is tossed up after the tip-off.
        Assert.True(RunUntil(() => !Get<Rigidbody2D>("Bball").isKinematic, 3));
        Vector2 hand = Obj("P1PGHand").transform.position;
        // The ball is moved into this side's PG hand and shot with a short P1 hold, then placed at
        // (-4.5, 3.6). The score must then read 3 here, and within 5 s in the other copy's output.
        Do("move Bball " + hand.x + " " + hand.y, "wait 0.2", "hold P1Btn", "wait 0.1", "release P1Btn", "move Bball -4.5 3.6", "wait 0.1");
        Assert.Equal("3", Text("P1ScoreText"));
        Tell(other, "wait 0.5", "show P1ScoreText");
        Assert.True(RunUntil(() => Shown("P1ScoreText", "text \"3\""), 5));
        // Escape, then QuitGameBtn, makes the host leave first and return to the online menu,
        // where its rating stays 984 with one loss.
        Do("key Escape", "tap QuitGameBtn");
        Assert.True(RunUntil(() => Obj("MPMenuScreen") != null, 5));
        session.Wait(0.1f);
        Assert.True(Active("MPMenuScreen"));
        Assert.Equal("984", Text("MPRatingText"));
        Assert.Equal("1", Text("MPLostText"));

        Tell(other, "wait 1", "show MPRatingText", "show MPWonText");
        // Closing standard input ends the other copy's commands, and it must exit within 30 s. The
        // second WaitForExit, without a timeout, waits until the redirected output has been read,
        // so the checks below see every line.
        other.StandardInput.Close();
        Assert.True(other.WaitForExit(30000));
        other.WaitForExit();
        Assert.True(Shown("teamSR[0] active", "flagSprites[11]"));
        // Each side shows the other side's button at y = -50, just as the host showed P2Btn.
        Assert.True(Shown("P1Btn active at (-7.00, -50.00)", ""));
        // The host left first: the client's rating is finalised as a win.
        Assert.True(Shown("MPRatingText", "text \"1016\""));
        Assert.True(Shown("MPWonText", "text \"1\""));
    }
}

/// <summary>
/// The "MPGame" scene built and awake but not started, so that one side's messages can be handed to
/// the other side's receiver in this process.
/// </summary>
public class OnlineRuleTests : GameTest {
    MultiplayerController mp => MultiplayerController.Instance;
    /// <summary>
    /// The last message this process sent, taken from the platform's RealTime.sent list.
    /// </summary>
    byte[] LastSent => PlayGamesPlatform.Instance.RealTime.sent.Last();
    MPFunctions mpFunc => Get<MPFunctions>("GameMaster");

    public OnlineRuleTests() {
        Engine.LoadScene("MPGame");
        // With no room, the game controller is not started; it still receives what is handed over.
        Get<MPGameController>("GameMaster").enabled = false;
        mp.updateListener = Get<MPGameController>("GameMaster");
    }

    void HandOver(byte[] message) {
        // Feeds a message to the receiver as if it came from a participant named "other".
        mp.OnRealTimeMessageReceived(true, "other", message);
    }

    void SendHostUpdate(byte order, byte p1Score) {
        // Sends a host update in which only the order byte and P1's score vary and the game time
        // is 60, then hands it to this process's client side. Every host update is 29 bytes.
        mp.SendHostUpdate(order, mpFunc.PosToShort(0), mpFunc.PosToShort(5), 0, 127, 127, 127, 127, 127, 0, 127, 127, 127, 0, 127, 127, 0, 127, 127, 127, 0, p1Score, 0, 60, 10, 0);
        Assert.Equal(29, LastSent.Length);
        HandOver(LastSent);
    }

    [Fact]
    public void ClientTakesNewerHostUpdatesOnlyAndTheOrderWraps() {
        // Order bytes are compared with wrap. 230 follows 120 and is taken, while 229 is older and
        // dropped. Past 255 the count wraps, so 1 counts as newer than 230 and the late 250 as
        // older than 1.
        SendHostUpdate(120, 1);
        SendHostUpdate(230, 2);
        Assert.Equal("2", Text("P1ScoreText"));
        SendHostUpdate(229, 3);
        Assert.Equal("2", Text("P1ScoreText"));
        // The 0 after 255 was lost; a late 250 comes after the 1.
        SendHostUpdate(1, 5);
        SendHostUpdate(250, 3);
        Assert.Equal("5", Text("P1ScoreText"));
        Assert.Equal("60", Text("GameTimeText"));
    }

    [Fact]
    public void ShortOrUnknownMessagesAreDropped() {
        SendHostUpdate(10, 2);
        // A 28-byte cut of a valid update, a 29-byte message with an unknown first byte and an
        // empty message must all leave the score at 2.
        HandOver(LastSent.Take(28).ToArray());
        HandOver(new byte[] { 9, 11, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5 });
        HandOver(new byte[0]);
        Assert.Equal("2", Text("P1ScoreText"));
    }

    [Fact]
    public void HostCorrectsAClientThatDriftsTooFarElseFollowsIt() {
        HostControls host = Get<HostControls>("GameMaster");
        // The client's PG position steps away from -1.5 in byte units. At +2 the host keeps -1.5,
        // and at +8 it moves to the client's position. At +20 it keeps the +8 position and sends
        // exactly one correction, a message starting with 2.
        byte x = mpFunc.PosToByte(-1.5f), y = mpFunc.PosToByte(-3f), arm = mpFunc.RotToByte(0.1f);
        host.UpdatePositions(1, (byte)(x + 2), y, 0, 127, 127, 127, arm, mpFunc.PosToByte(-3.5f), y, 0, 127, 127, 127, arm);
        Assert.Equal(-1.5f, Obj("P2PGLegs").transform.position.x, 3);
        host.UpdatePositions(2, (byte)(x + 8), y, 0, 127, 127, 127, arm, mpFunc.PosToByte(-3.5f), y, 0, 127, 127, 127, arm);
        Assert.Equal(mpFunc.ByteToPos((byte)(x + 8)), Obj("P2PGLegs").transform.position.x, 3);
        int sent = PlayGamesPlatform.Instance.RealTime.sent.Count;
        host.UpdatePositions(3, (byte)(x + 20), y, 0, 127, 127, 127, arm, mpFunc.PosToByte(-3.5f), y, 0, 127, 127, 127, arm);
        Assert.Equal(sent + 1, PlayGamesPlatform.Instance.RealTime.sent.Count);
        Assert.Equal(2, LastSent[0]);
        Assert.Equal(mpFunc.ByteToPos((byte)(x + 8)), Obj("P2PGLegs").transform.position.x, 3);
        // The correction puts the client's own players where the host has them.
        HandOver(LastSent);
        Assert.Equal(Obj("P2PGLegs").transform.position.x, Obj("P2PGLegs_CL").transform.position.x, 1);
    }

    [Fact]
    public void ClientArmSwingDownUpDownReleasesTheHostsShot() {
        Controls controls = Get<Controls>("GameMaster");
        HostControls host = Get<HostControls>("GameMaster");
        // The game is started and runs 1.2 s, then the ball is placed, free, in P2's PG hand. This
        // gives possession 3 and marks that player to shoot.
        controls.GotoStartGame(1, 0, 13, false, 0);
        session.Wait(1.2f);
        Vector2 hand = Obj("P2PGHand").transform.position;
        Obj("Bball").transform.position = hand;
        Get<Rigidbody2D>("Bball").isKinematic = false;
        session.Wait(0.2f);
        Assert.Equal(3, controls.bBallPoss);
        Assert.Equal(1, host.p2PGAWillShoot);
        // Lost messages leave gaps in the order, which wraps past 255.
        byte order = 40;
        // The order byte goes 100, 160 and 220, then 280 wraps to 24, and each must still count as
        // newer. Arm angles 100, 50 and 120 keep possession 3; the fourth, 60, releases the ball
        // with a positive x velocity.
        foreach (float armTurn in new[] { 100f, 50f, 120f, 60f }) {
            host.UpdatePositions(order += 60, mpFunc.PosToByte(-1.5f), mpFunc.PosToByte(-3f), 0, 127, 127, 127, mpFunc.RotToByte(armTurn),
                mpFunc.PosToByte(-3.5f), mpFunc.PosToByte(-3f), 0, 127, 127, 127, mpFunc.RotToByte(0.1f));
            Assert.Equal(armTurn == 60f ? 0 : 3, controls.bBallPoss);
        }
        Assert.True(Get<Rigidbody2D>("Bball").velocity.x > 0);
    }

    [Fact]
    public void ClientShootsOnlyAfterAJumpStartedWithTheBall() {
        ClientControls client = Get<ClientControls>("GameMaster");
        Rigidbody2D ball = Get<Rigidbody2D>("Bball_CL");
        // Holding the ball when the jump starts lets ResetJump release it as a shot.
        client.UpdatePossession(3);
        client.DoubleJump();
        client.ResetJump();
        Assert.False(ball.isKinematic);
        // A later jump without the ball catches it in the air and lands holding it.
        client.DoubleJump();
        client.UpdatePossession(3);
        client.ResetJump();
        Assert.True(ball.isKinematic);
    }

    [Fact]
    public void HostSendsItsStatsAtGameOverAndKeepsItsRatingOnALoss() {
        Controls controls = Get<Controls>("GameMaster");
        MultiplayerController.Instance.SignIn();
        // After 61 s of frames the game has ended. The last message starting with 5 is the
        // game-over message, with all eight stats zero, and the host's booked loss stays at 984.
        gm.globalMaster.SetTempRating(1000);
        controls.GotoStartGame(1, 0, 13, false, 0);
        session.Wait(61f);
        Assert.True(Get<HostControls>("GameMaster").gameEnded);
        byte[] over = PlayGamesPlatform.Instance.RealTime.sent.Last(m => m[0] == 5);
        Assert.Equal(new byte[] { 5, 0, 0, 0, 0, 0, 0, 0, 0 }, over);
        Assert.Equal(new[] { 984, 1, 0, 1 }, gm.globalMaster.mpStats);
    }

    [Fact]
    public void GameOverMessageShowsTheHostsStatsOnTheClient() {
        SendHostUpdate(1, 4);
        // The update first sets P1's score to 4. The game-over message then carries eight stats,
        // shown with % for possession and accuracy; it moves GameOver to x = 0, leaves gm.stats[0]
        // at 1 and hides the client ball.
        mp.SendGameOverMessage(40, 60, 5, 7, 20, 43, 1, 2);
        HandOver(LastSent);
        Assert.Equal(0f, Obj("GameOver").transform.position.x);
        Assert.Equal(new[] { "40%", "60%", "5", "7", "20%", "43%", "1", "2" }, new[] { "P1StatPossession", "P2StatPossession",
            "P1StatShots", "P2StatShots", "P1StatAccuracy", "P2StatAccuracy", "P1StatSteals", "P2StatSteals" }.Select(Text));
        Assert.Equal(1, gm.stats[0]);
        Assert.False(Active("Bball_CL"));
    }

    [Fact]
    public void EncodingsRoundTripWithinOneStepAndTolerancesHold() {
        // Byte positions keep 3.3 to one decimal and clamp 25 to 10. Shorts keep -9.99 to three
        // decimals, velocities clamp -30 to -12, and a rotation of 270.5 comes back as 270 once
        // rounded.
        Assert.Equal(3.3f, mpFunc.ByteToPos(mpFunc.PosToByte(3.3f)), 1);
        Assert.Equal(-9.99f, mpFunc.ShortToPos(mpFunc.PosToShort(-9.99f)), 3);
        Assert.Equal(10f, mpFunc.ByteToPos(mpFunc.PosToByte(25f)), 3);
        Assert.Equal(270f, mpFunc.ByteToRot(mpFunc.RotToByte(270.5f)), 0);
        Assert.Equal(-12f, mpFunc.ByteToVel(mpFunc.VelToByte(-30f)), 3);
        // The position tolerance passes (0.4, 0.2) but not (0.5, 0), while the client-difference
        // check is wider and passes (0.6, 0.3). Angles 5 degrees apart fail, and a speed of 3
        // counts as moving while (0.04, -0.04) does not.
        Assert.True(mpFunc.ToleratePos(Vector2.zero, new Vector2(0.4f, 0.2f)));
        Assert.False(mpFunc.ToleratePos(Vector2.zero, new Vector2(0.5f, 0f)));
        Assert.True(mpFunc.TolerateClientDifference(Vector2.zero, new Vector2(0.6f, 0.3f)));
        Assert.False(mpFunc.TolerateAng(10f, 15f));
        Assert.True(mpFunc.IsMoving(new Vector2(3f, 0f)));
        Assert.False(mpFunc.IsMoving(new Vector2(0.04f, -0.04f)));
    }
}
