/*
 * Handles touches on the team customization screen. Save, Back and Reset each open a confirmation
 * panel, a Yes button carries out the matching action, and every exit closes the panels through
 * BackToCustMenu. The up and down arrows step a team index through 0 to 29 with wraparound.
 * Holding an arrow repeats the step, and the interval between steps shortens the longer it is
 * held. The index is passed to the sprite master to show team info and to look up whether the team
 * is locked.
 */
using UnityEngine;

public class InputCustMenu : MonoBehaviour {
	//links
	GameMaster gm;
	
	//local
	private int team;
	/// <summary>
	/// Stores the fingerId holding the up arrow, or -1 when none, and is cleared when that finger
	/// ends or is canceled.
	/// </summary>
	private int	teamUpFingerID = -1; 
	private int	teamDownFingerID = -1;
	/// <summary>
	/// Each timer adds up the time its finger is held over its arrow, and a step fires when it
	/// reaches the matching target interval.
	/// </summary>
	private float teamUpTimer;
	private float teamUpTarget;
	private float teamDownTimer;
	private float teamDownTarget;
	
	//local gameobjects
	private GameObject custMenu;
	private Transform custSaveBtn;
	private Transform custResetBtn;
	private Transform custBackBtn;
	private Transform changePG;
	private Transform changeC;
	private Transform teamUp;
	private Transform teamDown;
	private GameObject confirmParent;
	private GameObject reallySave;
	private GameObject resetAllTeams;
	private GameObject discardChanges;
	private Transform yesSaveBtn;
	private Transform yesResetBtn;
	private Transform yesDiscardBtn;
	private Transform noBtn;
	
	private RaycastHit2D hit;
	
	void Awake () {
		gm = GetComponent <GameMaster>();
		
		custMenu = GameObject.Find ("CustMenu");
		custSaveBtn = GameObject.Find ("CustSaveBtn").transform;
		custBackBtn = GameObject.Find ("CustBackBtn").transform;
		custResetBtn = GameObject.Find ("CustResetBtn").transform;
		changePG = GameObject.Find ("CustPGBtn").transform;
		changeC = GameObject.Find ("CustCBtn").transform;
		teamUp = GameObject.Find ("CustTeamUp").transform;
		teamDown = GameObject.Find ("CustTeamDown").transform;
		
		confirmParent = GameObject.Find ("CustConfirmParent");
		reallySave = GameObject.Find ("CustReallySave");
		resetAllTeams = GameObject.Find ("CustResetAllTeams");
		discardChanges = GameObject.Find ("CustDiscardChanges");
		
		yesSaveBtn = GameObject.Find ("CustYesSaveBtn").transform;
		yesResetBtn = GameObject.Find ("CustYesResetBtn").transform;
		yesDiscardBtn = GameObject.Find ("CustYesDiscardBtn").transform;
		noBtn = GameObject.Find ("CustNoBtn").transform;
	}
	
	void Start() {
		// Starting team index, which stays within 0 to 29 through the wraparound below.
		team = 11;
		// The panels are found in Awake while still active, because Find skips inactive objects,
		// and are only hidden here afterward.
		reallySave.SetActive(false);
		resetAllTeams.SetActive(false);
		discardChanges.SetActive(false);
		confirmParent.SetActive(false);
	}
	
	void Update () {
		for (int i = 0; i < Input.touches.Length; i++)
		{			
			//touch raycast
			hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint(Input.touches[i].position), Vector2.zero);	
			
			// New touches act as taps, ended or canceled touches release an arrow finger, and any
			// other phase over an arrow drives the auto-repeat.
			if (Input.GetTouch(i).phase == TouchPhase.Began){
				if (hit.transform == custSaveBtn)
				{ 	
					gm.soundMaster.PlaySoundEffect(5); 
					ConfirmAction(0); //save
				} else if (hit.transform == custBackBtn)
				{	
					gm.soundMaster.PlaySoundEffect(6); 
					ConfirmAction(1); //back
				}
				if (hit.transform == custResetBtn)
				{	
					gm.soundMaster.PlaySoundEffect(5); 
					ConfirmAction(2); //reset
				} else if (hit.transform == yesSaveBtn)
				{	
					gm.soundMaster.PlaySoundEffect(5); 
					// The confirmation panels are closed before the screen change, so custMenu is
					// active the next time the screen is entered.
					gm.SavePrefs (1); //saves custom players, abilities, and team lock
					BackToCustMenu(); 
					gm.ScreenTransition ("Intro"); //goes back to intro
				} else if (hit.transform == yesDiscardBtn)
				{	
					// Reloading the saved custom data overwrites the unsaved edits before the
					// screen is left.
					gm.LoadPrefs (1); //loads custom stuff aka discards changes
					gm.soundMaster.PlaySoundEffect(5); 
					BackToCustMenu(); 
					gm.ScreenTransition ("Intro"); //goes back to intro
				} else if (hit.transform == yesResetBtn)
				{	
					gm.soundMaster.PlaySoundEffect(5); 
					BackToCustMenu(); 
					// Default sprites are restored without saving, and the menu is reloaded to
					// show them.
					gm.spriteMaster.ResetCustPlayers(); //reloads default sprites (no save)
					gm.ScreenTransition ("CustMenu"); //reloads cust menu
				} else if (hit.transform == noBtn)
				{	
					gm.soundMaster.PlaySoundEffect(6); 
					BackToCustMenu(); 
				} else if (hit.transform == changePG)
				{	
					// Locked teams cannot change faces, and the second sound effect signals the
					// refusal.
					if (!gm.spriteMaster.teamLocked[team]){		
						gm.spriteMaster.CustFaceSwitch(0, team); //(menu, team)
						gm.soundMaster.PlaySoundEffect(5); 
					} else {
						gm.soundMaster.PlaySoundEffect(6); 
					}
				} else if (hit.transform == changeC)
				{	
					if (!gm.spriteMaster.teamLocked[team]){		
						gm.spriteMaster.CustFaceSwitch(1, team); //(menu, team)
						gm.soundMaster.PlaySoundEffect(5); 
					} else {
						gm.soundMaster.PlaySoundEffect(6); 
					}
				} else if (hit.transform == teamUp)
				{	
					// An up press is taken only while no finger holds the down arrow, so the two
					// arrows cannot repeat at once.
					if (teamDownFingerID == -1){		
						teamUpFingerID = Input.GetTouch(i).fingerId; 
						teamUpTimer = 0; 
						teamUpTarget = 0.3f; 
					
						team -= 1; 
						// Stepping up from team 0 wraps to 29.
						if (team < 0){ team = 29; }
						gm.spriteMaster.CustTeamInfoSwitch (team); 
						gm.soundMaster.PlaySoundEffect(5); 
					}
				} else if (hit.transform == teamDown)
				{	
					if (teamUpFingerID == -1){			
						teamDownFingerID = Input.GetTouch(i).fingerId; 
						teamDownTimer = 0; 
						teamDownTarget = 0.3f; 
						
						team += 1; 
						if (team > 29){ team = 0; } 
						gm.spriteMaster.CustTeamInfoSwitch (team); 
						gm.soundMaster.PlaySoundEffect(5); 
					}
				} 
			} else if (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled) {
				// The finger is released wherever the touch ends, with no raycast check, so
				// auto-repeat stops even off the arrow.
				if (Input.GetTouch(i).fingerId == teamUpFingerID){	
					teamUpFingerID = -1; 
				} else if (Input.GetTouch(i).fingerId == teamDownFingerID){	
					teamDownFingerID = -1; 
				} 
				
			} else if (hit.transform == teamUp)
			{
				if (Input.GetTouch(i).fingerId == teamUpFingerID){	
					// For example, the timer adds deltaTime each frame until it reaches 0.3 s,
					// then resets and steps. The target then drops by 0.05 s per step while above
					// 0.15 s (0.3, 0.25, 0.2, ...). If the finger slides off, the timer pauses,
					// and it resumes when the finger returns.
					if (teamUpTimer >= teamUpTarget){		
						teamUpTimer = 0; 
						if (teamUpTarget > 0.15f){ 
							teamUpTarget -= 0.05f; 
						}

						team -= 1; 
						if (team < 0){ team = 29; }
						gm.spriteMaster.CustTeamInfoSwitch (team); 
						gm.soundMaster.PlaySoundEffect(5);
					} else {			
						teamUpTimer += Time.deltaTime; 
					}
				}
			} else if (hit.transform == teamDown)
			{
				if (Input.GetTouch(i).fingerId == teamDownFingerID){	
					if (teamDownTimer >= teamDownTarget){		
						teamDownTimer = 0; 
						if (teamDownTarget > 0.15f){ 
							teamDownTarget -= 0.05f; 
						}

						team += 1; 
						if (team > 29){ team = 0; }
						gm.spriteMaster.CustTeamInfoSwitch (team);
						gm.soundMaster.PlaySoundEffect(5);
					} else {			
						teamDownTimer += Time.deltaTime; 
					}
				}
			} 
		}
	}
	
	//confirmation menus
	void ConfirmAction (int type){ //0 save, 1 back, 2 reset
		// Hides the main menu and shows the parent with one child panel. Any type other than 0 or
		// 1 shows the reset panel.
		custMenu.SetActive(false);
		confirmParent.SetActive(true); 
		if (type == 0){
			reallySave.SetActive(true); 
		} else if (type == 1){
			discardChanges.SetActive(true);
		} else {
			resetAllTeams.SetActive(true);
		}
	}
	
	/// <summary>
	/// Children and parent are hidden before custMenu is shown again, leaving exactly the main menu
	/// visible.
	/// </summary>
	void BackToCustMenu(){
		reallySave.SetActive(false); 
		resetAllTeams.SetActive(false); 
		discardChanges.SetActive(false);
		confirmParent.SetActive(false); 
		custMenu.SetActive(true); 
	}
} 
