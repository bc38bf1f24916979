using UnityEngine;

/// <summary>
/// The hub every script reaches as gm: links to the other masters and screens, screen changes,
/// saved prefs, the jump buttons and the sign-in state. It sits on "GameMaster" in both scenes,
/// after the other scripts of that object.
/// </summary>
public class GameMaster : MonoBehaviour, GameMasterListener {

	//links
	public GlobalMaster globalMaster;
	public SoundMaster soundMaster;
	public SpriteMaster spriteMaster;
	public Controls controls;
	public InputMainMenu inputMainMenu;
	private Intro intro;
	private InputCustMenu inputCustMenu;
	private InputMPMenu inputMPMenu;

	//screens
	public GameObject settingsMenu;
	public GameObject introMainMenu;
	public GameObject gameMenu;
	public GameObject gameOver;
	public GameObject gameScreen;
	private GameObject introScreen;
	private GameObject qgMenuScreen;
	private GameObject custMenuScreen;
	private GameObject mpMenuScreen;
	private Transform p1Btn;
	private Transform p2Btn;

	public AudioSource camMusic;
	public Camera reflectionCam;
	public Color[] reflectionCamColor;

	/// <summary>Skill gauge of each team, from 1 up to the count of skill sprites.</summary>
	public int[] teamSkill = new int[30];
	/// <summary>Games played, best score and best steals, as the game-over screens keep them.</summary>
	public int[] stats = new int[3];
	public bool gpLoggedIn;

	void Awake() {
		globalMaster = GameObject.Find("GlobalMaster").GetComponent<GlobalMaster>();
		soundMaster = GetComponent<SoundMaster>();
		spriteMaster = GetComponent<SpriteMaster>();
		controls = GetComponent<Controls>();
		inputMainMenu = GetComponent<InputMainMenu>();
		intro = GetComponent<Intro>();
		inputCustMenu = GetComponent<InputCustMenu>();
		inputMPMenu = GetComponent<InputMPMenu>();
		camMusic = Camera.main.GetComponent<AudioSource>();

		// Menu objects exist in "Main" only, so these stay null in "MPGame".
		settingsMenu = GameObject.Find("SettingsMenu");
		introMainMenu = GameObject.Find("IntroMainMenu");
		gameMenu = GameObject.Find("GameMenu");
		gameOver = GameObject.Find("GameOver");
		gameScreen = GameObject.Find("GameScreen");
		introScreen = GameObject.Find("IntroScreen");
		qgMenuScreen = GameObject.Find("QGMenuScreen");
		custMenuScreen = GameObject.Find("CustMenuScreen");
		mpMenuScreen = GameObject.Find("MPMenuScreen");
		p1Btn = GameObject.Find("P1Btn").transform;
		p2Btn = GameObject.Find("P2Btn").transform;
	}

	/// <summary>
	/// Runs after the Start of the other scripts on this object, so every menu has set itself up
	/// before the first screen is chosen.
	/// </summary>
	void Start() {
		LoadPrefs(0);
		camMusic.volume = globalMaster.musicVolume;
		MultiplayerController.Instance.gmListener = this;
		MultiplayerController.Instance.TrySilentSignIn();
		if (intro == null) {
			soundMaster.ChangeMusic(1); //the online match scene has no menus
			return;
		}
		LoadPrefs(1);
		spriteMaster.RandomIntro();
		if (globalMaster.comingFromMP) {
			globalMaster.comingFromMP = false;
			ScreenTransition("MPMenu");
		} else {
			ScreenTransition("Intro");
		}
	}

	/// <summary>
	/// Shows one screen ("Intro", "QGMenu", "CustMenu", "MPMenu" or "QG", the match) and enables
	/// only its input script; the match's input is left to Controls.
	/// </summary>
	public void ScreenTransition(string screen) {
		spriteMaster.blackOut.Play(0);
		introScreen.SetActive(screen == "Intro");
		qgMenuScreen.SetActive(screen == "QGMenu");
		custMenuScreen.SetActive(screen == "CustMenu");
		mpMenuScreen.SetActive(screen == "MPMenu");
		gameScreen.SetActive(screen == "QG");
		intro.enabled = screen == "Intro";
		inputMainMenu.enabled = screen == "QGMenu";
		inputCustMenu.enabled = screen == "CustMenu";
		inputMPMenu.enabled = screen == "MPMenu";

		if (screen == "QGMenu") {
			spriteMaster.SetMenuTeamSprites(-1, 0, inputMainMenu.p1RoadJersey);
			spriteMaster.SetMenuTeamSprites(-1, 1, inputMainMenu.p2RoadJersey);
		} else if (screen == "CustMenu") {
			spriteMaster.SetCustTeamSprites(-1);
		} else if (screen == "MPMenu") {
			spriteMaster.SetMPTeamSprites(-1);
			inputMPMenu.SetMPStats();
		}
		if (screen != "QG") {
			ButtonsVisible(0);
			soundMaster.ChangeMusic(0);
		}
	}

	/// <summary>Shows the jump buttons of that many local players: 0 none, 1 P1Btn, 2 both.</summary>
	public void ButtonsVisible(int players) {
		p1Btn.gameObject.SetActive(players >= 1);
		p2Btn.gameObject.SetActive(players >= 2);
	}

	/// <summary>0: the stats. 1: the custom players' faces and the team locks.</summary>
	public void SavePrefs(int prefs) {
		if (prefs == 0) {
			for (int i = 0; i < stats.Length; i++) {
				PlayerPrefs.SetInt("Stat" + i, stats[i]);
			}
		} else {
			for (int i = 0; i < 30; i++) {
				PlayerPrefs.SetInt("PGHead" + i, spriteMaster.teamPGHead[i]);
				PlayerPrefs.SetInt("CHead" + i, spriteMaster.teamCHead[i]);
				PlayerPrefs.SetInt("TeamLocked" + i, spriteMaster.teamLocked[i] ? 1 : 0);
			}
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Loads what SavePrefs keeps; with no faces saved, those of ResetCustPlayers. The locks of the
	/// teams that stats unlock are then decided by the stats alone.
	/// </summary>
	public void LoadPrefs(int prefs) {
		if (prefs == 0) {
			for (int i = 0; i < stats.Length; i++) {
				stats[i] = PlayerPrefs.GetInt("Stat" + i, 0);
			}
			return;
		}
		spriteMaster.ResetCustPlayers();
		for (int i = 0; i < 30; i++) {
			spriteMaster.teamPGHead[i] = PlayerPrefs.GetInt("PGHead" + i, spriteMaster.teamPGHead[i]);
			spriteMaster.teamCHead[i] = PlayerPrefs.GetInt("CHead" + i, spriteMaster.teamCHead[i]);
			spriteMaster.teamLocked[i] = PlayerPrefs.GetInt("TeamLocked" + i, spriteMaster.teamLocked[i] ? 1 : 0) == 1;
		}
		spriteMaster.DetermineIfTeamsAreLocked();
	}

	/// <summary>A sign-in attempt ended: the sign-in button and the online stats follow it.</summary>
	public void GPLoggedIn(bool loggedIn) {
		gpLoggedIn = loggedIn;
		if (loggedIn) {
			globalMaster.LoadMPStats();
		} else {
			globalMaster.ClearMPStats();
		}
		if (intro != null) {
			intro.SetIntroGPLogin(loggedIn);
			inputMPMenu.SetMPStats();
		}
	}
}
