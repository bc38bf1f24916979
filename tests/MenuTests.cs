/*
 * Drives the menus through command strings passed to Do, such as tap, key, hold, release, move and
 * wait, and checks the result through Active, Sprite, Text and Obj, and through the output lines
 * gathered in lines. Most classes open their screen with a short key sequence before their
 * asserts: Space twice for the team picker, Space and C for customisation, and Space and the
 * online menu button for online play. MenuRuleTests skips the screens and calls the stats, prefs
 * and rating code on gm directly. Restart and a new Session check what is kept across a fresh
 * start.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleScreenTests : GameTest {
    [Fact]
    public void FirstTapOnNothingShowsTheMainMenu() {
        // The title starts on the tap prompt, and the first tap swaps it for the main menu, so
        // most later tests begin with "tap TapToContinue".
        Assert.True(Active("TapToContinue"));
        Assert.False(Active("IntroMainMenu"));
        Do("tap TapToContinue");
        Assert.False(Active("TapToContinue"));
        Assert.True(Active("IntroMainMenu"));
    }

    [Fact]
    public void SoundToggleSilencesEffectsUntilTurnedOnAgain() {
        Do("tap TapToContinue", "tap TempSoundBtn");
        // Clearing the log after muting means the check sees only what the Facebook tap logs while
        // sound is off.
        lines.Clear();
        Do("tap Facebook");
        Assert.DoesNotContain(lines, l => l.StartsWith("sound"));
        Do("tap TempSoundBtn", "tap Facebook");
        // With sound back on, the same tap logs its effect as "sound sound[5]".
        Assert.Contains("sound sound[5]", lines);
    }

    [Fact]
    public void MusicVolumeIsKeptAcrossScreensAndSceneLoads() {
        // Music is switched off on the title menu, then the team picker is opened with Space and
        // left by its back button, so the volume has to survive a screen change.
        Do("tap TapToContinue", "tap TempMusicBtn", "key Space", "wait 0.2", "tap QGBackBtn");
        Assert.Equal(0f, gm.camMusic.volume);
        SceneManager.LoadScene("Main");
        session.Wait(0.1f);
        // After the "Main" scene is reloaded and 0.1 s of frames run, the volume is still 0, and
        // the next toggle brings it back to 0.7.
        Assert.Equal(0f, gm.camMusic.volume);
        Do("tap TapToContinue", "tap TempMusicBtn");
        Assert.Equal(0.7f, gm.camMusic.volume);
    }

    [Fact]
    public void QuitAsksFirst() {
        Do("tap TapToContinue", "tap QuitBtn");
        // Quitting needs a confirmation: DontQuit returns to the main menu and leaves Engine.quit
        // false, and only YesQuit sets it.
        Assert.True(Active("ReallyQuit"));
        Do("tap DontQuit");
        Assert.True(Active("IntroMainMenu"));
        Assert.False(Engine.quit);
        Do("tap QuitBtn", "tap YesQuit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void SocialButtonsOpenTheirPages() {
        Do("tap TapToContinue", "tap Facebook", "tap Twitter");
        // Each button logs the page it opens, and only the prefix of that line is compared.
        Assert.Contains(lines, l => l.StartsWith("page opened: http://facebook.com/"));
        Assert.Contains(lines, l => l.StartsWith("page opened: http://twitter.com/"));
    }

    [Fact]
    public void PlayGamesButtonSignsInAndOutAndAchievementsNeedIt() {
        // While signed out, the achievements button only signs in and shows nothing, so a second
        // tap is needed. The Google Play button then signs out, and its sprite goes from index 10
        // while signed in to 11 while signed out.
        Do("tap TapToContinue", "tap AchievementsBtn");
        Assert.True(gm.gpLoggedIn);
        Assert.DoesNotContain("achievements shown", lines);
        Assert.Equal("buttonSprites[10]", Sprite("GooglePlayBtn"));
        Do("tap AchievementsBtn");
        Assert.Contains("achievements shown", lines);
        Do("tap GooglePlayBtn");
        Assert.False(gm.gpLoggedIn);
        Assert.Equal("buttonSprites[11]", Sprite("GooglePlayBtn"));
    }

    [Fact]
    public void StartSignsInSilentlyWhenSignedInBefore() {
        // Signing in once, then signing out at the platform only and starting a new session, shows
        // the game signing in again by itself at start and loading a rating of 1000.
        MultiplayerController.Instance.SignIn();
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
        session = new Session(false);
        session.Wait(0.1f);
        Assert.True(gm.gpLoggedIn);
        Assert.Equal(1000, gm.globalMaster.mpStats[0]);
    }
}

public class TeamPickerTests : GameTest {
    void Open() {
        // The 0.2 s wait runs frames so the screen change can happen before the check.
        Do("key Space", "key Space", "wait 0.2");
        Assert.True(Active("QGMenuScreen"));
    }

    [Fact]
    public void ArrowsOfBothSidesWrapAround() {
        Open();
        // Down and Up move the flag index in opposite directions over 0 to 29 and wrap. P2's five
        // Downs end on 0, and one Up from 0 gives 29. P1's twelve Ups end on 29, and one Down from
        // there gives 0.
        for (int i = 0; i < 5; i++) {
            Do("tap P2TeamDown");
        }
        Assert.Equal("flagSprites[0]", Sprite("menuFlag[1]"));
        Do("tap P2TeamUp");
        Assert.Equal("flagSprites[29]", Sprite("menuFlag[1]"));
        for (int i = 0; i < 12; i++) {
            Do("tap P1TeamUp");
        }
        Assert.Equal("flagSprites[29]", Sprite("menuFlag[0]"));
        Do("tap P1TeamDown");
        Assert.Equal("flagSprites[0]", Sprite("menuFlag[0]"));
    }

    [Fact]
    public void HoldingAnArrowRepeatsFaster() {
        Open();
        Do("hold P1TeamDown", "wait 1.2", "release P1TeamDown");
        // A steady 0.3 s repeat would reach team 15; the shrinking delay goes further.
        int team = int.Parse(Sprite("menuFlag[0]").Split('[', ']')[1]);
        Assert.InRange(team, 16, 18);
    }

    [Fact]
    public void JerseyAndPlayerCountButtons() {
        Open();
        // Each side's road jersey button sets that side's jersey: P1 ends on road sprite 1 and P2
        // on 0.
        Do("tap P1RoadJerseyBtn");
        Assert.Equal("roadSprites[1]", Sprite("road[0]"));
        Do("tap P2RoadJerseyBtn");
        Assert.Equal("roadSprites[0]", Sprite("road[1]"));
        // The PCSelected marker moves onto whichever player-count button was tapped.
        Do("tap 2P");
        Assert.Equal(Obj("2P").transform.position, Obj("PCSelected").transform.position);
        Do("tap 0P");
        Assert.Equal(Obj("0P").transform.position, Obj("PCSelected").transform.position);
    }

    [Fact]
    public void LockedTeamRefusesTheStart() {
        Open();
        // One Up from P1's start lands on a locked team. The start button shows sprite 5 instead
        // of 4, the lock shows "5", and a start tap stays on the picker and logs only "sound
        // sound[6]".
        Do("tap P1TeamUp");
        Assert.Equal("buttonSprites[5]", Sprite("StartGameBtn"));
        Assert.True(Active("P1Lock"));
        Assert.Equal("5", Text("menuLockText[0]"));
        lines.Clear();
        Do("tap StartGameBtn");
        Assert.True(Active("QGMenuScreen"));
        Assert.Equal(new[] { "sound sound[6]" }, lines);
        // Stepping back to an unlocked team gives the start button its usual sprite again.
        Do("tap P1TeamDown");
        Assert.Equal("buttonSprites[4]", Sprite("StartGameBtn"));
    }

    [Fact]
    public void LeaderboardsSignInFirst() {
        Open();
        // The first tap only signs in, and the leaderboard shows on the second.
        Do("tap LeaderboardsBtn");
        Assert.True(gm.gpLoggedIn);
        Assert.DoesNotContain(lines, l => l.StartsWith("leaderboard shown"));
        Do("tap LeaderboardsBtn");
        Assert.Contains(lines, l => l.StartsWith("leaderboard shown"));
    }

    [Fact]
    public void BackByButtonAndByEscape() {
        Open();
        Do("tap QGBackBtn");
        Assert.True(Active("IntroScreen"));
        Assert.False(Active("QGMenuScreen"));
        // Escape leaves the picker just as the back button does.
        Do("key Space", "wait 0.2", "key Escape");
        Assert.True(Active("IntroScreen"));
    }
}

public class CustomisationTests : GameTest {
    void Open() {
        Do("key Space", "key C", "wait 0.2");
        Assert.True(Active("CustMenuScreen"));
    }

    [Fact]
    public void FaceButtonsChangeUnlockedTeamsOnly() {
        Open();
        // A face is shown one above its stored value: team 11's stored default of 16 reads "17",
        // and after one tap the stored 17 reads "18".
        Assert.Equal("17", Text("custPGCurFace"));
        Do("tap CustPGBtn", "tap CustCBtn");
        Assert.Equal("18", Text("custPGCurFace"));
        Assert.Equal("11", Text("custCCurFace"));
        // On a locked team the face button leaves the face at "7". Going back down shows the
        // unsaved 18 still in place.
        Do("tap CustTeamUp");
        Assert.True(Active("CustLock"));
        Do("tap CustPGBtn");
        Assert.Equal("7", Text("custPGCurFace"));
        Do("tap CustTeamDown");
        Assert.Equal("18", Text("custPGCurFace"));
    }

    [Fact]
    public void SavedFacesSurviveARestart() {
        Open();
        // CustNo closes the save prompt and stays in the menu, while CustYesSave saves and returns
        // to the intro.
        Do("tap CustPGBtn", "tap CustSaveBtn", "tap CustNoBtn");
        Assert.True(Active("CustMenu"));
        Assert.False(Active("CustConfirmParent"));
        Do("tap CustSaveBtn", "tap CustYesSaveBtn");
        Assert.True(Active("IntroScreen"));
        Restart();
        // After the restart, team 11's saved PG face is 17, one step past its default of 16.
        Assert.Equal(17, gm.spriteMaster.teamPGHead[11]);
    }

    [Fact]
    public void BackDiscardsToWhatWasSaved() {
        Open();
        // Backing out and discarding leaves the stored face at its default of 16.
        Do("tap CustPGBtn", "tap CustBackBtn", "tap CustYesDiscardBtn");
        Assert.True(Active("IntroScreen"));
        Assert.Equal(16, gm.spriteMaster.teamPGHead[11]);
    }

    [Fact]
    public void ResetAllRestoresTheDefaultFaces() {
        Open();
        // Reset all has its own confirmation. It stays in the menu and restores the stored 16,
        // which is shown as "17".
        Do("tap CustPGBtn", "tap CustPGBtn", "tap CustResetBtn", "tap CustYesResetBtn");
        Assert.True(Active("CustMenu"));
        Assert.Equal(16, gm.spriteMaster.teamPGHead[11]);
        Assert.Equal("17", Text("custPGCurFace"));
    }
}

public class OnlineMenuTests : GameTest {
    void Open() {
        Do("key Space", "tap MPMenuBtn", "wait 0.2");
        Assert.True(Active("MPMenuScreen"));
    }

    [Fact]
    public void StartButtonSignsInFirstThenShowsTheStats() {
        Open();
        // While signed out, the stats show "-" and the start button uses sprite 12. The first
        // start tap only signs in and fills the stats: rating 1000, 0 played, and "-" for the win
        // rate while no games have been played.
        Assert.Equal("-", Text("MPRatingText"));
        Assert.Equal("buttonSprites[12]", Sprite("MPStartGameBtn"));
        Do("tap MPStartGameBtn");
        Assert.Equal("1000", Text("MPRatingText"));
        Assert.Equal("0", Text("MPPlayedText"));
        Assert.Equal("-", Text("MPWinPercentageText"));
        Assert.Equal("buttonSprites[4]", Sprite("MPStartGameBtn"));
        Assert.False(Active("MPFinding"));
    }

    [Fact]
    public void WinPercentageIsRounded() {
        Open();
        // 7 wins and 2 losses make 9 games, and 7/9 is 77.8 %, which is shown rounded as "78%".
        gm.globalMaster.mpStats = new[] { 1040, 9, 7, 2 };
        Obj("GameMaster").GetComponent<InputMPMenu>().SetMPStats();
        Assert.Equal("78%", Text("MPWinPercentageText"));
    }

    [Fact]
    public void SearchCanBeCancelled() {
        // Each online test sets its own ROOM_PORT value before opening the menu.
        System.Environment.SetEnvironmentVariable("ROOM_PORT", "47931");
        Open();
        // The first tap signs in and the second starts the search, which shows the finding panel
        // in place of the menu body.
        Do("tap MPStartGameBtn", "tap MPStartGameBtn");
        Assert.True(Active("MPFinding"));
        Assert.False(Active("MPMenuChild"));
        Do("tap MPCancelFindingBtn", "wait 0.1");
        Assert.True(Active("MPMenuChild"));
        Assert.False(Active("MPMenuMsgParent"));
    }

    [Fact]
    public void NoOpponentFoundThenOkReturns() {
        System.Environment.SetEnvironmentVariable("ROOM_PORT", "47932");
        System.Environment.SetEnvironmentVariable("ROOM_WAIT", "1");
        Open();
        Do("tap MPStartGameBtn", "tap MPStartGameBtn");
        // The loop runs up to 30 rounds of 0.1 s of frames plus 100 ms of real sleep, about 3 s,
        // and stops once the no-game panel shows.
        for (int i = 0; i < 30 && !Active("MPNoGameFound"); i++) {
            session.Wait(0.1f);
            System.Threading.Thread.Sleep(100);
        }
        // ROOM_WAIT is cleared before the asserts, so a failing assert cannot leave it set for
        // later tests. Setting an environment variable to null removes it.
        System.Environment.SetEnvironmentVariable("ROOM_WAIT", null);
        Assert.True(Active("MPNoGameFound"));
        Do("tap MPOKNoGameFoundBtn");
        Assert.True(Active("MPMenuChild"));
    }

    [Fact]
    public void LeaderboardsAndBack() {
        Open();
        // Two taps: the first signs in and the second shows the leaderboard.
        Do("tap MPLeaderboardsBtn", "tap MPLeaderboardsBtn");
        Assert.Contains(lines, l => l.StartsWith("leaderboard shown"));
        Do("tap MPBackBtn");
        Assert.True(Active("IntroScreen"));
    }
}

public class MenuRuleTests : GameTest {
    [Fact]
    public void StatsUnlockTeamsAtTheirThresholdsOnly() {
        SpriteMaster sm = gm.spriteMaster;
        // Before any stats are set, every team in the three unlock lists is locked.
        Assert.All(Scenes.winsTeams.Concat(Scenes.scoreTeams).Concat(Scenes.stealsTeams), t => Assert.True(sm.teamLocked[t]));
        // With these stats, teams 2, 26, 19 and 15 unlock while 13, 23 and 24 stay locked.
        gm.stats = new[] { 2, 13, 2 };
        sm.DetermineIfTeamsAreLocked();
        Assert.False(sm.teamLocked[2]);
        Assert.False(sm.teamLocked[26]);
        Assert.True(sm.teamLocked[13]);
        Assert.False(sm.teamLocked[19]);
        Assert.True(sm.teamLocked[23]);
        Assert.False(sm.teamLocked[15]);
        Assert.True(sm.teamLocked[24]);
    }

    [Fact]
    public void PrefsRoundTripAndLocksFollowTheStats() {
        // SavePrefs(0) is called after the stats are set, and SavePrefs(1) after the face and lock
        // edits. After the restart the stats and the face come back, but team 10, unlocked by
        // hand, is locked again while 2 stays open.
        gm.stats = new[] { 3, 12, 4 };
        gm.SavePrefs(0);
        gm.spriteMaster.teamCHead[5] = 3;
        gm.spriteMaster.teamLocked[2] = false;
        gm.spriteMaster.teamLocked[10] = false;
        gm.SavePrefs(1);
        Restart();
        Assert.Equal(new[] { 3, 12, 4 }, gm.stats);
        Assert.Equal(3, gm.spriteMaster.teamCHead[5]);
        Assert.False(gm.spriteMaster.teamLocked[2]);
        Assert.True(gm.spriteMaster.teamLocked[10]);
    }

    [Fact]
    public void OnlineRatingCountsALossAtOnceAndTurnsItIntoAWin() {
        GlobalMaster global = gm.globalMaster;
        global.LoadMPStats();
        // SetTempRating(1200) books a loss at once: 992, one game, no wins, one loss.
        // SetFinalRating turns it into a win at 1024 and moves the loss to the wins, and a second
        // call changes nothing. Losing an even match at 1000 gives 984.
        global.SetTempRating(1200);
        Assert.Equal(new[] { 992, 1, 0, 1 }, global.mpStats);
        global.SetFinalRating();
        Assert.Equal(new[] { 1024, 1, 1, 0 }, global.mpStats);
        global.SetFinalRating();
        Assert.Equal(new[] { 1024, 1, 1, 0 }, global.mpStats);
        Assert.Equal(984, GlobalMaster.NewRating(1000, 1000, 0f));
    }
}
