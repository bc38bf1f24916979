/*
 * Routes touches on the in-game pause menu and game-over screen to the shared controls. Only a new
 * press triggers resume, rematch, quit or the replay, and the Escape key goes to
 * quit-to-main-menu. Show and hide methods toggle the pause menu and game-over objects held by
 * GameMaster.
 */
using UnityEngine;

public class InputGameMenu : MonoBehaviour {
	//links
	GameMaster gm;
	
	//local gameobjects
	private Transform resumeBtn;
	private Transform rematchBtn;
	private Transform quitGameBtn;
	private Transform rematchBtnGO;
	private Transform quitGameBtnGO;
	private Transform everyplayBtnGO;
	
	private RaycastHit2D hit;
	
	void Awake () {
		gm = GetComponent <GameMaster>();
		
		resumeBtn = GameObject.Find ("ResumeBtn").transform;
		rematchBtn = GameObject.Find ("RematchBtn").transform;
		quitGameBtn = GameObject.Find ("QuitGameBtn").transform;
		rematchBtnGO = GameObject.Find ("RematchBtnGO").transform;
		quitGameBtnGO = GameObject.Find ("QuitGameBtnGO").transform;
		everyplayBtnGO = GameObject.Find ("EveryplayBtn").transform;
	}
	
	void Update () {		
		//Hardware ESC button
		if (Input.GetKeyDown (KeyCode.Escape)) { 
			gm.controls.GotoQuitToMainMenu(); 
		}		
		
		//control input loop
		for (int i = 0; i < Input.touches.Length; i++)
		{			
			//touch raycast
			hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint(Input.touches[i].position), Vector2.zero);	

			// Only TouchPhase.Began acts, so holding a finger on a button triggers its action
			// once.
			if (hit.transform == resumeBtn)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began){
					gm.controls.ResumeGame();
				}
			} else if (hit.transform == rematchBtn || hit.transform == rematchBtnGO)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began){
					gm.controls.Rematch(); 
				}
			} else if (hit.transform == quitGameBtn || hit.transform == quitGameBtnGO)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began){
					gm.controls.GotoQuitToMainMenu(); 
				}
			} else if (hit.transform == everyplayBtnGO)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began){
					gm.controls.OpenReplay(); 
				}
			}
		}
	} 
	
	public void ShowMenu (){
		//ingame menu
		gm.gameMenu.SetActive(true);
	}
	
	public void HideMenu (){
		//ingame menu
		gm.gameMenu.SetActive(false);
	}
	
	public void ShowGameOver(){
		gm.gameOver.SetActive(true);
	}
	
	public void HideGameOver(){
		gm.gameOver.SetActive(false); 
	}
} 
