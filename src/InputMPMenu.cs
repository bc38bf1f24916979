/*
 * Drives the multiplayer menu screen: each frame it hit-tests every touch against the cached
 * buttons and starts sign-in or matchmaking, opens leaderboards, or cycles the selected team with
 * press-and-hold repeat. It registers itself as the lobby listener, so lobby callbacks switch
 * between the menu, the "finding game" message and the "no game found" message. Returning to the
 * menu always refreshes the stats panel through SetMPStats.
 */
using UnityEngine;

public class InputMPMenu : MonoBehaviour, LobbyListener	{
	
	private GameMaster gm;
	
	/// <summary>
	/// Selected team index, kept in 0..29 and wrapping at both ends.
	/// </summary>
	int team = 11;

	private float teamUpTimer;
	private float teamUpTarget;
	/// <summary>
	/// Finger holding the up arrow, or -1 when none; only one arrow can be held at a time.
	/// </summary>
	private int teamUpFingerID = -1;
	private float teamDownTimer;
	private float teamDownTarget;
	private int teamDownFingerID = -1;
	
	private GameObject mpMenuChild;
	private Transform mpStartGameBtn;
	private SpriteRenderer mpStartGameBtnRenderer;
	private Transform mpBackBtn;
	private Transform teamUp;
	private Transform teamDown;
	private Transform leaderboardsBtn;
	
	private GameObject mpMenuMsg;
	private GameObject mpFinding;
	private GameObject mpNoGameFound;
	private Transform mpCancelFindingBtn;
	private Transform mpOKNoGameFoundBtn;

	private TextMesh ratingText;
	private TextMesh matchesPldText;
	private TextMesh matchesWonText;
	private TextMesh matchesLostText;
	private TextMesh winPercentageText;

	private RaycastHit2D hit;
	
	/// <summary>
	/// GameObject.Find only returns active objects, so every named object must be active when Awake
	/// runs, or the later lookups throw.
	/// </summary>
	void Awake(){
		gm = gameObject.GetComponent<GameMaster>();
		
		mpMenuChild = GameObject.Find("MPMenuChild");
		mpStartGameBtn = GameObject.Find("MPStartGameBtn").transform;
		mpStartGameBtnRenderer = GameObject.Find("MPStartGameBtn").GetComponent<SpriteRenderer>();
		mpBackBtn = GameObject.Find("MPBackBtn").transform;
		teamUp = GameObject.Find("MPTeamUp").transform;
		teamDown = GameObject.Find("MPTeamDown").transform;
		leaderboardsBtn = GameObject.Find("MPLeaderboardsBtn").transform;
		
		mpMenuMsg = GameObject.Find("MPMenuMsgParent");
		mpFinding = GameObject.Find("MPFinding");
		mpNoGameFound = GameObject.Find("MPNoGameFound");
		mpCancelFindingBtn = GameObject.Find("MPCancelFindingBtn").transform;
		mpOKNoGameFoundBtn = GameObject.Find("MPOKNoGameFoundBtn").transform;
		
		ratingText = GameObject.Find("MPRatingText").GetComponent<TextMesh>();
		matchesPldText = GameObject.Find("MPPlayedText").GetComponent<TextMesh>();
		matchesWonText = GameObject.Find("MPWonText").GetComponent<TextMesh>();
		matchesLostText = GameObject.Find("MPLostText").GetComponent<TextMesh>();
		winPercentageText = GameObject.Find("MPWinPercentageText").GetComponent<TextMesh>();
	}
	
	void Start(){
		// Registers this menu for the OpponentNotFound and FindingGameCanceled callbacks.
		MultiplayerController.Instance.lobbyListener = this;
		
		team = 11;
		mpMenuMsg.SetActive(false);
	}
	
	void Update(){
		for (var i = 0; i < Input.touches.Length; i++) {
			
			// A zero-direction ray tests only the point under the touch; the hit is taken for
			// every touch, whatever its phase.
			hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.touches[i].position), Vector2.zero);
			
			if(Input.GetTouch(i).phase == TouchPhase.Began){
				
				if(hit.transform == mpStartGameBtn){
					// A negative first stats entry counts as having no stats yet, so the button
					// only signs in instead of starting a match.
					if(gm.globalMaster.mpStats[0] < 0){
						gm.soundMaster.PlaySoundEffect(5);
						MultiplayerController.Instance.SignIn();
					}
					else{
						// Team info is stored before matchmaking starts; the head sprite arrays
						// are indexed by team, so they need 30 entries.
						gm.globalMaster.SetMyMPTeamInfo(team, gm.spriteMaster.teamPGHead[team], gm.spriteMaster.teamCHead[team]);
						gm.soundMaster.PlaySoundEffect(5);
						MultiplayerController.Instance.SignInAndStartMPGame();						
						ShowFindingGame();
					}
				}
				
				else if(hit.transform == mpBackBtn){
					gm.ScreenTransition("Intro");
					gm.soundMaster.PlaySoundEffect(6);
				}
				
				else if(hit.transform == teamUp){
					// A press on one arrow is ignored while the other arrow is held.
					if(teamDownFingerID == -1){
						teamUpFingerID = Input.GetTouch(i).fingerId;
						
						teamUpTimer = 0.0f;
						// First repeat fires after 0.3s of holding.
						teamUpTarget = 0.3f;
						
						team--;
						if(team < 0){
							team = 29;
						}
						gm.spriteMaster.SetMPTeamSprites(team);
						gm.soundMaster.PlaySoundEffect(5);
					}
				}
				
				else if(hit.transform == teamDown){
					if(teamUpFingerID == -1){
						teamDownFingerID = Input.GetTouch(i).fingerId;
						
						teamDownTimer = 0.0f;
						teamDownTarget = 0.3f;
						
						team++;
						if(team > 29){
							team = 0;
						}
						gm.spriteMaster.SetMPTeamSprites(team);
						gm.soundMaster.PlaySoundEffect(5);
					}
				}
				
				else if(hit.transform == leaderboardsBtn){
					gm.soundMaster.PlaySoundEffect(5);
					
					if(MultiplayerController.Instance.IsAuthenticated()){
						GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
					}
					else{
						MultiplayerController.Instance.SignIn();
					}
				}
				
				else if(hit.transform == mpCancelFindingBtn){
					// The view is not changed here; it returns to the menu when
					// FindingGameCanceled is called.
					GooglePlayGames.PlayGamesPlatform.Instance.RealTime.LeaveRoom();
					gm.soundMaster.PlaySoundEffect(6);
				}
				
				else if(hit.transform == mpOKNoGameFoundBtn){
					ShowMPMenu();
					gm.soundMaster.PlaySoundEffect(5);
				}
			}
			
			else if (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled) {
				// Releasing clears the matching arrow's finger so the other arrow can be pressed
				// again.
				if(Input.GetTouch(i).fingerId == teamUpFingerID){
					teamUpFingerID = -1;
				}
				else if(Input.GetTouch(i).fingerId == teamDownFingerID){
					teamDownFingerID = -1;
				}
			}
			
			else{
				// Repeats only count while the same finger stays over the arrow; sliding off
				// pauses the timer without releasing the hold.
				if(hit.transform == teamUp){
					if(Input.GetTouch(i).fingerId == teamUpFingerID){
						if(teamUpTimer >= teamUpTarget){
							teamUpTimer = 0.0f;
							// Each repeat shortens the delay by 0.05 (0.3, 0.25, 0.2, …) until it
							// is no longer above 0.15, so holding speeds up the cycling.
							if(teamUpTarget > 0.15f){
								teamUpTarget -= 0.05f;
							}
							
							team--;
							if(team < 0){
								team = 29;
							}
							gm.spriteMaster.SetMPTeamSprites(team);
							gm.soundMaster.PlaySoundEffect(5);
						}
						else{
							// The timer only advances on frames that don't fire, and is reset to
							// zero when one does.
							teamUpTimer += Time.deltaTime;
						}
					}
				}
				else if(hit.transform == teamDown){
					if(Input.GetTouch(i).fingerId == teamDownFingerID){
						if(teamDownTimer >= teamDownTarget){
							teamDownTimer = 0.0f;
							if(teamDownTarget > 0.15f){
								teamDownTarget -= 0.05f;
							}
							
							team++;
							if(team > 29){
								team = 0;
							}
							gm.spriteMaster.SetMPTeamSprites(team);
							gm.soundMaster.PlaySoundEffect(5);
						}
						else{
							teamDownTimer += Time.deltaTime;
						}
					}
				}
			}
		}
	}
	
	public void SetMPStats(){
		// Same negative-entry check as the start button; all fields show dashes and the button
		// gets a different sprite.
		if(gm.globalMaster.mpStats[0] < 0){
			ratingText.text = "-";
			matchesPldText.text = "-";
			matchesWonText.text = "-";
			matchesLostText.text = "-";
			winPercentageText.text = "-%";
			
			mpStartGameBtnRenderer.sprite = gm.spriteMaster.buttonSprites[12];
		}
		else{
			ratingText.text = ""+gm.globalMaster.mpStats[0];
			matchesPldText.text = ""+gm.globalMaster.mpStats[1];
			matchesWonText.text = ""+gm.globalMaster.mpStats[2];
			matchesLostText.text = ""+gm.globalMaster.mpStats[3];
			// Zero matches played would divide by zero, so "-" is shown instead.
			if(gm.globalMaster.mpStats[1] == 0){
				winPercentageText.text = "-";
			}
			else{
				// Won divided by played, as a rounded percent: 7 won of 9 played gives 77.78,
				// shown as "78%".
				winPercentageText.text = Mathf.RoundToInt(((float)gm.globalMaster.mpStats[2] / (float)gm.globalMaster.mpStats[1]) * 100) + "%";
			}
			
			mpStartGameBtnRenderer.sprite = gm.spriteMaster.buttonSprites[4];
		}
	}
	
	
	public void StartUpCommunication(int communicationType){
	}
	
	
	public void OpponentNotFound(){
		ShowNoGameFound();
	}
	
	public void FindingGameCanceled(){
		ShowMPMenu();
	}
	
	
	/// <summary>
	/// The menu and message groups are swapped, then one of the two messages is shown.
	/// </summary>
	private void ShowFindingGame(){
		mpMenuChild.SetActive(false);
		mpMenuMsg.SetActive(true);
		
		mpFinding.SetActive(true);
		mpNoGameFound.SetActive(false);
	}
	
	private void ShowNoGameFound(){
		mpMenuChild.SetActive(false);
		mpMenuMsg.SetActive(true);
		
		mpFinding.SetActive(false);
		mpNoGameFound.SetActive(true);
	}
	
	private void ShowMPMenu(){
		mpMenuMsg.SetActive(false);
		mpMenuChild.SetActive(true);
		
		// Stats are reloaded each time the menu comes back, so any change made by a finished
		// search is shown.
		SetMPStats();
	}
}
