/*
 * Drives the quick-game setup screen from touches: each frame it ray-casts every touch against
 * button transforms found once in Awake, then changes team, jersey, player count or screen through
 * the GameMaster on the same object. Team pickers step through indices 0 to 29 with wrap-around. A
 * held arrow repeats at a rate that speeds up, tracked per arrow by finger ID, timer and target
 * interval. Start sets the defaults before any touch is read, and the start button hands the
 * chosen teams, jerseys, player count and background to the game, then turns off gm.inputMainMenu.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputMainMenu : MonoBehaviour {

	/// <summary>
	/// Taken from the same GameObject in Awake; every sound, sprite and screen change goes through
	/// it.
	/// </summary>
	private GameMaster gm;

	//Background Pictures
	int bg;

	//Versus Appearance
	private int p1Team;
	private int p2Team = 14;
	public bool p1RoadJersey;
	public bool p2RoadJersey = true;


	/// <summary>
	/// Only 0 is assigned in the code shown; while it is 0, the zero and two player buttons are
	/// accepted.
	/// </summary>
	private int gameMode;					//gameMode variable to keep track of the game mode
	private int playerCount;
	/// <summary>
	/// When true, the start button only plays sound effect 6 instead of starting the game.
	/// </summary>
	public bool unPlayable;

	/// <summary>
	/// Hold-to-repeat state: each timer counts the seconds a finger has stayed on its arrow since
	/// the last step, and each target is the interval needed for the next step, starting at 0.3 and
	/// shrinking.
	/// </summary>
	private float p1TeamUpTimer;
	private float p1TeamUpTarget;
	private float p1TeamDownTimer;
	private float p1TeamDownTarget;
	private float p2TeamUpTimer;
	private float p2TeamUpTarget;
	private float p2TeamDownTimer;
	private float p2TeamDownTarget;

	/// <summary>
	/// -1 means no finger holds that arrow; a set ID also stops the same player's opposite arrow
	/// from starting.
	/// </summary>
	private int p1TeamUpFingerID = -1;
	private int p1TeamDownFingerID = -1;
	private int p2TeamUpFingerID = -1;
	private int p2TeamDownFingerID = -1;

	//Transforms to keep track of the positions of the buttons.
	private Transform startGameBtn;
	private Transform qgBackBtn;
	private Transform zeroPBtn;
	private Transform onePBtn;
	private Transform twoPBtn;
	private Transform p1TeamUp;
	private Transform p1TeamDown;
	private Transform p2TeamUp;
	private Transform p2TeamDown;
	private Transform p1RoadJerseyBtn;
	private Transform p2RoadJerseyBtn;
	private Transform leaderboardsBtn;

	//Other Transforms
	private Transform pCSelected;

	private RaycastHit2D hit;

	/// <summary>
	/// GameObject.Find only sees active objects, so each named object must exist and be active at
	/// Awake, or the .transform access throws.
	/// </summary>
	void Awake() {
		gm = this.GetComponent<GameMaster>();
		//Set up the transforms of all buttons
		startGameBtn = GameObject.Find("StartGameBtn").transform;
		qgBackBtn = GameObject.Find("QGBackBtn").transform;

		zeroPBtn = GameObject.Find("0P").transform;
		onePBtn = GameObject.Find("1P").transform;
		twoPBtn = GameObject.Find("2P").transform;
		p1TeamUp = GameObject.Find("P1TeamUp").transform;
		p1TeamDown = GameObject.Find("P1TeamDown").transform;
		p2TeamUp = GameObject.Find("P2TeamUp").transform;
		p2TeamDown = GameObject.Find("P2TeamDown").transform;
		p1RoadJerseyBtn = GameObject.Find("P1RoadJerseyBtn").transform;
		p2RoadJerseyBtn = GameObject.Find("P2RoadJerseyBtn").transform;
		leaderboardsBtn = GameObject.Find("LeaderboardsBtn").transform;

		//Others
		pCSelected = GameObject.Find("PCSelected").transform;
	}

	void Start() {
		// These overwrite the field initialisers, so the screen always opens with teams 11 and 25,
		// one player, mode 0 and background 0.
		p1Team = 11;
		p2Team = 25;
		playerCount = 1;
		gameMode = 0;
		bg = 0;

		// bg indexes reflectionCamColor here and is later passed to GotoStartGame, so both use the
		// same background.
		gm.reflectionCam.backgroundColor = gm.reflectionCamColor[bg];
	}


	// Update is called once per frame
	void Update() {

		//Back to Home if on Android
		if (Input.GetKeyDown(KeyCode.Escape))
		{

			//ToMainMenu
			gm.ScreenTransition("Intro");
			gm.soundMaster.PlaySoundEffect(6);

		}

		//Keys
		//ARROW BUTTONS TRANSFORM DETECTIONS =====================================================
		for (int i = 0; i < Input.touches.Length; i++) {
			// A zero-direction cast tests only the point under the finger; with nothing there,
			// hit.transform is null and no button branch matches.
			hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.touches[i].position), Vector2.zero);
			if (Input.GetTouch (i).phase == TouchPhase.Began) {
				if(hit.transform == startGameBtn) {
					if(!unPlayable) {
						gm.ScreenTransition("QG");				//Game begins! Transition screens.
						// The team sprites are set from the same indices and jersey flags that
						// GotoStartGame then receives.
						gm.spriteMaster.TeamSwitch(0, p1Team, p1RoadJersey);
						gm.spriteMaster.TeamSwitch(1, p2Team, p2RoadJersey);
						gm.controls.GotoStartGame(playerCount, p1Team, p2Team, true, bg);
						gm.soundMaster.PlaySoundEffect(5);
						gm.soundMaster.ChangeMusic(1);
						// Turning off gm.inputMainMenu ends its Update calls, so later touches no
						// longer reach this menu.
						gm.inputMainMenu.enabled = false;
					}
					else {
						gm.soundMaster.PlaySoundEffect(6);
					}
				}
				else if (hit.transform == p1TeamUp) {
					// Ignored while this player's down arrow is held. Example: p1Team 0 decrements
					// to -1 and wraps to 29.
					if (p1TeamDownFingerID == -1) {
						p1TeamUpFingerID = Input.GetTouch (i).fingerId;
						p1TeamUpTimer = 0f;
						p1TeamUpTarget = 0.3f;
						p1Team--;
						if (p1Team < 0) {
							p1Team = 29;
						}
						// gm.teamSkill is indexed by the wrapped team, so it needs at least 30
						// entries.
						gm.spriteMaster.MenuTeamInfoSwitch(0, p1Team, p1RoadJersey, gm.teamSkill[p1Team]);
						gm.soundMaster.PlaySoundEffect(5);
					}
				}
				else if (hit.transform == p1TeamDown) {
					if (p1TeamUpFingerID == -1) {
						p1TeamDownFingerID = Input.GetTouch (i).fingerId;
						p1TeamDownTimer = 0f;
						p1TeamDownTarget = 0.3f;
						p1Team++;
						if (p1Team > 29) {
							p1Team = 0;
						}
						gm.spriteMaster.MenuTeamInfoSwitch(0, p1Team, p1RoadJersey, gm.teamSkill[p1Team]);
						gm.soundMaster.PlaySoundEffect(5);
					}
				}
				else if (hit.transform == p2TeamUp) {
					// Same pattern as player one's arrows, for player two's team (slot 1 in
					// MenuTeamInfoSwitch).
					if (p2TeamDownFingerID == -1) {
						p2TeamUpFingerID = Input.GetTouch (i).fingerId;
						p2TeamUpTimer = 0f;
						p2TeamUpTarget = 0.3f;
						p2Team--;
						if (p2Team < 0) {
							p2Team = 29;
						}
						gm.spriteMaster.MenuTeamInfoSwitch(1, p2Team, p2RoadJersey, gm.teamSkill[p2Team]);
						gm.soundMaster.PlaySoundEffect(5);
					}
				}
				else if (hit.transform == p2TeamDown) {
					if (p2TeamUpFingerID == -1) {
						p2TeamDownFingerID = Input.GetTouch (i).fingerId;
						p2TeamDownTimer = 0f;
						p2TeamDownTarget = 0.3f;
						p2Team++;
						if (p2Team > 29) {
							p2Team = 0;
						}
						gm.spriteMaster.MenuTeamInfoSwitch(1, p2Team, p2RoadJersey, gm.teamSkill[p2Team]);
						gm.soundMaster.PlaySoundEffect(5);
					}
				}
				//It's Pick the Team time!
				else if (hit.transform == p1RoadJerseyBtn) {
					// Flips the jersey flag and redraws the team info with the new flag.
					if(p1RoadJersey == false) { p1RoadJersey = true; }			//Road Jersey	<=====>	Home Jersey
					else													  	{ p1RoadJersey = false; }
					gm.spriteMaster.MenuTeamInfoSwitch(0, p1Team, p1RoadJersey, gm.teamSkill[p1Team]);
					gm.soundMaster.PlaySoundEffect(5);
				}
				else if (hit.transform == p2RoadJerseyBtn) {
					if(p2RoadJersey == false) { p2RoadJersey = true; }			//Road Jersey	<=====>	Home Jersey
					else													  	{ p2RoadJersey = false; }
					gm.spriteMaster.MenuTeamInfoSwitch(1, p2Team, p2RoadJersey, gm.teamSkill[p2Team]);
					gm.soundMaster.PlaySoundEffect(5);
				}
				//Player Count transition menu
				else if (hit.transform == zeroPBtn) {
					// Accepted only in mode 0; otherwise the selection stays and sound effect 6
					// plays.
					if (gameMode == 0) {
						playerCount = 0;
						pCSelected.position = zeroPBtn.position;
						gm.soundMaster.PlaySoundEffect(5);
					}
					else {
						gm.soundMaster.PlaySoundEffect(6);
					}
				}
				else if (hit.transform == onePBtn) {
					// Accepted in every mode.
					playerCount = 1;
					pCSelected.position = onePBtn.position;
					gm.soundMaster.PlaySoundEffect(5);
				}
				else if (hit.transform == twoPBtn) {
					if (gameMode == 0) {
						playerCount = 2;
						pCSelected.position = twoPBtn.position;
						gm.soundMaster.PlaySoundEffect(5);
					}
					else {
						gm.soundMaster.PlaySoundEffect(6);
					}
				}
				else if (hit.transform == leaderboardsBtn) {
					gm.soundMaster.PlaySoundEffect(5);
					// A signed-in player sees the leaderboard; anyone else is sent to sign in and
					// must tap again to see it.
					if(MultiplayerController.Instance.IsAuthenticated()) {	// If we're already authenticated, show the leaderboard.
						GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
					}
					else {													// Otherwise...
						MultiplayerController.Instance.SignIn();
					}
				}
				else if (hit.transform == qgBackBtn) {
					gm.ScreenTransition("Intro");
					gm.soundMaster.PlaySoundEffect(6);
				}

			}
			else if (Input.GetTouch (i).phase == TouchPhase.Ended || Input.GetTouch (i).phase == TouchPhase.Canceled) {
					// Release is matched by finger ID only, not position, so lifting anywhere
					// frees the arrow; each finger clears at most one slot.
					if (Input.GetTouch (i).fingerId == p1TeamUpFingerID) {
						p1TeamUpFingerID = -1;
					}
					else if (Input.GetTouch (i).fingerId == p1TeamDownFingerID) {
						p1TeamDownFingerID = -1;
					}
					else if (Input.GetTouch (i).fingerId == p2TeamUpFingerID) {
						p2TeamUpFingerID = -1;
					}
					else if (Input.GetTouch (i).fingerId == p2TeamDownFingerID) {
						p2TeamDownFingerID = -1;
				}
			}
			else {
				// Moved or Stationary touches repeat only while the finger that pressed is still
				// over its arrow; sliding off pauses the timer but keeps the finger ID held.
				if(hit.transform == p1TeamUp) {
					if (Input.GetTouch (i).fingerId == p1TeamUpFingerID) {
						if (p1TeamUpTimer >= p1TeamUpTarget) {
							p1TeamUpTimer = 0f;
							// Trace: after the step on press, repeats fire once 0.3, 0.25 and 0.2
							// s have passed, and the target stops shrinking once it is no longer
							// above 0.15.
							if (p1TeamUpTarget > 0.15f) {
								p1TeamUpTarget = p1TeamUpTarget - 0.05f;
							}
							p1Team--;
							if (p1Team < 0) {
								p1Team = 29;
							}
							gm.spriteMaster.MenuTeamInfoSwitch(0, p1Team, p1RoadJersey, gm.teamSkill[p1Team]);
							gm.soundMaster.PlaySoundEffect(5);
						}
						else {
							// Time is only added on frames that do not step, and the timer
							// restarts from 0 after each step.
							p1TeamUpTimer = p1TeamUpTimer + Time.deltaTime;
						}
					}
				}
				else if(hit.transform == p1TeamDown) {
					if (Input.GetTouch (i).fingerId == p1TeamDownFingerID) {
						if (p1TeamDownTimer >= p1TeamDownTarget) {
							p1TeamDownTimer = 0f;
							if (p1TeamDownTarget > 0.15f) {
								p1TeamDownTarget = p1TeamDownTarget - 0.05f;
							}
							p1Team++;
							if (p1Team > 29) {
								p1Team = 0;
							}
							gm.spriteMaster.MenuTeamInfoSwitch(0, p1Team, p1RoadJersey, gm.teamSkill[p1Team]);
							gm.soundMaster.PlaySoundEffect(5);
						}
						else {
							p1TeamDownTimer = p1TeamDownTimer + Time.deltaTime;
						}
					}
				}
				else if(hit.transform == p2TeamUp) {
					// Same timing as player one's arrows, updating player two's team in slot 1.
					if (Input.GetTouch (i).fingerId == p2TeamUpFingerID) {
						if (p2TeamUpTimer >= p2TeamUpTarget) {
							p2TeamUpTimer = 0f;
							if (p2TeamUpTarget > 0.15f) {
								p2TeamUpTarget = p2TeamUpTarget - 0.05f;
							}
							p2Team--;
							if (p2Team < 0) {
								p2Team = 29;
							}
							gm.spriteMaster.MenuTeamInfoSwitch(1, p2Team, p2RoadJersey, gm.teamSkill[p2Team]);
							gm.soundMaster.PlaySoundEffect(5);
						}
						else {
							p2TeamUpTimer = p2TeamUpTimer + Time.deltaTime;
						}
					}
				}
				else if(hit.transform == p2TeamDown) {
					if (Input.GetTouch (i).fingerId == p2TeamDownFingerID) {
						if (p2TeamDownTimer >= p2TeamDownTarget) {
							p2TeamDownTimer = 0f;
							if (p2TeamDownTarget > 0.15f) {
								p2TeamDownTarget = p2TeamDownTarget - 0.05f;
							}
							p2Team++;
							if (p2Team > 29) {
								p2Team = 0;
							}
							gm.spriteMaster.MenuTeamInfoSwitch(1, p2Team, p2RoadJersey, gm.teamSkill[p2Team]);
							gm.soundMaster.PlaySoundEffect(5);
						}
						else {
							p2TeamDownTimer = p2TeamDownTimer + Time.deltaTime;
						}
					}
				}
			}
		}

	}
}
