// The engine's part, not the game's: the scenes "Main" and "MPGame" as the stand-in builds them. An
// object for every name the scripts look up, the scripts attached where the scenes attach them, the
// inspector values that the code indexes (blank sprites, renderers, texts and clips named after
// their field and index) and the court's few positions.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Build lays out objects by name and position under their parents, attaches the scripts and fills
/// their inspector fields. Everything in the scripts that is found by name must be created here
/// under the same name.
/// </summary>
public static class Scenes {

    /// <summary>Team locks: games played unlock seven teams, a best score five, best steals three.</summary>
    public static readonly int[] winsTeams = { 2, 26, 13, 10, 29, 12, 0 }, scoreTeams = { 19, 23, 6, 4, 14 }, stealsTeams = { 15, 24, 9 };
    /// <summary>
    /// Each count pairs by index with the team in the matching array: team 2 needs 1 game, team 29
    /// needs 8, team 0 needs 20, team 19 needs a score of 10 and team 15 needs 2 steals.
    /// FillSprites walks both arrays of a pair by the team array's length, so a pair must have the
    /// same length.
    /// </summary>
    public static readonly int[] winsNeeded = { 1, 2, 3, 5, 8, 12, 20 }, scoreNeeded = { 10, 14, 18, 22, 26 }, stealsNeeded = { 2, 4, 6 };
    /// <summary>
    /// The floor is put on this layer, and every control layer mask is 1 &lt;&lt; 8 = 256, which
    /// selects only that layer.
    /// </summary>
    const int floorLayer = 8;

    /// <summary>
    /// "Main" builds the menus and the single court. "MPGame" builds an empty MenuArt, a second
    /// court for the client and the host and client texts. Objects are created before scripts are
    /// added, and HostGame and ClientGame must exist before the GameObject.Find calls that attach
    /// HostInput and ClientInput.
    /// </summary>
    public static void Build(string scene) {
        // GlobalMaster is only created if none is found, so a later scene build keeps the existing
        // one instead of adding a second.
        if (GameObject.Find("GlobalMaster") == null) {
            Obj("GlobalMaster", null, 0, 0).AddComponent<GlobalMaster>();
        }
        GameObject cam = Obj("Main Camera", null, 0, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<AudioSource>();
        Obj("ReflectionCam", null, 0, 0).AddComponent<Camera>();
        Obj("BlackOut", null, 0, 0).AddComponent<Animator>();
        GameObject gmObject = Obj("GameMaster", null, 0, 0);
        // MenuArt parents the menu-side renderers and texts from FillSprites, and in "MPGame" also
        // the 50 teamSR renderers.
        GameObject menus = scene == "Main" ? BuildMenus() : Obj("MenuArt", null, 0, -60);
        GameObject gameScreen = Obj("GameScreen", null, 0, 0);
        // With an empty suffix, BuildCourt makes the scenery, interface and HostGame. The "_CL"
        // call adds only a second ball, prop and players under ClientGame.
        BuildCourt(gameScreen, "");
        if (scene == "MPGame") {
            BuildCourt(Obj("ClientGame", gameScreen, 0, 0), "_CL");
            Obj("HostText", gameScreen, 0, 7).AddComponent<TextMesh>();
            Obj("ClientText", gameScreen, 0, 7.5f).AddComponent<TextMesh>();
            Obj("RedOverlay", gameScreen, 7, -5);
        }

        gmObject.AddComponent<SoundMaster>();
        SpriteMaster sm = gmObject.AddComponent<SpriteMaster>();
        gmObject.AddComponent<MPFunctions>();
        if (scene == "Main") {
            gmObject.AddComponent<Intro>();
            gmObject.AddComponent<InputMainMenu>();
            gmObject.AddComponent<InputCustMenu>();
            gmObject.AddComponent<InputMPMenu>();
            gmObject.AddComponent<Input1P>();
            gmObject.AddComponent<Input2P>();
            gmObject.AddComponent<InputGameMenu>();
        }
        Controls controls = gmObject.AddComponent<Controls>();
        // All four masks, and the client's two, hold only the floor layer bit.
        controls.p1pgLayerMask = controls.p1cLayerMask = controls.p2pgLayerMask = controls.p2cLayerMask = 1 << floorLayer;
        if (scene == "MPGame") {
            gmObject.AddComponent<HostControls>();
            ClientControls client = gmObject.AddComponent<ClientControls>();
            client.p2pgLayerMask = client.p2cLayerMask = 1 << floorLayer;
            // Fifty renderers named "teamSR[0]" to "teamSR[49]", spaced one unit apart under
            // MenuArt.
            gmObject.AddComponent<MPGameController>().teamSR = Renderers("teamSR", 50, menus);
            GameObject.Find("HostGame").AddComponent<HostInput>();
            GameObject.Find("ClientGame").AddComponent<ClientInput>();
        }
        GameMaster gm = gmObject.AddComponent<GameMaster>();
        gm.reflectionCam = GameObject.Find("ReflectionCam").GetComponent<Camera>();
        gm.reflectionCamColor = new[] { new Color(0.2f, 0.2f, 0.3f), new Color(0.3f, 0.2f, 0.2f) };
        // Skills cycle through 1 to 5 by team index: team 0 gets 1, team 4 gets 5, team 5 gets 1
        // again and team 29 gets 5.
        for (int i = 0; i < 30; i++) {
            gm.teamSkill[i] = 1 + i % 5;
        }
        // This runs after both menus and court exist, because FillSprites looks up button objects
        // by name to reuse their renderers.
        FillSprites(sm, menus, gameScreen);
        SoundMaster sound = gmObject.GetComponent<SoundMaster>();
        // Seven sound clips named "sound[0]" to "sound[6]" and two songs "song[0]" and "song[1]";
        // the clips carry names only.
        sound.sound = Enumerable.Range(0, 7).Select(i => new AudioClip("sound[" + i + "]")).ToArray();
        sound.song = Enumerable.Range(0, 2).Select(i => new AudioClip("song[" + i + "]")).ToArray();
    }

    /// <summary>An object at (x, y) under its parent; a button gets a collider to be tapped.</summary>
    static GameObject Obj(string name, GameObject parent, float x, float y) {
        // The parent is set before localPosition, so x and y are relative to the parent; with no
        // parent they are world coordinates.
        GameObject o = new GameObject(name);
        if (parent != null) {
            o.transform.parent = parent.transform;
        }
        o.transform.localPosition = new Vector3(x, y, 0);
        return o;
    }

    /// <summary>
    /// The collider makes the object tappable, and its SpriteRenderer is what FillSprites reuses
    /// for the button array.
    /// </summary>
    static GameObject Btn(string name, GameObject parent, float x, float y) {
        GameObject o = Obj(name, parent, x, y);
        o.AddComponent<BoxCollider2D>();
        o.AddComponent<SpriteRenderer>();
        return o;
    }

    static TextMesh Text(string name, GameObject parent, float x, float y) => Obj(name, parent, x, y).AddComponent<TextMesh>();

    /// <summary>
    /// Each renderer gets its own object named after the field and index and placed at x = index,
    /// so "flag[1]" sits one unit right of "flag[0]".
    /// </summary>
    static SpriteRenderer[] Renderers(string field, int count, GameObject parent) =>
        Enumerable.Range(0, count).Select(i => Obj(field + "[" + i + "]", parent, i, 0).AddComponent<SpriteRenderer>()).ToArray();

    /// <summary>
    /// The sprites carry only their names, so a log shows which index a script chose.
    /// </summary>
    static Sprite[] Sprites(string field, int count) => Enumerable.Range(0, count).Select(i => new Sprite(field + "[" + i + "]")).ToArray();

    /// <summary>
    /// Builds four menu roots: intro, quick game, customise and online. Buttons are laid out in
    /// rows two units apart. Each row is centred on x = 0, so it stays inside the 12.5-unit tap
    /// limit.
    /// </summary>
    static GameObject BuildMenus() {
        GameObject intro = Obj("IntroScreen", null, 0, 0);
        Obj("TapToContinue", intro, 0, -3);
        Btn("TempSoundBtn", intro, -8, 4);
        Btn("TempMusicBtn", intro, -6, 4);
        foreach (string n in new[] { "TempSoundOn", "TempSoundOff", "TempMusicOn", "TempMusicOff" }) {
            Obj(n, intro, -8, 5);
        }
        GameObject main = Obj("IntroMainMenu", intro, 0, 0);
        string[] mainButtons = { "QuickGameBtn", "CustBtn", "MPMenuBtn", "SettingsBtn", "QuitBtn", "AchievementsBtn", "GooglePlayBtn", "Facebook", "Twitter" };
        for (int i = 0; i < mainButtons.Length; i++) {
            // Nine buttons run from x = -8 to x = 8.
            Btn(mainButtons[i], main, -8 + 2 * i, 0);
        }
        GameObject quit = Obj("ReallyQuit", intro, 0, -2);
        Btn("YesQuit", quit, -1, 0);
        Btn("DontQuit", quit, 1, 0);
        GameObject settings = Obj("SettingsMenu", intro, 0, 2);
        Btn("SettingsBackBtn", settings, -2, 0);
        Btn("SoundBtn", settings, 0, 0);
        Btn("MusicBtn", settings, 2, 0);

        GameObject qg = Obj("QGMenuScreen", null, 0, 0);
        string[] qgButtons = { "StartGameBtn", "QGBackBtn", "0P", "1P", "2P", "P1TeamUp", "P1TeamDown", "P2TeamUp", "P2TeamDown", "P1RoadJerseyBtn", "P2RoadJerseyBtn", "LeaderboardsBtn" };
        for (int i = 0; i < qgButtons.Length; i++) {
            // Twelve buttons run from x = -11 (StartGameBtn) to x = 11 (LeaderboardsBtn), the
            // widest row still inside the tap limit.
            Btn(qgButtons[i], qg, -11 + 2 * i, 0);
        }
        Obj("PCSelected", qg, -7, 1);

        GameObject cust = Obj("CustMenuScreen", null, 0, 0);
        GameObject custMenu = Obj("CustMenu", cust, 0, 0);
        string[] custButtons = { "CustSaveBtn", "CustBackBtn", "CustResetBtn", "CustPGBtn", "CustCBtn", "CustTeamUp", "CustTeamDown" };
        for (int i = 0; i < custButtons.Length; i++) {
            Btn(custButtons[i], custMenu, -6 + 2 * i, 0);
        }
        GameObject confirm = Obj("CustConfirmParent", cust, 0, -3);
        // Each yes button sits under its own dialog object, while the single no button sits under
        // the shared parent.
        Btn("CustYesSaveBtn", Obj("CustReallySave", confirm, 0, 0), -2, 0);
        Btn("CustYesResetBtn", Obj("CustResetAllTeams", confirm, 0, 0), -2, 1);
        Btn("CustYesDiscardBtn", Obj("CustDiscardChanges", confirm, 0, 0), -2, 2);
        Btn("CustNoBtn", confirm, 2, 0);

        GameObject mp = Obj("MPMenuScreen", null, 0, 0);
        GameObject mpChild = Obj("MPMenuChild", mp, 0, 0);
        string[] mpButtons = { "MPStartGameBtn", "MPBackBtn", "MPTeamUp", "MPTeamDown", "MPLeaderboardsBtn" };
        for (int i = 0; i < mpButtons.Length; i++) {
            Btn(mpButtons[i], mpChild, -4 + 2 * i, 0);
        }
        string[] mpTexts = { "MPRatingText", "MPPlayedText", "MPWonText", "MPLostText", "MPWinPercentageText" };
        for (int i = 0; i < mpTexts.Length; i++) {
            Text(mpTexts[i], mpChild, -4 + 2 * i, 2);
        }
        GameObject msg = Obj("MPMenuMsgParent", mp, 0, -3);
        Btn("MPCancelFindingBtn", Obj("MPFinding", msg, 0, 0), -2, 0);
        Btn("MPOKNoGameFoundBtn", Obj("MPNoGameFound", msg, 0, 0), 2, 0);
        // The returned MenuArt is a fresh root 60 units below the screen, outside the tap limit.
        // Menu art parented to it can be shown but not tapped.
        return Obj("MenuArt", null, 0, -60);
    }

    /// <summary>The court, players and ball; with suffix "_CL" the client's copies in "MPGame".</summary>
    static void BuildCourt(GameObject screen, string suffix) {
        // Scenery, goal and dunk points, texts and buttons are made once for the host court. Then
        // screen is switched to HostGame, so the ball and players go under it.
        if (suffix == "") {
            Obj("BGArena", screen, 0, 0).AddComponent<SpriteRenderer>();
            GameObject floor = Obj("Floor", screen, 0, -3.5f);
            floor.layer = floorLayer;
            // A 30-wide, 1-high collider at y = -3.5 on the floor layer.
            floor.AddComponent<BoxCollider2D>().size = new Vector2(30, 1);
            Obj("P1GoalControl", screen, 4.5f, 3.6f);
            Obj("P2GoalControl", screen, -4.5f, 3.6f);
            Obj("P1DunkControl", screen, 3.8f, 3f);
            Obj("P2DunkControl", screen, -3.8f, 3f);
            Obj("P1Rim", screen, 4.5f, 3.3f);
            Obj("P2Rim", screen, -4.5f, 3.3f);
            Obj("P1BasketGO", screen, 4.6f, 3.3f).AddComponent<Animator>();
            Obj("P2BasketGO", screen, -4.6f, 3.3f).AddComponent<Animator>();
            Obj("ActionDescParent", screen, 0, 0);
            Obj("ActionDesc", screen, 0, 0).AddComponent<Animator>();
            Text("P1ScoreText", screen, 3, 6);
            Text("P2ScoreText", screen, -3, 6);
            Text("GameTimeText", screen, 0, 6);
            Text("PossTimeText", screen, 0, 5.5f);
            Btn("P1Btn", screen, -7, -5);
            Btn("P2Btn", screen, 7, -5);
            Btn("MenuBtn", screen, 0, 6.8f);
            Btn("EveryplayBtn", screen, 2, 6.8f);
            Btn("ReplayResumeBtn", screen, -2, 6.8f);
            // GameMenu and GameOver sit at x = 25, beyond the tap limit, so their buttons refuse
            // taps until the menu is moved onto the screen.
            GameObject gameMenu = Obj("GameMenu", screen, 25, 0);
            Btn("ResumeBtn", gameMenu, 0, 1.5f);
            Btn("QuitGameBtn", gameMenu, 0, -0.5f);
            Btn("RematchBtn", gameMenu, 0, -2.5f);
            GameObject gameOver = Obj("GameOver", screen, 25, 0);
            Btn("RematchBtnGO", gameOver, -2, -3);
            Btn("QuitGameBtnGO", gameOver, 2, -3);
            Obj("LogoGO", gameOver, 0, 3).AddComponent<SpriteRenderer>();
            string[] stats = { "Possession", "Shots", "Accuracy", "Steals" };
            for (int i = 0; i < stats.Length; i++) {
                Text("P1Stat" + stats[i], gameOver, -2, 1.5f - i);
                Text("P2Stat" + stats[i], gameOver, 2, 1.5f - i);
            }
            screen = Obj("HostGame", screen, 0, 0);
        }
        // The ball starts at (0, 5) above centre court, with a 0.25 radius.
        GameObject ball = Obj("Bball" + suffix, screen, 0, 5);
        ball.AddComponent<CircleCollider2D>().radius = 0.25f;
        ball.AddComponent<Rigidbody2D>();
        // The prop starts 50 units below, off the screen.
        Obj("BballProp" + suffix, screen, 0, -50);
        string[] players = { "P1PG", "P1C", "P2PG", "P2C" };
        float[] startX = { 1.5f, 3.5f, -1.5f, -3.5f };
        // Player 1's pair starts at positive x and player 2's mirrors it. Each player has a main
        // rig of legs, arm and hand, plus a separate dunk rig of three bodies.
        for (int i = 0; i < 4; i++) {
            string p = players[i];
            GameObject parent = Obj(p + suffix, screen, 0, 0);
            GameObject dunkParent = Obj(p + "DunkParent" + suffix, parent, 0, 0);
            GameObject legs = Obj(p + "Legs" + suffix, dunkParent, startX[i], -3);
            // Legs sit at floor height y = -3 and have mass 10.
            legs.AddComponent<Rigidbody2D>().mass = 10;
            legs.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 1f);
            if (suffix == "") {
                // Only the host copy gets a Body with PlayerColl; the "_CL" players have none.
                GameObject body = Obj(p + "Body", legs, 0, 1);
                body.AddComponent<Rigidbody2D>();
                body.AddComponent<PlayerColl>();
            }
            // The arm joins above the legs, higher for C than PG, and offset toward the player's
            // own side. P1C's arm starts at (3.5 + 0.2095, -3 + 1.71) = (3.7095, -1.29).
            float shoulder = p.EndsWith("C") ? 1.71f : 1.58f, side = i < 2 ? 0.2095f : -0.2095f;
            GameObject arm = Obj(p + "Arm" + suffix, dunkParent, startX[i] + side, -3 + shoulder);
            arm.AddComponent<Rigidbody2D>();
            arm.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.8f);
            // The hand hangs 0.8 below the arm's origin, matching the arm collider's 0.8 height.
            Obj(p + "Hand" + suffix, arm, 0, -0.8f);
            GameObject dunker = Obj(p + "DunkerParent" + suffix, parent, 0, 0);
            foreach (string part in new[] { "ArmDunk", "HandDunk", "LegsDunk" }) {
                Obj(p + part + suffix, dunker, 0, 0).AddComponent<Rigidbody2D>();
            }
        }
    }

    /// <summary>The sprites and renderers that SpriteMaster indexes, and its unlock thresholds.</summary>
    static void FillSprites(SpriteMaster sm, GameObject art, GameObject gameScreen) {
        // Lock data covers 30 teams, indices 0 to 29. Lock arrays start as all false and zero, so
        // teams in no list stay unlocked with no threshold.
        sm.bgSprites = Sprites("bgSprites", 2);
        sm.teamPGHead = new int[30];
        sm.teamCHead = new int[30];
        sm.teamLocked = new bool[30];
        sm.lockText = new int[30];
        // No team appears in two lists, so no threshold overwrites another. For example, team 14
        // gets 26 from the score list and team 9 gets 6 from the steals list.
        for (int i = 0; i < winsTeams.Length; i++) { sm.lockText[winsTeams[i]] = winsNeeded[i]; }
        for (int i = 0; i < scoreTeams.Length; i++) { sm.lockText[scoreTeams[i]] = scoreNeeded[i]; }
        for (int i = 0; i < stealsTeams.Length; i++) { sm.lockText[stealsTeams[i]] = stealsNeeded[i]; }
        // Seven, five and three teams are locked, 15 in all.
        foreach (int t in winsTeams.Concat(scoreTeams).Concat(stealsTeams)) { sm.teamLocked[t] = true; }
        sm.p1Lock = Obj("P1Lock", art, 0, 1);
        sm.p2Lock = Obj("P2Lock", art, 0, 2);
        sm.custLock = Obj("CustLock", art, 0, 3);
        sm.mpLock = Obj("MPLock", art, 0, 4);
        sm.menuLockText = new[] { Text("menuLockText[0]", art, 1, 1), Text("menuLockText[1]", art, 1, 2) };
        sm.custLockText = Text("custLockText", art, 1, 3);
        sm.mpLockText = Text("mpLockText", art, 1, 4);
        sm.custPGCurFace = Text("custPGCurFace", art, 2, 1);
        sm.custCCurFace = Text("custCCurFace", art, 2, 2);
        sm.custPGMaxFace = Text("custPGMaxFace", art, 2, 3);
        sm.custCMaxFace = Text("custCMaxFace", art, 2, 4);
        string[] buttons = { "P1Btn", "P2Btn", "MenuBtn", "StartGameBtn", "MPStartGameBtn", "EveryplayBtn", "GooglePlayBtn" };
        // Keeps the seven-entry order and reuses each named button's renderer when present. In
        // "MPGame", StartGameBtn, MPStartGameBtn and GooglePlayBtn are not built, so "button[3]",
        // "button[4]" and "button[6]" are created under MenuArt instead.
        sm.button = buttons.Select((b, i) => Engine.FindAny(b)?.GetComponent<SpriteRenderer>() ?? Obj("button[" + i + "]", art, i, 5).AddComponent<SpriteRenderer>()).ToArray();
        sm.flag = Renderers("flag", 2, gameScreen);
        sm.fBody = Renderers("fBody", 2, gameScreen); sm.fArm = Renderers("fArm", 2, gameScreen);
        sm.fHead = Renderers("fHead", 2, gameScreen); sm.fLegs = Renderers("fLegs", 2, gameScreen);
        sm.gBody = Renderers("gBody", 2, gameScreen); sm.gArm = Renderers("gArm", 2, gameScreen);
        sm.gHead = Renderers("gHead", 2, gameScreen); sm.gLegs = Renderers("gLegs", 2, gameScreen);
        // Single-renderer fields take entry 0 of a one-element array, giving names like
        // "actionText[0]".
        sm.actionText = Renderers("actionText", 1, gameScreen)[0];
        sm.mpBody = Renderers("mpBody", 1, art)[0]; sm.mpArm = Renderers("mpArm", 1, art)[0];
        sm.mpHead = Renderers("mpHead", 1, art)[0]; sm.mpLegs = Renderers("mpLegs", 1, art)[0];
        sm.menuBody = Renderers("menuBody", 2, art); sm.menuArm = Renderers("menuArm", 2, art);
        sm.menuHead = Renderers("menuHead", 2, art); sm.menuLegs = Renderers("menuLegs", 2, art);
        sm.menuFlag = Renderers("menuFlag", 2, art);
        sm.p1Teams = Renderers("p1Teams", 5, art); sm.p2Teams = Renderers("p2Teams", 5, art);
        sm.skill = Renderers("skill", 2, art); sm.road = Renderers("road", 2, art);
        sm.menuLockReason = Renderers("menuLockReason", 2, art);
        sm.custTeams = Renderers("custTeams", 5, art); sm.mpTeams = Renderers("mpTeams", 5, art);
        sm.custLockReason = Renderers("custLockReason", 1, art)[0];
        sm.mpLockReason = Renderers("mpLockReason", 1, art)[0];
        sm.custPlayerSprites = Renderers("custPlayerSprites", 8, art);
        sm.pgDunker = Renderers("pgDunker", 8, gameScreen); sm.cDunker = Renderers("cDunker", 8, gameScreen);
        sm.introP1 = Renderers("introP1", 4, art); sm.introP2 = Renderers("introP2", 4, art);
        // These counts fix each sprite array's index range; for example, flagSprites holds indices
        // 0 to 29 only.
        sm.buttonSprites = Sprites("buttonSprites", 13);
        sm.flagSprites = Sprites("flagSprites", 30);
        sm.bodySprites = Sprites("bodySprites", 60);
        sm.armSprites = Sprites("armSprites", 4);
        sm.headSprites = Sprites("headSprites", 30);
        sm.legSprites = Sprites("legSprites", 8);
        sm.actionTextSprites = Sprites("actionTextSprites", 11);
        sm.skillSprites = Sprites("skillSprites", 5);
        sm.roadSprites = Sprites("roadSprites", 2);
        sm.lockReasonSprites = Sprites("lockReasonSprites", 30);
    }
}
