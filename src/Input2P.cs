/*
 * Each frame, every touch is raycast at its screen point and routed, by the button collider it
 * lands on, to the shared controls on GameMaster. A new press on the P1 or P2 button starts that
 * player's jump and records the finger, while lifting it over the button or sliding it off resets
 * the jump. The menu and replay buttons act only on a new press, and the Escape key pauses.
 * ResetStates clears both recorded fingers.
 */
using UnityEngine;

public class Input2P : MonoBehaviour {
	//links
	GameMaster gm;
	
	//local gameobjects
	private Transform p1Btn;
	private Transform p2Btn;
	private Transform menuBtn;
	private Transform everyplayBtn;
	private Transform replayResumeBtn;
	
	//misc
	private int p1BtnTouch = -1; 
	/// <summary>
	/// Holds the fingerId pressing the P2 button, or -1 when no finger is recorded.
	/// </summary>
	private int p2BtnTouch = -1; 
	
	private RaycastHit2D hit;
	
	void Awake () {
		gm = GetComponent <GameMaster>();
		
		// GameObject.Find only returns active objects, so all five buttons must be active when
		// Awake runs or the .transform access throws.
		p1Btn = GameObject.Find ("P1Btn").transform;
		p2Btn = GameObject.Find ("P2Btn").transform;
		menuBtn = GameObject.Find ("MenuBtn").transform;
		everyplayBtn = GameObject.Find ("EveryplayBtn").transform;
		replayResumeBtn = GameObject.Find ("ReplayResumeBtn").transform;
	}
	
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) { 
			gm.controls.PauseGame(); 
		}
		
		//control input loop
		for (int i = 0; i < Input.touches.Length; i++)
		{			
			//touch raycast
			hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint(Input.touches[i].position), Vector2.zero);	
			
			// A raycast with a zero direction tests only the touch point, and a miss leaves
			// hit.transform null, which sends the touch to the final else branch.
			if (hit.transform == p1Btn)
			{
				//P1 button down
				if (Input.GetTouch(i).phase == TouchPhase.Began){		
					if (gm.controls.p1BtnTimer <= 0){ //double tap check 
						p1BtnTouch = Input.GetTouch(i).fingerId; 
						gm.controls.DoubleJump (1); 
					}
				//P1 button up
				} else if (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled) {
					p1BtnTouch = -1; 
					gm.controls.ResetJump (1); 
				}
				
			} else if (hit.transform == p2Btn)
			{
				//P2 button down
				if (Input.GetTouch(i).phase == TouchPhase.Began){		
					// A press counts only once the P2 timer has run out; otherwise the finger is
					// not recorded and the jump is not started.
					if (gm.controls.p2BtnTimer <= 0){  //double tap check 
						p2BtnTouch = Input.GetTouch(i).fingerId; 
						gm.controls.DoubleJump (2); 
					} 			
				//P2 button up
				} else if (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled) {
					p2BtnTouch = -1; 
					gm.controls.ResetJump (2); 
				}
			} else if (hit.transform == menuBtn)
			{	
				if (Input.GetTouch(i).phase == TouchPhase.Began){
					gm.controls.PauseGame(); 
				}
			} else if (hit.transform == everyplayBtn)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began){					
					gm.controls.OpenReplay(); 
				}
			} else if (hit.transform == replayResumeBtn)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began){					
					gm.controls.CloseReplay(); 
				}
			} else {
				//generic cancel touch action
				if (p1BtnTouch == Input.touches[i].fingerId){ 
					p1BtnTouch = -1; 
					gm.controls.ResetJump (1); 
				} else if (p2BtnTouch == Input.touches[i].fingerId){ 
					p2BtnTouch = -1; 
					gm.controls.ResetJump (2); 
				}
			}
		}
	}

    //resets all memorized inputs when you switch modes, etc
    public void ResetStates() {
        // Both jumps are reset along with the fingers, so a finger still held across a mode change
        // cannot release a jump later.
        p1BtnTouch = -1;
        gm.controls.ResetJump(1);
        p2BtnTouch = -1;
        gm.controls.ResetJump(2);
    }
} 
