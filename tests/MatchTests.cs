using System.Linq;
using UnityEngine;
using Xunit;

public class MatchTests : GameTest {
    Controls controls => gm.controls;

    /// <summary>From the title screen to a match of that mode, through the team picker's start button.</summary>
    void StartMatch(string players) {
        Do("key Space", "key Space", "wait 0.2", "tap " + players, "tap StartGameBtn");
    }
    Vector2 Pos(string name) => Obj(name).transform.position;
    Vector2 Velocity(string name) => Get<Rigidbody2D>(name).velocity;
    float ArmTurn(string name) => Obj(name).transform.rotation.eulerAngles.z;
    /// <summary>Gives the ball to that player by putting it at the hand, where it is grabbed.</summary>
    void GiveBall(string player) {
        Vector2 hand = Pos(player + "Hand");
        Do("move Bball " + hand.x + " " + hand.y, "wait 0.2");
    }

    [Fact]
    public void StartShowsTheCourtAndTossesTheBallUp() {
        StartMatch("1P");
        Assert.True(Active("GameScreen"));
        Assert.False(Active("QGMenuScreen"));
        Assert.Equal("bgSprites[0]", Sprite("BGArena"));
        Assert.Equal(new[] { "0", "0", "60", "10" }, new[] { Text("P1ScoreText"), Text("P2ScoreText"), Text("GameTimeText"), Text("PossTimeText") });
        Assert.Equal(new Vector2(0, 5), Pos("Bball"));
        Assert.True(Get<Rigidbody2D>("Bball").isKinematic);
        Do("wait 1.1");
        Assert.False(Get<Rigidbody2D>("Bball").isKinematic);
        Assert.True(Velocity("Bball").y > 0);
        Do("wait 1");
        Assert.Equal("58", Text("GameTimeText"));
    }

    [Fact]
    public void P1ButtonJumpsBothP1PlayersBehindTheDoubleTapGuard() {
        StartMatch("2P");
        Do("wait 1.2", "hold P1Btn", "wait 0.1");
        Assert.InRange(ArmTurn("P1PGArm"), 180f, 350f);
        Assert.InRange(ArmTurn("P1CArm"), 180f, 350f);
        Assert.Equal(0.1f, ArmTurn("P2PGArm"), 2);
        Vector2 jumped = Velocity("P1PGLegs");
        Assert.True(jumped.y > 0);
        Do("release P1Btn", "tap P1Btn");
        Assert.Equal(jumped, Velocity("P1PGLegs"));
        Do("wait 0.5", "tap P1Btn");
        Assert.NotEqual(jumped, Velocity("P1PGLegs"));
    }

    [Fact]
    public void P2ButtonJumpsP2InTwoPlayerMode() {
        StartMatch("2P");
        Assert.True(Active("P2Btn"));
        Do("wait 1.2", "hold P2Btn", "wait 0.1");
        Assert.InRange(ArmTurn("P2PGArm"), 10f, 180f);
        Assert.InRange(ArmTurn("P2CArm"), 10f, 180f);
        Assert.Equal(359.9f, ArmTurn("P1PGArm"), 2);
    }

    [Fact]
    public void CarrierWhoLetsGoShootsAtTheOtherBasket() {
        StartMatch("2P");
        Do("wait 1.2");
        GiveBall("P1PG");
        Assert.Equal(1, controls.bBallPoss);
        Do("hold P1Btn", "wait 0.1", "release P1Btn");
        Assert.Equal(0, controls.bBallPoss);
        Assert.True(Velocity("Bball").x < 0 && Velocity("Bball").y > 0);
        Do("move P2CLegs 1 -3");
        GiveBall("P2C");
        Do("hold P2Btn", "wait 0.1", "release P2Btn");
        Assert.True(Velocity("Bball").x > 0 && Velocity("Bball").y > 0);
    }

    [Fact]
    public void ComputerPlaysP2InOnePlayerMode() {
        StartMatch("1P");
        Assert.False(Active("P2Btn"));
        Do("wait 3");
        Assert.NotEqual(Vector2.zero, Velocity("P2PGLegs"));
        Assert.Equal(Vector2.zero, Velocity("P1PGLegs"));
        GiveBall("P2PG");
        Assert.Equal(3, controls.bBallPoss);
        Do("wait 2.5");
        Assert.Equal(0, controls.bBallPoss);
        Assert.True(Velocity("Bball").x > 0);
    }

    [Fact]
    public void ComputerPlaysBothTeamsInZeroPlayerMode() {
        StartMatch("0P");
        Assert.False(Active("P1Btn"));
        Assert.False(Active("P2Btn"));
        Do("wait 3");
        Assert.NotEqual(Vector2.zero, Velocity("P1PGLegs"));
        Assert.NotEqual(Vector2.zero, Velocity("P2PGLegs"));
    }

    [Fact]
    public void BasketsScoreThreeFromBeyondTheHalfElseTwoAndRestartWithATipOff() {
        StartMatch("2P");
        Do("wait 1.2");
        GiveBall("P1PG");
        Do("hold P1Btn", "wait 0.1", "release P1Btn", "move Bball -4.5 3.6", "wait 0.1");
        Assert.Equal("3", Text("P1ScoreText"));
        Assert.Equal(1, Get<Animator>("P2BasketGO").timesPlayed);
        Assert.Equal(new Vector2(0, 5), Pos("Bball"));
        Assert.Equal(new Vector2(1.5f, -3), Pos("P1PGLegs"));
        Do("wait 1.2", "move P2CLegs 1 -3");
        GiveBall("P2C");
        Do("hold P2Btn", "wait 0.1", "release P2Btn", "move Bball 4.5 3.6", "wait 0.1");
        Assert.Equal("2", Text("P2ScoreText"));
        Assert.Equal(1, Get<Animator>("P1BasketGO").timesPlayed);
    }

    [Fact]
    public void DunkWhenACarrierJumpsNearTheBasket() {
        StartMatch("2P");
        Do("wait 1.2", "move P1PGLegs -3 -3");
        GiveBall("P1PG");
        Do("hold P1Btn", "wait 0.4", "move P1PGLegs -4.01 0.82", "release P1Btn", "wait 0.05");
        Assert.True(Active("P1PGDunkerParent"));
        Assert.False(Active("P1PGLegs"));
        Do("wait 0.5");
        Assert.Equal("2", Text("P1ScoreText"));
        Assert.True(Active("P1PGLegs"));
    }

    [Fact]
    public void PossessionRules() {
        StartMatch("2P");
        Do("wait 1.2");
        // A ball too fast for a hand is not grabbed.
        Get<Rigidbody2D>("Bball").velocity = new Vector2(3, 3);
        Obj("Bball").transform.position = Pos("P1PGHand");
        session.Wait(0.1f);
        Assert.Equal(0, controls.bBallPoss);
        GiveBall("P1PG");
        Assert.Equal(1, controls.bBallPoss);
        Do("wait 2");
        Assert.Equal("8", Text("PossTimeText"));
        // Out of reach, or not jumping, no steal; a jumping opponent within reach takes it.
        Do("move P2PGLegs 1.9 -3", "wait 0.2");
        Assert.Equal(1, controls.bBallPoss);
        Do("hold P2Btn", "wait 0.2");
        Assert.Equal(3, controls.bBallPoss);
        Assert.Equal("10", Text("PossTimeText"));
        Assert.Equal(1, Get<Animator>("ActionDesc").timesPlayed);
        // The possession clock running out loses the ball, here to the other team's hand beside it.
        Do("release P2Btn", "wait 9.5");
        Assert.Equal(3, controls.bBallPoss);
        Do("wait 0.6");
        Assert.Equal(1, controls.bBallPoss);
        Assert.Equal(1, Get<Animator>("ActionDesc").timesPlayed);
    }

    [Fact]
    public void PauseResumeAndReplay() {
        StartMatch("1P");
        Do("wait 1.2", "tap ResumeBtn");
        Assert.Contains("ResumeBtn is off the screen", lines);
        Do("tap MenuBtn", "wait 2");
        Assert.Equal(0f, Obj("GameMenu").transform.position.x);
        Assert.Equal("59", Text("GameTimeText"));
        Do("tap ResumeBtn", "wait 1");
        Assert.Equal(25f, Obj("GameMenu").transform.position.x);
        Assert.Equal("58", Text("GameTimeText"));
        Do("tap EveryplayBtn", "wait 2");
        Assert.True(Active("ReplayResumeBtn"));
        Assert.Equal("58", Text("GameTimeText"));
        Do("tap ReplayResumeBtn", "wait 1");
        Assert.False(Active("ReplayResumeBtn"));
        Assert.Equal("57", Text("GameTimeText"));
    }

    [Fact]
    public void QuitFromThePauseMenuGoesBackToTheTeamPicker() {
        StartMatch("1P");
        Do("wait 1.2", "key Escape", "wait 0.1", "tap QuitGameBtn", "wait 0.1");
        Assert.True(Active("QGMenuScreen"));
        Assert.False(Active("GameScreen"));
        Assert.Equal(1f, Time.timeScale);
        Do("tap P2TeamDown");
        Assert.Equal("flagSprites[26]", Sprite("menuFlag[1]"));
    }

    [Fact]
    public void GameOverShowsTheStatsKeepsThemAndUnlocksTeams() {
        StartMatch("2P");
        Do("wait 1.2");
        GiveBall("P1PG");
        Do("hold P1Btn", "wait 0.1", "release P1Btn", "move Bball -4.5 3.6", "wait 60");
        Assert.Equal(0f, Obj("GameOver").transform.position.x);
        Assert.Equal("actionTextSprites[9]", Sprite("LogoGO"));
        Assert.Equal(new[] { "100%", "0%", "1", "0", "100%", "0%", "0" },
            new[] { "P1StatPossession", "P2StatPossession", "P1StatShots", "P2StatShots", "P1StatAccuracy", "P2StatAccuracy", "P1StatSteals" }.Select(Text));
        Assert.False(Active("P1Btn"));
        Assert.Equal(new[] { 1, 3, 0 }, gm.stats);
        Assert.False(gm.spriteMaster.teamLocked[2]);
        Do("tap RematchBtnGO", "wait 0.1");
        Assert.Equal(new[] { "0", "60" }, new[] { Text("P1ScoreText"), Text("GameTimeText") });
        Assert.True(Active("P2Btn"));
        Restart();
        Assert.Equal(new[] { 1, 3, 0 }, gm.stats);
        Assert.False(gm.spriteMaster.teamLocked[2]);
    }

    [Fact]
    public void PlayersBumpingPushTheOtherBodyOnly() {
        Do("collide P1PGBody P2PGBody 2 0");
        Assert.Equal(new Vector2(20, 0), Get<Rigidbody2D>("P2PGBody").velocity);
        Do("collide P1PGBody P1PGBody 2 0");
        Assert.Equal(Vector2.zero, Get<Rigidbody2D>("P1PGBody").velocity);
    }

    [Fact]
    public void ComputerOnlyGamesUnlockNothing() {
        StartMatch("0P");
        Do("wait 62");
        Assert.Equal(0f, Obj("GameOver").transform.position.x);
        Assert.Equal(new[] { 0, 0, 0 }, gm.stats);
        Do("tap QuitGameBtnGO");
        Assert.True(Active("QGMenuScreen"));
    }
}
