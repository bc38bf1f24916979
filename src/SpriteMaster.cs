/*
 * Drives the sprites and tints of the main-menu, custom-player, host-team, intro and in-game
 * character displays from index tables set in the inspector. Characters are assembled the same
 * way: a team index picks the flag and body (plus 30 for the road set), a head index from
 * teamPGHead or teamCHead picks the face, and that head index, compared against the three
 * thresholds set in Awake, picks one of four arm and one of four leg sprites. Menu scrollers show
 * the chosen team with two neighbours on each side, wrapping around the 30 teams. The
 * CheckIfLocked methods grey out locked teams and show lock text and a reason for the centre one;
 * the main-menu version also switches a button sprite and the main-menu input's unPlayable flag.
 * Current selections are kept in p1Team, p2Team, custTeam and mpTeam, so callers can pass -1 to
 * redraw the last choice.
 */
using UnityEngine;

public class SpriteMaster : MonoBehaviour {

	/// <summary>
	/// Sibling GameMaster on the same GameObject, fetched in Awake; it supplies the stats compared
	/// against lock thresholds and the inputMainMenu whose unPlayable flag CheckIfLocked sets.
	/// </summary>
	private GameMaster gm;

	/// <summary>
	/// Reset at the start of each lock-placement step and read only within that same call, so its
	/// value between calls carries no meaning.
	/// </summary>
	private bool placeLock; //check if should place lock

	private SpriteRenderer bg;
	public Sprite[] bgSprites;
	/// <summary>
	/// Per-team head indexes into headSprites for the two players of each team, indexed 0 to 29;
	/// CustFaceSwitch changes them at run time and ResetCustPlayers writes a fixed set back.
	/// </summary>
	public int[] teamPGHead;
	public int[] teamCHead;
	/// <summary>
	/// Per-team lock flags read by every CheckIfLocked variant; DetermineIfTeamsAreLocked rewrites
	/// 15 of them from gm.stats, and the rest keep whatever value they already hold.
	/// </summary>
	public bool[] teamLocked;

	/// <summary>
	/// Last team chosen in each scroller; a -1 argument to SetMenuTeamSprites, SetMPTeamSprites or
	/// SetCustTeamSprites redraws from these, and CheckIfLocked reads p1Team and p2Team rather than
	/// its own argument for the lock text and play button.
	/// </summary>
	private int p1Team, p2Team, custTeam, mpTeam;

	public GameObject p1Lock, p2Lock;
	/// <summary>
	/// Per-team threshold: DetermineIfTeamsAreLocked compares gm.stats against it, and the lock
	/// label shows it either unchanged or as the remaining gap.
	/// </summary>
	public int[] lockText;
	public TextMesh[] menuLockText;
	public TextMesh custPGCurFace, custCCurFace, custPGMaxFace, custCMaxFace;

	public SpriteRenderer[] button;
	public SpriteRenderer[] flag;
	public SpriteRenderer[] fBody, fArm, fHead, fLegs;
	public SpriteRenderer[] gBody, gArm, gHead, gLegs;
	public SpriteRenderer actionText;
	public SpriteRenderer mpBody, mpArm, mpHead, mpLegs;
	public SpriteRenderer[] menuBody, menuArm, menuHead, menuLegs;
	public SpriteRenderer[] menuFlag;
	public SpriteRenderer[] p1Teams, p2Teams;
	public SpriteRenderer[] skill;
	public SpriteRenderer[] road;
	public SpriteRenderer[] menuLockReason;

	public SpriteRenderer[] custTeams;
	public SpriteRenderer[] mpTeams;
	public GameObject custLock;
	public TextMesh custLockText;
	public SpriteRenderer custLockReason;
	public GameObject mpLock;
	public TextMesh mpLockText;
	public SpriteRenderer mpLockReason;

	public SpriteRenderer[] custPlayerSprites; //0-1 bodies, 2-3 heads, 4-5 arms, 6-7 legs
	public SpriteRenderer[] pgDunker, cDunker; //0-1 face, 2-3 arm, 4-5 body, 6-7 legs
	public Sprite[] buttonSprites;
	public Sprite[] flagSprites;
	/// <summary>
	/// bodySprites holds home bodies at 0-29 and road bodies at 30-59, since a road jersey adds 30
	/// to the team index; armSprites 0-3 are shared by both players, while legSprites 0-3 go to pg
	/// renderers and 4-7 to c renderers.
	/// </summary>
	public Sprite[] bodySprites, armSprites, headSprites, legSprites;
	public Sprite[] pgBodySprites, cBodySprites;
	public Sprite[] actionTextSprites;
	public Sprite[] skillSprites;
	public Sprite[] roadSprites;
	public Sprite[] lockReasonSprites;

	private SpriteRenderer logoGO;
	public Animator blackOut;
	public SpriteRenderer[] introP1, introP2; //intro sprites

	/// <summary>
	/// Set in Awake to 1, 11 and 21: a head index below the first picks arm and leg tier 0, below
	/// the second tier 1, below the third tier 2, anything else tier 3. Example: head 15 is not
	/// below 1 or 11 but is below 21, so it gets arm 2 and legs 2 (pg) or 6 (c).
	/// </summary>
	private int asianMax, blackMax, mulattoMax; //used for determining which face is which

	void Awake() {
		gm = this.GetComponent<GameMaster>();
		// Scene lookups by name; if GameObject.Find returns null, the chained GetComponent throws.
		bg = GameObject.Find("BGArena").GetComponent<SpriteRenderer>();
		logoGO = GameObject.Find("LogoGO").GetComponent<SpriteRenderer>();
		// blackOut is public, but this assignment replaces any value set in the inspector.
		blackOut = GameObject.Find("BlackOut").GetComponent<Animator>();
		asianMax = 1;
		blackMax = 11;
		mulattoMax = 21;
	}

	// Use this for initialization
	void Start () {
		// Starting selections, used by the lock checks and by -1 redraws until a scroller call
		// replaces them; Start runs after Awake, so gm and the scene renderers are already
		// fetched.
		p1Team = 11;
		p2Team = 25;

		custTeam = 11;
		mpTeam = 11;

		//for locks
		if(p1Lock != null)
			p1Lock.SetActive(false);
		if(p2Lock != null)
			p2Lock.SetActive(false);
		// The lock objects are null-checked, but the menuLockText and menuLockReason arrays are
		// indexed directly, so each needs at least two slots even when the elements are null.
		if(menuLockText[0] != null)
			menuLockText[0].gameObject.SetActive(false);
		if(menuLockText[1] != null)
			menuLockText[1].gameObject.SetActive(false);
		if(menuLockReason[0] != null)
			menuLockReason[0].gameObject.SetActive(false);
		if(menuLockReason[1] != null)
			menuLockReason[1].gameObject.SetActive(false);

		//for custom player sprite
		if(custPGMaxFace != null)
			custPGMaxFace.text = "" + headSprites.Length;
		// Faces are shown 1-based, so the head count doubles as the highest face number; both
		// labels use the same count because pg and c pick from one headSprites array.
		if(custCMaxFace != null)
			custCMaxFace.text = "" + headSprites.Length;
	}

	//for switching bg
	public void SetBG(int theBG) {
			bg.sprite = bgSprites[theBG];
	}

	//for switching buy/play buttons
	public void ButtonSwitch(int btn, int btnSprite) {
		// btn picks the renderer in button and btnSprite the sprite; CheckIfLocked uses button 3
		// with sprite 4 or 5.
		button[btn].sprite = buttonSprites[btnSprite];
	}

	//for switching action text sprites (when user needs to select a character)
	public void ActionTextSwitch(int actTxtSprite) {
		actionText.sprite = actionTextSprites[actTxtSprite];
	}

	//main menu, game start, custom character  team info
	public void MultiplayerTeamUpdate(SpriteRenderer teamTextSR, SpriteRenderer pgFace, SpriteRenderer pgArm, SpriteRenderer pgBody, SpriteRenderer pgLegs, SpriteRenderer cFace, SpriteRenderer cArm, SpriteRenderer cBody, SpriteRenderer cLegs, int team, int pgFaceSprite, int cFaceSprite) {
		// team may run past 29 to select a road body: the flag wraps back with team - 30, while
		// bodySprites takes team unchanged. Example: team 33 shows flag 3 and body 33, the road
		// body for team 3.
		if(team < 30)
			teamTextSR.sprite = flagSprites[team];
		else
			teamTextSR.sprite = flagSprites[team - 30];

		// Both players wear the same body; pg and c differ only in face, arms and legs.
		pgBody.sprite = bodySprites[team];
		cBody.sprite = bodySprites[team];

		//determine head and skin
		pgFace.sprite = headSprites[pgFaceSprite];
		// Tier choice from the pg head index; pg legs come from 0-3, while the c branch below uses
		// 4-7 for the same tier, and both share arms 0-3.
		if(pgFaceSprite < asianMax) {
			pgArm.sprite = armSprites[0];
			pgLegs.sprite = legSprites[0];
		}
		else if(pgFaceSprite < blackMax) {
			pgArm.sprite = armSprites[1];
			pgLegs.sprite = legSprites[1];
		} else if(pgFaceSprite < mulattoMax) {
			pgArm.sprite = armSprites[2];
			pgLegs.sprite = legSprites[2];
		} else {
			pgArm.sprite = armSprites[3];
			pgLegs.sprite = legSprites[3];
		}

		cFace.sprite = headSprites[cFaceSprite];
		if(cFaceSprite < asianMax) {
			cArm.sprite = armSprites[0];
			cLegs.sprite = legSprites[4];
		} else if(cFaceSprite < blackMax) {
			cArm.sprite = armSprites[1];
			cLegs.sprite = legSprites[5];
		} else if(cFaceSprite < mulattoMax) {
			cArm.sprite = armSprites[2];
			cLegs.sprite = legSprites[6];
		} else {
			cArm.sprite = armSprites[3];
			cLegs.sprite = legSprites[7];
		}
	}

	//custom character team info
	public void MultiplayerHostDunkersUpdate(SpriteRenderer pgFace, SpriteRenderer pgArm, SpriteRenderer pgBody, SpriteRenderer pgLegs, SpriteRenderer cFace, SpriteRenderer cArm, SpriteRenderer cBody, SpriteRenderer cLegs, int team, int pgFaceSprite, int cFaceSprite) {
		// Same assembly as MultiplayerTeamUpdate without the flag, so team goes straight into
		// bodySprites and a value of 30 or more also picks the road body here.
		pgBody.sprite = bodySprites[team];
		cBody.sprite = bodySprites[team];

		//determine head and skin
		pgFace.sprite = headSprites[pgFaceSprite];
		if(pgFaceSprite < asianMax) {
			pgArm.sprite = armSprites[0];
			pgLegs.sprite = legSprites[0];
		}
		else if(pgFaceSprite < blackMax) {
			pgArm.sprite = armSprites[1];
			pgLegs.sprite = legSprites[1];
		} else if(pgFaceSprite < mulattoMax) {
			pgArm.sprite = armSprites[2];
			pgLegs.sprite = legSprites[2];
		} else {
			pgArm.sprite = armSprites[3];
			pgLegs.sprite = legSprites[3];
		}

		cFace.sprite = headSprites[cFaceSprite];
		if(cFaceSprite < asianMax) {
			cArm.sprite = armSprites[0];
			cLegs.sprite = legSprites[4];
		} else if(cFaceSprite < blackMax) {
			cArm.sprite = armSprites[1];
			cLegs.sprite = legSprites[5];
		} else if(cFaceSprite < mulattoMax) {
			cArm.sprite = armSprites[2];
			cLegs.sprite = legSprites[6];
		} else {
			cArm.sprite = armSprites[3];
			cLegs.sprite = legSprites[7];
		}
	}

	//play game scene
	public void TeamSwitch(int team, int teamSprite, bool roadJersey) {
		// team is the side (0 or 1) and indexes flag, the f and g renderers and the dunker pairs;
		// teamSprite is the team index 0-29 and looks up both the flag and the head indexes. The f
		// renderers take the team's pg head and the g renderers its c head.
		flag[team].sprite = flagSprites[teamSprite];
		fHead[team].sprite = headSprites[teamPGHead[teamSprite]];
		if(teamPGHead[teamSprite] < asianMax) {
			fArm[team].sprite = armSprites[0];
			fLegs[team].sprite = legSprites[0];
		}
		else if(teamPGHead[teamSprite] < blackMax) {
			fArm[team].sprite = armSprites[1];
			fLegs[team].sprite = legSprites[1];
		} else if(teamPGHead[teamSprite] < mulattoMax) {
			fArm[team].sprite = armSprites[2];
			fLegs[team].sprite = legSprites[2];
		} else {
			fArm[team].sprite = armSprites[3];
			fLegs[team].sprite = legSprites[3];
		}
		
		gHead[team].sprite = headSprites[teamCHead[teamSprite]];
		if(teamCHead[teamSprite] < asianMax) {
			gArm[team].sprite = armSprites[0];
			gLegs[team].sprite = legSprites[4];
		} else if(teamCHead[teamSprite] < blackMax) {
			gArm[team].sprite = armSprites[1];
			gLegs[team].sprite = legSprites[5];
		} else if(teamCHead[teamSprite] < mulattoMax) {
			gArm[team].sprite = armSprites[2];
			gLegs[team].sprite = legSprites[6];
		} else {
			gArm[team].sprite = armSprites[3];
			gLegs[team].sprite = legSprites[7];
		}
		
		// roadJersey changes only the body, using index teamSprite + 30. Example: team 7 on the
		// road uses bodySprites[37] for all four renderers.
		if(!roadJersey) {
			fBody[team].sprite = bodySprites[teamSprite];
			gBody[team].sprite = bodySprites[teamSprite];
			pgDunker[team+4].sprite = bodySprites[teamSprite];
			cDunker[team+4].sprite = bodySprites[teamSprite];
		} else {
			fBody[team].sprite = bodySprites[teamSprite + 30];
			gBody[team].sprite = bodySprites[teamSprite + 30];
			pgDunker[team+4].sprite = bodySprites[teamSprite + 30];
			cDunker[team+4].sprite = bodySprites[teamSprite + 30];
		}
		
		//for dunk demos
		pgDunker[0+team].sprite = headSprites[teamPGHead[teamSprite]];
		// The dunk-demo tiers use the same head index as the f and g renderers above, so the demo
		// figures match the selected characters.
		if(teamPGHead[teamSprite] < asianMax) {
			pgDunker[team + 2].sprite = armSprites[0];
			pgDunker[team + 6].sprite = legSprites[0];
		}
		else if(teamPGHead[teamSprite] < blackMax) {
			pgDunker[team + 2].sprite = armSprites[1];
			pgDunker[team + 6].sprite = legSprites[1];
		} else if(teamPGHead[teamSprite] < mulattoMax) {
			pgDunker[team + 2].sprite = armSprites[2];
			pgDunker[team + 6].sprite = legSprites[2];
		} else {
			pgDunker[team + 2].sprite = armSprites[3];
			pgDunker[team + 6].sprite = legSprites[3];
		}
		
		cDunker[0+team].sprite = headSprites[teamCHead[teamSprite]];
		if(teamCHead[teamSprite] < asianMax) {
			cDunker[team + 2].sprite = armSprites[0];
			cDunker[team + 6].sprite = legSprites[4];
		} else if(teamCHead[teamSprite] < blackMax) {
			cDunker[team + 2].sprite = armSprites[1];
			cDunker[team + 6].sprite = legSprites[5];
		} else if(teamCHead[teamSprite] < mulattoMax) {
			cDunker[team + 2].sprite = armSprites[2];
			cDunker[team + 6].sprite = legSprites[6];
		} else {
			cDunker[team + 2].sprite = armSprites[3];
			cDunker[team + 6].sprite = legSprites[7];
		}
	}

	//main menu switch team info
	public void MenuTeamInfoSwitch(int team, int teamSprite, bool roadJersey, int skillInt) {
		// team 0 drives the p1 scroller and team 1 the p2 scroller; any other value skips both
		// branches but still reaches the redraw and lock calls at the end.
		menuFlag[team].sprite = flagSprites[teamSprite]; //flag
		
		//for p1 scroller
		if(team == 0) {
			// The five slots show teamSprite -2 to +2, wrapping over 30 teams by adding 30 to a
			// negative index or subtracting 30 from one above 29. Example: teamSprite 0 gives 28,
			// 29, 0, 1, 2, and teamSprite 29 gives 27, 28, 29, 0, 1.
			if(teamSprite - 2 < 0) {
				p1Teams[0].sprite = flagSprites[teamSprite + 28];
			}
			else
				p1Teams[0].sprite = flagSprites[teamSprite - 2];
			
			if(teamSprite - 1 < 0) {
				p1Teams[1].sprite = flagSprites[teamSprite + 29];
			}
			else
				p1Teams[1].sprite = flagSprites[teamSprite - 1];
			
			p1Teams[2].sprite = flagSprites[teamSprite];
			
			if(teamSprite + 1 > 29) {
				p1Teams[3].sprite = flagSprites[teamSprite - 29];
			}
			else
				p1Teams[3].sprite = flagSprites[teamSprite + 1];
			
			if(teamSprite + 2 > 29) {
				p1Teams[4].sprite = flagSprites[teamSprite - 28];
			}
			else
				p1Teams[4].sprite = flagSprites[teamSprite + 2];
			
			//special gauge points
			skill[0].sprite = skillSprites[skillInt - 1];
			
			// Stored before CheckIfLocked runs at the end, which reads p1Team for the lock text
			// and play button; the skill sprite above treats skillInt as 1-based, so skillInt 1
			// selects skillSprites[0].
			p1Team = teamSprite;
			
			// Road indicator: roadSprites[1] for the road jersey, [0] for home.
			if(roadJersey)
				road[0].sprite = roadSprites[1];
			else
				road[0].sprite = roadSprites[0];
		
		//for p2 scroller
		} else if(team == 1) {
			if(teamSprite - 2 < 0) {
				p2Teams[0].sprite = flagSprites[teamSprite + 28];
			}
			else
				p2Teams[0].sprite = flagSprites[teamSprite - 2];
			
			if(teamSprite - 1 < 0) {
				p2Teams[1].sprite = flagSprites[teamSprite + 29];
			}
			else
				p2Teams[1].sprite = flagSprites[teamSprite - 1];
			
			p2Teams[2].sprite = flagSprites[teamSprite];
			
			if(teamSprite + 1 > 29) {
				p2Teams[3].sprite = flagSprites[teamSprite - 29];
			}
			else
				p2Teams[3].sprite = flagSprites[teamSprite + 1];
			
			if(teamSprite + 2 > 29) {
				p2Teams[4].sprite = flagSprites[teamSprite - 28];
			}
			else
				p2Teams[4].sprite = flagSprites[teamSprite + 2];
			
			//special gauge points
			skill[1].sprite = skillSprites[skillInt - 1];
			
			// As for side one, p2Team must be stored before CheckIfLocked reads it.
			p2Team = teamSprite;
			
			if(roadJersey)
				road[1].sprite = roadSprites[1];
			else
				road[1].sprite = roadSprites[0];
		}
		
		//scroller unlocked?
		SetMenuTeamSprites(teamSprite, team, roadJersey);
		// Order matters: the body and head are redrawn with the new team first, then locks are
		// checked against the p1Team or p2Team just stored.
		CheckIfLocked(teamSprite, team);
	}

	//for main menu unlocked team characters
	public void SetMenuTeamSprites(int teamSprite, int team, bool roadJersey) {
		// -1 means redraw the stored selection for that side; any side other than 0 falls back to
		// p2Team.
		if(teamSprite == -1) {
			if(team == 0) {
				teamSprite = p1Team;
			}
			else {
				teamSprite = p2Team;
			}
		}
		
		if(!roadJersey) {
			menuBody[team].sprite = bodySprites[teamSprite];
		}
		else {
			menuBody[team].sprite = bodySprites[teamSprite + 30];
		}
		
		// The menu preview uses the team's c head in every branch, so its legs come from the c
		// range 4-7.
		if(teamCHead[teamSprite] < asianMax) {
			menuHead[team].sprite = headSprites[teamCHead[teamSprite]];
			menuArm[team].sprite = armSprites[0];
			menuLegs[team].sprite = legSprites[4];
		} else if(teamCHead[teamSprite] < blackMax) {
			menuHead[team].sprite = headSprites[teamCHead[teamSprite]];
			menuArm[team].sprite = armSprites[1];
			menuLegs[team].sprite = legSprites[5];
		} else if(teamCHead[teamSprite] < mulattoMax) {
			menuHead[team].sprite = headSprites[teamCHead[teamSprite]];
			menuArm[team].sprite = armSprites[2];
			menuLegs[team].sprite = legSprites[6];
		} else {
			menuHead[team].sprite = headSprites[teamCHead[teamSprite]];
			menuArm[team].sprite = armSprites[3];
			menuLegs[team].sprite = legSprites[7];
		}
		
	}

	//for host character custom teams
	public void SetMPTeamSprites(int teamSprite) {
		// -1 redraws mpTeam. The body here uses bodySprites[teamSprite] with no road offset.
		if(teamSprite == -1) {
			teamSprite = mpTeam;
		}

		//scroll team choices
		if(teamSprite - 2 < 0) {
			mpTeams[0].sprite = flagSprites[teamSprite + 28];
		} else
			mpTeams[0].sprite = flagSprites[teamSprite - 2];
		
		if(teamSprite - 1 < 0) {
			mpTeams[1].sprite = flagSprites[teamSprite + 29];
		} else
			mpTeams[1].sprite = flagSprites[teamSprite - 1];
		
		mpTeams[2].sprite = flagSprites[teamSprite];
		
		if(teamSprite + 1 > 29) {
			mpTeams[3].sprite = flagSprites[teamSprite - 29];
		} else
			mpTeams[3].sprite = flagSprites[teamSprite + 1];
		
		if(teamSprite + 2 > 29) {
			mpTeams[4].sprite = flagSprites[teamSprite - 28];
		} else
			mpTeams[4].sprite = flagSprites[teamSprite + 2];

		// Stored so a later SetMPTeamSprites(-1) redraws this team.
		mpTeam = teamSprite;
		mpBody.sprite = bodySprites[teamSprite];
		
		if(teamCHead[teamSprite] < asianMax) {
			mpHead.sprite = headSprites[teamCHead[teamSprite]];
			mpArm.sprite = armSprites[0];
			mpLegs.sprite = legSprites[4];
		} else if(teamCHead[teamSprite] < blackMax) {
			mpHead.sprite = headSprites[teamCHead[teamSprite]];
			mpArm.sprite = armSprites[1];
			mpLegs.sprite = legSprites[5];
		} else if(teamCHead[teamSprite] < mulattoMax) {
			mpHead.sprite = headSprites[teamCHead[teamSprite]];
			mpArm.sprite = armSprites[2];
			mpLegs.sprite = legSprites[6];
		} else {
			mpHead.sprite = headSprites[teamCHead[teamSprite]];
			mpArm.sprite = armSprites[3];
			mpLegs.sprite = legSprites[7];
		}
		
		//are teams unlocked?
		CheckIfLockedMP(teamSprite);
	}

	//for custom player teams
	public void CustTeamInfoSwitch(int teamSprite) {
		//scroll team choices
		if(teamSprite - 2 < 0) {
			// Same five-slot wrap-around as the main-menu scrollers, drawn into custTeams.
			custTeams[0].sprite = flagSprites[teamSprite + 28];
		} else
			custTeams[0].sprite = flagSprites[teamSprite - 2];
		
		if(teamSprite - 1 < 0) {
			custTeams[1].sprite = flagSprites[teamSprite + 29];
		} else
			custTeams[1].sprite = flagSprites[teamSprite - 1];
		
		custTeams[2].sprite = flagSprites[teamSprite];
		
		if(teamSprite + 1 > 29) {
			custTeams[3].sprite = flagSprites[teamSprite - 29];
		} else
			custTeams[3].sprite = flagSprites[teamSprite + 1];
		
		if(teamSprite + 2 > 29) {
			custTeams[4].sprite = flagSprites[teamSprite - 28];
		} else
			custTeams[4].sprite = flagSprites[teamSprite + 2];

		// custTeam is stored first because the face labels, SetCustTeamSprites and a later -1 call
		// read it; labels add 1, so head index 0 shows as 1.
		custTeam = teamSprite;
		custPGCurFace.text = "" + (teamPGHead[custTeam] + 1);
		custCCurFace.text = "" + (teamCHead[custTeam] + 1);
		//change the sprites to the current team
		SetCustTeamSprites(teamSprite);
		
		//are teams unlocked?
		CheckIfLockedCust(teamSprite);
	}
	
	//for custom player teams
	public void SetCustTeamSprites(int team) {
		// -1 means redraw custTeam and refresh its face labels; the other callers set the labels
		// themselves before calling.
		if(team == -1) {
			team = custTeam;
			custPGCurFace.text = "" + (teamPGHead[custTeam] + 1);
			custCCurFace.text = "" + (teamCHead[custTeam] + 1);
		}

		// Slots follow the layout noted on custPlayerSprites: both bodies first, then each
		// player's head, arm and legs at paired indexes, pg on even slots and c on odd ones.
		custPlayerSprites[0].sprite = bodySprites[team];
		custPlayerSprites[1].sprite = bodySprites[team];

		//determine head and skin
		if(teamPGHead[team] < asianMax) {
			custPlayerSprites[2].sprite = headSprites[teamPGHead[team]];
			custPlayerSprites[4].sprite = armSprites[0];
			custPlayerSprites[6].sprite = legSprites[0];
		}
		else if(teamPGHead[team] < blackMax) {
			custPlayerSprites[2].sprite = headSprites[teamPGHead[team]];
			custPlayerSprites[4].sprite = armSprites[1];
			custPlayerSprites[6].sprite = legSprites[1];
		} else if(teamPGHead[team] < mulattoMax) {
			custPlayerSprites[2].sprite = headSprites[teamPGHead[team]];
			custPlayerSprites[4].sprite = armSprites[2];
			custPlayerSprites[6].sprite = legSprites[2];
		} else {
			custPlayerSprites[2].sprite = headSprites[teamPGHead[team]];
			custPlayerSprites[4].sprite = armSprites[3];
			custPlayerSprites[6].sprite = legSprites[3];
		}
		
		if(teamCHead[team] < asianMax) {
			custPlayerSprites[3].sprite = headSprites[teamCHead[team]];
			custPlayerSprites[5].sprite = armSprites[0];
			custPlayerSprites[7].sprite = legSprites[4];
		} else if(teamCHead[team] < blackMax) {
			custPlayerSprites[3].sprite = headSprites[teamCHead[team]];
			custPlayerSprites[5].sprite = armSprites[1];
			custPlayerSprites[7].sprite = legSprites[5];
		} else if(teamCHead[team] < mulattoMax) {
			custPlayerSprites[3].sprite = headSprites[teamCHead[team]];
			custPlayerSprites[5].sprite = armSprites[2];
			custPlayerSprites[7].sprite = legSprites[6];
		} else {
			custPlayerSprites[3].sprite = headSprites[teamCHead[team]];
			custPlayerSprites[5].sprite = armSprites[3];
			custPlayerSprites[7].sprite = legSprites[7];
		}
	}

	//for changing custom characters faces
	public void CustFaceSwitch(int player, int team) {
		// player 0 steps the pg head, any other value the c head. The index advances by one and
		// wraps to 0 when the next would reach headSprites.Length; with 30 heads, 29 becomes 0 and
		// the label reads 1. The change is written into teamPGHead or teamCHead, so it remains for
		// every later use of that team until ResetCustPlayers.
		if(player == 0) { //pointguard
			//switch faces
			if(teamPGHead[team] + 1 < headSprites.Length) {
				teamPGHead[team]++;
			} else
				teamPGHead[team] = 0;
			
			custPGCurFace.text = "" + (teamPGHead[team] + 1);
		} else { //center
			//switch faces
			if(teamCHead[team] + 1 < headSprites.Length) {
				teamCHead[team]++;
			} else
				teamCHead[team] = 0;


			custCCurFace.text = "" + (teamCHead[team] + 1);
		}

		//set sprites
		SetCustTeamSprites(team);
	}

	//for changing game's logo when game over
	public void GameOverTextChange(int whoWon) {
		// whoWon 1 shows actionTextSprites[9]; any other value shows [10].
		if(whoWon == 1) {
			logoGO.sprite = actionTextSprites[9];
		} else {
			logoGO.sprite = actionTextSprites[10];
		}
	}

	//for setting locks on the 5 selected teams
	public void CheckIfLocked(int team, int player) {
		// Tint pass: each of the five scroller slots turns grey when the team it shows is locked
		// and white otherwise, using the same wrap-around as MenuTeamInfoSwitch.
		if(player == 0) { //player one
			if(team - 2 < 0) {
				if(teamLocked[team + 28]) {
					p1Teams[0].color = Color.gray;
				} else
					p1Teams[0].color = Color.white;
			}
			else if(teamLocked[team - 2]) {
				p1Teams[0].color = Color.gray;
			} else
				p1Teams[0].color = Color.white;
			
			if(team - 1 < 0) {
				if(teamLocked[team + 29]) {
					p1Teams[1].color = Color.gray;
				} else
					p1Teams[1].color = Color.white;
			}
			else if(teamLocked[team - 1]) {
				p1Teams[1].color = Color.gray;
			} else
				p1Teams[1].color = Color.white;
			
			// The centre slot also toggles the side's lock object; the activeSelf checks skip
			// SetActive when the state already matches.
			if(teamLocked[team]) {

				p1Teams[2].color = Color.gray;
				if(!p1Lock.activeSelf)
					p1Lock.SetActive(true);
			} else {
				p1Teams[2].color = Color.white;
				if(p1Lock.activeSelf)
					p1Lock.SetActive(false);
			}
			
			if(team + 1 > 29) {
				if(teamLocked[team - 29]) {
					p1Teams[3].color = Color.gray;
				} else
					p1Teams[3].color = Color.white;
			}
			else if(teamLocked[team + 1]) {
				p1Teams[3].color = Color.gray;
			} else
				p1Teams[3].color = Color.white;
			
			if(team + 2 > 29) {
				if(teamLocked[team - 28]) {
					p1Teams[4].color = Color.gray;
				} else
					p1Teams[4].color = Color.white;
			}
			else if(teamLocked[team + 2]) {
				p1Teams[4].color = Color.gray;
			} else
				p1Teams[4].color = Color.white;
		} else if(player == 1) { //player two
			if(team - 2 < 0) {
				if(teamLocked[team + 28]) {
					p2Teams[0].color = Color.gray;
				} else
					p2Teams[0].color = Color.white;
			}
			else if(teamLocked[team - 2]) {
				p2Teams[0].color = Color.gray;
			} else
				p2Teams[0].color = Color.white;
			
			if(team - 1 < 0) {
				if(teamLocked[team + 29]) {
					p2Teams[1].color = Color.gray;
				} else
					p2Teams[1].color = Color.white;
			}
			else if(teamLocked[team - 1]) {
				p2Teams[1].color = Color.gray;
			} else
				p2Teams[1].color = Color.white;

			if(teamLocked[team]) {
				p2Teams[2].color = Color.gray;
				if(!p2Lock.activeSelf)
					p2Lock.SetActive(true);
			} else {
				p2Teams[2].color = Color.white;


				if(p2Lock.activeSelf)
					p2Lock.SetActive(false);
			}

			if(team + 1 > 29) {
				if(teamLocked[team - 29]) {
					p2Teams[3].color = Color.gray;
				} else
					p2Teams[3].color = Color.white;
			}
			else if(teamLocked[team + 1]) {
				p2Teams[3].color = Color.gray;
			} else
				p2Teams[3].color = Color.white;
			
			if(team + 2 > 29) {
				if(teamLocked[team - 28]) {
					p2Teams[4].color = Color.gray;
				} else
					p2Teams[4].color = Color.white;
			}
			else if(teamLocked[team + 2]) {
				p2Teams[4].color = Color.gray;
			} else
				p2Teams[4].color = Color.white;
		}

		//reflect changes
		placeLock = false;
		// placeLock follows the stored selection for the calling side, not the team argument; the
		// two agree when called from MenuTeamInfoSwitch, which stores the selection first.
		if(player == 0 && teamLocked[p1Team]) {
			placeLock = true;
		}
		
		if(player == 1 && teamLocked[p2Team]) {
			placeLock = true;
		}
		
		//check if any teams are locked for buy game button
		if(teamLocked[p1Team] || teamLocked[p2Team]) {
			// The button and unPlayable flag consider both sides at once. Example: p1 on an
			// unlocked team and p2 on a locked one still gives sprite 5 and unPlayable true.
			ButtonSwitch(3,5);
			gm.inputMainMenu.unPlayable = true;
		} else {
			ButtonSwitch(3,4);
			gm.inputMainMenu.unPlayable = false;
		}
		
		//determine if lock should be placed
		if(placeLock) {
			// Only the calling side's lock text and reason are shown or hidden, so the other side
			// keeps whatever its last call set.
			if(player == 0) {
				if(!menuLockText[0].gameObject.activeSelf)
					menuLockText[0].gameObject.SetActive(true);

				if(!menuLockReason[0].gameObject.activeSelf)
					menuLockReason[0].gameObject.SetActive(true);

				// Text and reason use the stored team, matching how placeLock was decided.
				PrepareLockText(0, p1Team);
				PrepareLockReason(0, p1Team);
			} else if(player == 1) {
				if(!menuLockText[1].gameObject.activeSelf)
					menuLockText[1].gameObject.SetActive(true);

				if(!menuLockReason[1].gameObject.activeSelf)
					menuLockReason[1].gameObject.SetActive(true);

				PrepareLockText(1, p2Team);
				PrepareLockReason(1, p2Team);
			}
		} else if(player == 0) {
			if(menuLockText[0].gameObject.activeSelf)
				menuLockText[0].gameObject.SetActive(false);

			if(menuLockReason[0].gameObject.activeSelf)
				menuLockReason[0].gameObject.SetActive(false);
		} else if(player == 1) {
			if(menuLockText[1].gameObject.activeSelf)
				menuLockText[1].gameObject.SetActive(false);

			if(menuLockReason[1].gameObject.activeSelf)
				menuLockReason[1].gameObject.SetActive(false);
		}
	}

	//main menu - locked teams text
	private void PrepareLockText(int player, int team) {
		//teams unlocked by wins show the wins still needed
		if(team == 2 || team == 26 || team == 13 || team == 10 || team == 29 || team == 12 || team == 0) {
			// These seven teams are the ones DetermineIfTeamsAreLocked unlocks from gm.stats[0],
			// so the label shows the remaining gap. Example: threshold 10 with 4 counted shows 6.
			// Every other team shows its threshold unchanged.
			int tempLockText = lockText[team] - gm.stats[0];
			menuLockText[player].text = tempLockText.ToString();
		} else 
			menuLockText[player].text = lockText[team].ToString();
	}

	//main menu - locked teams sprite
	private void PrepareLockReason(int player, int team) {
		// lockReasonSprites is indexed by team, so it needs one entry for each team that can be
		// shown locked.
		menuLockReason[player].sprite = lockReasonSprites[team];
	}

	//for resetting all the custom players (used at the end of the game)
	public void ResetCustPlayers() {
		// Writes a fixed head pair back for all 30 teams, undoing any CustFaceSwitch changes; each
		// value must stay below headSprites.Length to be drawn.
		teamPGHead[0] = 11;
		teamCHead[0] = 2;

		teamPGHead[1] = 17;
		teamCHead[1] = 8;
		
		teamPGHead[2] = 9;
		teamCHead[2] = 26;
		
		teamPGHead[3] = 0;
		teamCHead[3] = 4;
		
		teamPGHead[4] = 12;
		teamCHead[4] = 13;
		
		teamPGHead[5] = 5;
		teamCHead[5] = 21;
		
		teamPGHead[6] = 18;
		teamCHead[6] = 25;
		
		teamPGHead[7] = 12;
		teamCHead[7] = 8;
		
		teamPGHead[8] = 2;
		teamCHead[8] = 5;
		
		teamPGHead[9] = 22;
		teamCHead[9] = 2;
		
		teamPGHead[10] = 6;
		teamCHead[10] = 9;
		
		teamPGHead[11] = 16;
		teamCHead[11] = 9;
		
		teamPGHead[12] = 9;
		teamCHead[12] = 23;
		
		teamPGHead[13] = 11;
		teamCHead[13] = 1;
		
		teamPGHead[14] = 12;
		teamCHead[14] = 27;
		
		teamPGHead[15] = 3;
		teamCHead[15] = 2;
		
		teamPGHead[16] = 7;
		teamCHead[16] = 15;
		
		teamPGHead[17] = 11;
		teamCHead[17] = 7;
		
		teamPGHead[18] = 9;
		teamCHead[18] = 14;
		
		teamPGHead[19] = 1;
		teamCHead[19] = 19;
		
		teamPGHead[20] = 15;
		teamCHead[20] = 3;
		
		teamPGHead[21] = 7;
		teamCHead[21] = 26;
		
		teamPGHead[22] = 9;
		teamCHead[22] = 10;
		
		teamPGHead[23] = 9;
		teamCHead[23] = 18;
		
		teamPGHead[24] = 11;
		teamCHead[24] = 28;
		
		teamPGHead[25] = 7;
		teamCHead[25] = 5;
		
		teamPGHead[26] = 24;
		teamCHead[26] = 16;
		
		teamPGHead[27] = 20;
		teamCHead[27] = 7;
		
		teamPGHead[28] = 7;
		teamCHead[28] = 28;
		
		teamPGHead[29] = 9;
		teamCHead[29] = 29;
	}

	//for CUSTOM CHARACTERS: will know if two selected teams or teams are locked
	//CHARACTERS
	public void CheckIfLockedCust(int team) {
		// Same five-slot tint and centre lock toggle as CheckIfLocked, for the custom-player
		// scroller; it uses the team argument throughout and has no button or input flag to
		// update.
		if(team - 2 < 0) {
			if(teamLocked[team + 28]) {
				custTeams[0].color = Color.gray;
			} else
				custTeams[0].color = Color.white;
		}
		else if(teamLocked[team - 2]) {
			custTeams[0].color = Color.gray;
		} else
			custTeams[0].color = Color.white;
		
		if(team - 1 < 0) {
			if(teamLocked[team + 29]) {
				custTeams[1].color = Color.gray;
			} else
				custTeams[1].color = Color.white;
		}
		else if(teamLocked[team - 1]) {
			custTeams[1].color = Color.gray;
		} else
			custTeams[1].color = Color.white;
		
		if(teamLocked[team]) {
			custTeams[2].color = Color.gray;
			if(!custLock.activeSelf)
				custLock.SetActive(true);
		} else {
			custTeams[2].color = Color.white;
			if(custLock.activeSelf)
				custLock.SetActive(false);
		}
		
		if(team + 1 > 29) {
			if(teamLocked[team - 29]) {
				custTeams[3].color = Color.gray;
			} else
				custTeams[3].color = Color.white;
		}
		else if(teamLocked[team + 1]) {
			custTeams[3].color = Color.gray;
		} else
			custTeams[3].color = Color.white;
		
		if(team + 2 > 29) {
			if(teamLocked[team - 28]) {
				custTeams[4].color = Color.gray;
			} else
				custTeams[4].color = Color.white;
		}
		else if(teamLocked[team + 2]) {
			custTeams[4].color = Color.gray;
		} else
			custTeams[4].color = Color.white;
			
		//reflect changes
		placeLock = false;
		// Here placeLock is simply teamLocked[team].
		if(teamLocked[team]) {
			placeLock = true;
		}
		
		//determine if lock should be placed
		if(placeLock) {
			if(!custLockText.gameObject.activeSelf)
				custLockText.gameObject.SetActive(true);
			
			if(!custLockReason.gameObject.activeSelf)
				custLockReason.gameObject.SetActive(true);
			
			// Lock text follows the same seven-team gap rule as the main menu.
			PrepareLockTextCust(team);
			PrepareLockReasonCust(team);
		} else {
			if(custLockText.gameObject.activeSelf)
				custLockText.gameObject.SetActive(false);
			
			if(custLockReason.gameObject.activeSelf)
				custLockReason.gameObject.SetActive(false);
		}
	}

	//for HOST CUSTOM TEAMS: will know if two selected teams or teams are locked
	//MP TEAMS
	public void CheckIfLockedMP(int team) {
		// Same as CheckIfLockedCust, but for the host scroller and its mp lock objects.
		if(team - 2 < 0) {
			if(teamLocked[team + 28]) {
				mpTeams[0].color = Color.gray;
			} else
				mpTeams[0].color = Color.white;
		}
		else if(teamLocked[team - 2]) {
			mpTeams[0].color = Color.gray;
		} else
			mpTeams[0].color = Color.white;
		
		if(team - 1 < 0) {
			if(teamLocked[team + 29]) {
				mpTeams[1].color = Color.gray;
			} else
				mpTeams[1].color = Color.white;
		}
		else if(teamLocked[team - 1]) {
			mpTeams[1].color = Color.gray;
		} else
			mpTeams[1].color = Color.white;
		
		if(teamLocked[team]) {

			mpTeams[2].color = Color.gray;
			if(!mpLock.activeSelf)
				mpLock.SetActive(true);
		} else {
			mpTeams[2].color = Color.white;
			if(mpLock.activeSelf)
				mpLock.SetActive(false);
		}
		
		if(team + 1 > 29) {
			if(teamLocked[team - 29]) {
				mpTeams[3].color = Color.gray;
			} else
				mpTeams[3].color = Color.white;
		}
		else if(teamLocked[team + 1]) {
			mpTeams[3].color = Color.gray;
		} else
			mpTeams[3].color = Color.white;
		
		if(team + 2 > 29) {
			if(teamLocked[team - 28]) {
				mpTeams[4].color = Color.gray;
			} else
				mpTeams[4].color = Color.white;
		}
		else if(teamLocked[team + 2]) {
			mpTeams[4].color = Color.gray;
		} else
			mpTeams[4].color = Color.white;
		
		//reflect changes
		placeLock = false;
		if(teamLocked[team]) {
			placeLock = true;
		}
		
		//determine if lock should be placed
		if(placeLock) {
			if(!mpLockText.gameObject.activeSelf)
				mpLockText.gameObject.SetActive(true);
			
			if(!mpLockReason.gameObject.activeSelf)
				mpLockReason.gameObject.SetActive(true);
			
			PrepareLockTextMP(team);
			PrepareLockReasonMP(team);
		} else {
			if(mpLockText.gameObject.activeSelf)
				mpLockText.gameObject.SetActive(false);
			
			if(mpLockReason.gameObject.activeSelf)
				mpLockReason.gameObject.SetActive(false);
		}
	}
	
	//custom players - locked teams text
	private void PrepareLockTextCust(int team) {
		//teams unlocked by wins show the wins still needed
		if(team == 2 || team == 26 || team == 13 || team == 10 || team == 29 || team == 12 || team == 0) {
			// Same gap rule as PrepareLockText, written to the single custom-player label.
			int tempLockText = lockText[team] - gm.stats[0];
			custLockText.text = tempLockText.ToString();
		} else 
			custLockText.text = lockText[team].ToString();
	}
	
	//custom players - locked teams sprite
	private void PrepareLockReasonCust(int team) {
		custLockReason.sprite = lockReasonSprites[team];
	}

	//host custom teams - locked teams text
	private void PrepareLockTextMP(int team) {
		//teams unlocked by wins show the wins still needed
		if(team == 2 || team == 26 || team == 13 || team == 10 || team == 29 || team == 12 || team == 0) {
			// Same gap rule as PrepareLockText, written to the host-team label.
			int tempLockText = lockText[team] - gm.stats[0];
			mpLockText.text = tempLockText.ToString();
		} else 
			mpLockText.text = lockText[team].ToString();
	}
	
	//host custom teams - locked teams sprite
	private void PrepareLockReasonMP(int team) {
		mpLockReason.sprite = lockReasonSprites[team];
	}

	//determine if teams are locked
	public void DetermineIfTeamsAreLocked() {
		//wins
		if(gm.stats[0] >= lockText[2]) { teamLocked[2] = false; } else { teamLocked[2] =  true; }
		// Each team in this group unlocks once gm.stats[0] reaches its lockText threshold and
		// locks again if the stat is below it; with threshold 5, a count of 5 unlocks and 4 keeps
		// it locked. Only the 15 teams listed in this method are written; the others keep their
		// current flag.
		if(gm.stats[0] >= lockText[26]) { teamLocked[26] = false; } else { teamLocked[26] =  true; }
		if(gm.stats[0] >= lockText[13]) { teamLocked[13] = false; } else { teamLocked[13] =  true; }
		if(gm.stats[0] >= lockText[10]) { teamLocked[10] = false; } else { teamLocked[10] =  true; }
		if(gm.stats[0] >= lockText[29]) { teamLocked[29] = false; } else { teamLocked[29] =  true; }
		if(gm.stats[0] >= lockText[12]) { teamLocked[12] = false; } else { teamLocked[12] =  true; }
		if(gm.stats[0] >= lockText[0]) { teamLocked[0] = false; } else { teamLocked[0] =  true; }
		
		//grand slam
		if(gm.stats[1] >= lockText[19]) { teamLocked[19] = false; } else { teamLocked[19] =  true; }
		// Same rule for this group, compared against gm.stats[1].
		if(gm.stats[1] >= lockText[23]) { teamLocked[23] = false; } else { teamLocked[23] =  true; }
		if(gm.stats[1] >= lockText[6]) { teamLocked[6] = false; } else { teamLocked[6] =  true; }
		if(gm.stats[1] >= lockText[4]) { teamLocked[4] = false; } else { teamLocked[4] =  true; }
		if(gm.stats[1] >= lockText[14]) { teamLocked[14] = false; } else { teamLocked[14] =  true; }

		//exhibition
		if(gm.stats[2] >= lockText[15]) { teamLocked[15] = false; } else { teamLocked[15] =  true; }
		// Same rule for this group, compared against gm.stats[2].
		if(gm.stats[2] >= lockText[24]) { teamLocked[24] = false; } else { teamLocked[24] =  true; }
		if(gm.stats[2] >= lockText[9]) { teamLocked[9] = false; } else { teamLocked[9] =  true; }
	}

	//random intro for power up
	public void RandomIntro() {
		// Random.Range with int arguments excludes the maximum, so each side gets a team from 0 to
		// 29. Side one shows that team's home body with its c head; side two shows the road body
		// (index + 30) with its pg head.
		int tempP1Intro = Random.Range(0,30);
		int tempP2Intro = Random.Range(0,30);
		
		introP1[1].sprite = bodySprites[tempP1Intro];
		introP2[1].sprite = bodySprites[tempP2Intro + 30];
		
		// Tiers as elsewhere: c legs 4-7 for side one here, pg legs 0-3 for side two below.
		if(teamCHead[tempP1Intro] < asianMax) {
			introP1[0].sprite = headSprites[teamCHead[tempP1Intro]];
			introP1[2].sprite = armSprites[0];
			introP1[3].sprite = legSprites[4];
		} else if(teamCHead[tempP1Intro] < blackMax) {
			introP1[0].sprite = headSprites[teamCHead[tempP1Intro]];
			introP1[2].sprite = armSprites[1];
			introP1[3].sprite = legSprites[5];
		} else if(teamCHead[tempP1Intro] < mulattoMax) {
			introP1[0].sprite = headSprites[teamCHead[tempP1Intro]];
			introP1[2].sprite = armSprites[2];
			introP1[3].sprite = legSprites[6];
		} else {
			introP1[0].sprite = headSprites[teamCHead[tempP1Intro]];
			introP1[2].sprite = armSprites[3];
			introP1[3].sprite = legSprites[7];
		}
		
		if(teamPGHead[tempP2Intro] < asianMax) {
			introP2[0].sprite = headSprites[teamPGHead[tempP2Intro]];
			introP2[2].sprite = armSprites[0];
			introP2[3].sprite = legSprites[0];
		} else if(teamPGHead[tempP2Intro] < blackMax) {
			introP2[0].sprite = headSprites[teamPGHead[tempP2Intro]];
			introP2[2].sprite = armSprites[1];
			introP2[3].sprite = legSprites[1];
		} else if(teamPGHead[tempP2Intro] < mulattoMax) {
			introP2[0].sprite = headSprites[teamPGHead[tempP2Intro]];
			introP2[2].sprite = armSprites[2];
			introP2[3].sprite = legSprites[2];
		} else {
			introP2[0].sprite = headSprites[teamPGHead[tempP2Intro]];
			introP2[2].sprite = armSprites[3];
			introP2[3].sprite = legSprites[3];
		}
	}
}
