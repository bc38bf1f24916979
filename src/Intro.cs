using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Title screen. Before the first tap only a "tap to continue" prompt shows; after it the main menu
/// buttons, sound and music toggles, sign-in, social links and the quit dialog are live.
/// </summary>
public class Intro : MonoBehaviour {

	private GameMaster gm;

		//Game setup buttons
	private Transform tempSoundBtn;
	private Transform tempMusicBtn;
	private GameObject tempSoundOn;
	private GameObject tempSoundOff;
	private GameObject tempMusicOn;
	private GameObject tempMusicOff;

	private Transform quickGameBtn;
	private Transform custBtn;			// Invisible buttons made only to detect where the player swipes or taps.
	private Transform mpMenuBtn;
	private Transform settingsBtn;
	private Transform settingsBackBtn;
	private Transform soundBtn;
	private Transform musicBtn;
	private Transform achievementsBtn;
	private Transform googlePlayBtn;
	private Transform facebookBtn;
	private Transform twitterBtn;
	private Transform quitBtn;
	private GameObject reallyQuit;
	private Transform yesQuit;
	private Transform dontQuit;

	/// <summary>
	/// True until the first tap or Space press. While true, Space opens the main menu instead of
	/// starting a game, and the C and M keys do nothing.
	/// </summary>
	private bool tapToContinue;							//If the player taps, this will be
														//a fail-safe for backbutton, as well
														//as getting rid of the tap to continue
														//piece
	private GameObject tapToContinueIntro;				//Goes away once screen is tapped for the first time	

	private RaycastHit2D hit;

	void Awake() {
		gm = this.GetComponent<GameMaster>();
		//Set up the transforms of buttons.
		quickGameBtn = GameObject.Find("QuickGameBtn").transform;
		custBtn = GameObject.Find("CustBtn").transform;
		mpMenuBtn = GameObject.Find("MPMenuBtn").transform;
		settingsBtn = GameObject.Find("SettingsBtn").transform;
		settingsBackBtn = GameObject.Find("SettingsBackBtn").transform;
		soundBtn = GameObject.Find("SoundBtn").transform;
		musicBtn = GameObject.Find("MusicBtn").transform;
		achievementsBtn = GameObject.Find("AchievementsBtn").transform;
		googlePlayBtn = GameObject.Find("GooglePlayBtn").transform;
		facebookBtn = GameObject.Find("Facebook").transform;
		twitterBtn = GameObject.Find("Twitter").transform;
		quitBtn = GameObject.Find("QuitBtn").transform;
		reallyQuit = GameObject.Find("ReallyQuit");
		yesQuit  = GameObject.Find("YesQuit").transform;
		dontQuit = GameObject.Find ("DontQuit").transform;
		tapToContinueIntro = GameObject.Find("TapToContinue");

		//For setting up sounds on the Intro. You can turn sound and music on/off here.
		tempSoundBtn = GameObject.Find("TempSoundBtn").transform;
		tempMusicBtn = GameObject.Find("TempMusicBtn").transform;
		tempSoundOn = GameObject.Find ("TempSoundOn");
		tempSoundOff = GameObject.Find ("TempSoundOff");
		tempMusicOn = GameObject.Find ("TempMusicOn");
		tempMusicOff = GameObject.Find ("TempMusicOff");


	}

	/// <summary>
	/// The sound and music icons show the kept state. The quit dialog, settings and main menu begin
	/// hidden, so the first touch can only dismiss the prompt or hit the always-visible controls.
	/// </summary>
	void Start() {
		//Set some Intro-specific variables.
		tempSoundOff.SetActive(!gm.globalMaster.soundOn);
		tempMusicOff.SetActive(gm.globalMaster.musicVolume <= 0.1f);
		tempSoundOn.SetActive(gm.globalMaster.soundOn);
		tempMusicOn.SetActive(gm.globalMaster.musicVolume > 0.1f);
		reallyQuit.SetActive(false);
		gm.settingsMenu.SetActive(false);

		gm.introMainMenu.SetActive(false);

		tapToContinue = true;
	}


	// Update is called once per frame
	void Update() {
		//Keys & Touch
		if (Input.GetKeyDown (KeyCode.Space)) {
			if (tapToContinue == true) {
				BackToIntroMainMenu();
			}
			else {
				StartCoroutine(ToQuickSPGameMenu());
			}
		}
		if (Input.GetKeyDown (KeyCode.C) && tapToContinue == false) {
			StartCoroutine(ToCustMenu());
		}
		if (Input.GetKeyDown (KeyCode.M) && tapToContinue == false) {
			StartCoroutine(ToMPMenu());
		}

		for (var i = 0; i < Input.touches.Length; i++) {
			hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.touches[i].position), Vector2.zero);
			if (Input.GetTouch (i).phase == TouchPhase.Began) {
				if(hit.transform == quickGameBtn) {
					StartCoroutine(ToQuickSPGameMenu());
				}
				else if(hit.transform == custBtn) {
					StartCoroutine(ToCustMenu());
				}
				else if(hit.transform == mpMenuBtn) {
					StartCoroutine(ToMPMenu());
				}
				//Temp Sound and Music Controls
				else if(hit.transform == tempSoundBtn) {
					// Sound state is written both to globalMaster and soundMaster so it outlives
					// this screen. The off click plays before muting so it is still heard.
					if(gm.soundMaster.soundOn == true) {
						tempSoundOn.SetActive(false);
						tempSoundOff.SetActive(true);
						gm.soundMaster.PlaySoundEffect(6);
						gm.globalMaster.soundOn = false;
						gm.soundMaster.soundOn = false;
					}
					else {
						tempSoundOn.SetActive(true);
						tempSoundOff.SetActive(false);
						gm.globalMaster.soundOn = true;
						gm.soundMaster.soundOn = true;
						gm.soundMaster.PlaySoundEffect(5);
					}
				}
				else if(hit.transform == tempMusicBtn) {
					// Music counts as on above 0.1 volume. Turning it back on restores a fixed
					// 0.7, not the earlier level.
					if(gm.camMusic.volume > 0.1f) {
						tempMusicOn.SetActive(false);
						tempMusicOff.SetActive(true);
						gm.globalMaster.musicVolume = 0f;
						gm.camMusic.volume = 0f;
						gm.soundMaster.PlaySoundEffect(6);
					}
					else {
						tempMusicOn.SetActive(true);
						tempMusicOff.SetActive(false);
						gm.globalMaster.musicVolume = 0.7f;
						gm.camMusic.volume = 0.7f;
						gm.soundMaster.PlaySoundEffect(5);
					}
				}	
				else if(hit.transform == quitBtn) {
					// The main menu is hidden while the confirm dialog shows, so its buttons
					// cannot be tapped behind it.
					gm.introMainMenu.SetActive(false);
					reallyQuit.SetActive(true);
					gm.soundMaster.PlaySoundEffect(6);
				}
					//Really Quit? Yes
				else if(hit.transform == yesQuit) {
					gm.soundMaster.PlaySoundEffect(5);
					CustomApplicationQuit();
				}
				else if(hit.transform == dontQuit) {
					reallyQuit.SetActive(false);
					gm.introMainMenu.SetActive(true);
					gm.soundMaster.PlaySoundEffect(6);
				}

				else if(hit.transform == achievementsBtn) {
					gm.soundMaster.PlaySoundEffect(5);
					if(MultiplayerController.Instance.IsAuthenticated()) {	// If we're already authenticated, show the achievements.
						Social.ShowAchievementsUI();
					}
					else {													// Otherwise...
						MultiplayerController.Instance.SignIn();			//Sign in to Google Play
					}
				}
				else if(hit.transform == googlePlayBtn) {
					if(MultiplayerController.Instance.IsAuthenticated()) {	// If we're already authenticated, just try and sign out.
						MultiplayerController.Instance.SignOut();			//Signs you out of GP
						gm.soundMaster.PlaySoundEffect(6);
					}
					else {													// Otherwise...
						MultiplayerController.Instance.SignIn();			//Signs you in to GP
						gm.soundMaster.PlaySoundEffect(5);
					}
				}
				//Social Media Buttons
				else if(hit.transform == facebookBtn) {
					gm.soundMaster.PlaySoundEffect(5);
					Application.OpenURL("http://facebook.com/SampleGameMakers");
					}
				else if(hit.transform == twitterBtn) {
					gm.soundMaster.PlaySoundEffect(5);
					Application.OpenURL("http://twitter.com/SampleGameMakers");
				}
				//If this tap was a text tapping to continue, let's skip to the actual thing.
				else {
					// Any tap that hits no button dismisses the prompt, but only the first time.
					if(tapToContinue == true) {
						gm.soundMaster.PlaySoundEffect(5);
						BackToIntroMainMenu();
					}
				}

			}
		}

	}

	/// <summary>
	/// The short wait lets the click sound start before the screen changes. Space can start this
	/// again on another frame before it finishes.
	/// </summary>
	IEnumerator ToQuickSPGameMenu() {
		gm.soundMaster.PlaySoundEffect(5);

		yield return new WaitForSeconds (0.1f);

		gm.ScreenTransition("QGMenu");

	}

	IEnumerator ToMPMenu() {
		gm.soundMaster.PlaySoundEffect(5);

		yield return new WaitForSeconds (0.1f);

		gm.ScreenTransition("MPMenu");
	}

	IEnumerator ToCustMenu() {
		gm.soundMaster.PlaySoundEffect(5);

		yield return new WaitForSeconds (0.1f);

		gm.ScreenTransition("CustMenu");
	}

		//So most things are connected to the settings menu... but this isn't actually ever called.
	void ToSettingsMenu() {
		gm.soundMaster.PlaySoundEffect(5);
		gm.spriteMaster.blackOut.Play(0);

		//Just turn the settings menu on and off for what looks like a screen change.
		gm.settingsMenu.SetActive(true);
		gm.introMainMenu.SetActive(false);
	}

	/// <summary>
	/// Also refreshes the sign-in button sprite from gm.gpLoggedIn, so it reflects sign-ins that
	/// finished while the prompt was up.
	/// </summary>
	public void BackToIntroMainMenu() {
		gm.spriteMaster.blackOut.Play(0);

		gm.introMainMenu.SetActive(true);
		gm.settingsMenu.SetActive(false);
		tapToContinueIntro.SetActive(false);
		tapToContinue = false;

		SetIntroGPLogin(gm.gpLoggedIn);
	}

	public void SetIntroGPLogin(bool login) {
		if(login == true) {
			// Sprite 10 is the signed-in look and 11 the signed-out look for button[6].
			gm.spriteMaster.button[6].sprite = gm.spriteMaster.buttonSprites[10];
		}
		else {
			gm.spriteMaster.button[6].sprite = gm.spriteMaster.buttonSprites[11];
		}
	}

	//This is for quitting on Android platforms.
	void CustomApplicationQuit()
	{
		Application.Quit(); // Quits the game
	}
}
