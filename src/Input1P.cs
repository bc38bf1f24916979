using UnityEngine;

/// <summary>
/// Touch input for one human on P1Btn and the menu buttons; it also plays player 2 as the computer,
/// in a press-and-release cycle.
/// </summary>
public class Input1P : MonoBehaviour {
	//links
	GameMaster gm;
	
	//local gameobjects
	private Transform p1Btn; 
	private Transform menuBtn;
	private Transform everyplayBtn;
	private Transform replayResumeBtn;
	
	//misc
	private int p1BtnTouch = -1; 
	/// <summary>
	/// cpuWait counts down to a press, then cpuDur counts down to the release; cpuDur is only read
	/// once cpuWait is no longer positive.
	/// </summary>
	public bool cpuAlive; 
	private float cpuWait; 
	private float cpuDur; 
	
	private RaycastHit2D hit;
	
	void Awake () {
		gm = GetComponent <GameMaster>();
		
		p1Btn = GameObject.Find ("P1Btn").transform;
		menuBtn = GameObject.Find ("MenuBtn").transform;
		everyplayBtn = GameObject.Find ("EveryplayBtn").transform;
		replayResumeBtn = GameObject.Find ("ReplayResumeBtn").transform;
        
        cpuWait = Random.Range(0.75f, 1.25f);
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
			
			// With Vector2.zero the ray only tests the point under the finger; a touch on nothing
			// leaves hit.transform null and falls to the cancel branch.
			if (hit.transform == p1Btn)
			{
				//P1 button down
				if (Input.GetTouch(i).phase == TouchPhase.Began){		
					// A press during the double-tap window is dropped and the finger is not
					// recorded.
					if (gm.controls.p1BtnTimer <= 0){ //double tap check 
						p1BtnTouch = Input.GetTouch(i).fingerId; 
						gm.controls.DoubleJump (1); 
					}
				//P1 button up
				} else if (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled) {
					p1BtnTouch = -1; 
					gm.controls.ResetJump (1); 
					
					//sluggish input fix
                    if (gm.controls.bBallPoss < 3 && gm.controls.bBallPoss > 0) { WarnAboutShot(); }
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
					
					//sluggish input fix
                    if (gm.controls.bBallPoss < 3 && gm.controls.bBallPoss > 0) { WarnAboutShot(); }
				}
			}
		}
		
        //cpu jump timer
        if (cpuAlive) {
            if (cpuWait > 0) { //time before jump
                cpuWait -= Time.deltaTime;
                if (cpuWait <= 0) {
                    //up duration
                    if (gm.controls.bBallPoss == 0) { //regular
                        cpuDur = Random.Range(0.7f, 0.9f);
                    } else if (gm.controls.bBallPoss == 1 || gm.controls.bBallPoss == 2) { //steal
                        cpuDur = Random.Range(0.2f, 0.5f);
                    } else if (gm.controls.curGameTime < 4) { //blocks in last 4 sec
                        cpuDur = 0.3f;
                    } else {
                        cpuDur = Random.Range(0.4f, 0.8f);
                    }
                    gm.controls.DoubleJump(2);
                }
            } else if (cpuDur > 0) { //time before jump to release
                cpuDur -= Time.deltaTime;
                if (cpuDur <= 0) {
                    //down wait
                    if (gm.controls.bBallPoss == 0) { //regular
                        cpuWait = Random.Range(0.4f, 0.8f);
                    } else if (gm.controls.bBallPoss == 1 || gm.controls.bBallPoss == 2) { //steal
                        cpuWait = Random.Range(0.2f, 0.6f);
                    } else if (gm.controls.curGameTime < 4) {
                        cpuWait = 0.2f;
                    } else {
                        cpuWait = Random.Range(0.3f, 0.8f);
                    }
                    gm.controls.ResetJump(2);
                }
            }
        }
	}

    //resets all memorized inputs when you switch modes, etc
    public void ResetStates() {
        p1BtnTouch = -1;
        gm.controls.ResetJump(1);
        gm.controls.ResetJump(2);
    }
    
    public void TipOff() {
        gm.controls.ResetJump(2);
        cpuAlive = true;
        cpuWait = 5f; //just won't activate until ball released
    }
    
    public void ReceivedBall() {
        cpuWait = 0; //starts countdown to jump in the next update
        // With cpuWait at 0 the cycle goes straight to the release phase: about 0.1 s later
        // ResetJump(2) runs and a new wait is drawn.
        cpuDur = 0.1f;
    }
    
    //cpu has a little extra time to react to a human input on P1 button
    void WarnAboutShot() {
        // Only acts in the wait phase, so a warning while the computer is already holding is
        // ignored; otherwise it jumps at once for 0.5 to 1 s.
        if (cpuWait > 0) { 
            cpuWait = 0;
            cpuDur = Random.Range(0.5f, 1f);
            gm.controls.DoubleJump(2);
        }
    }
    
    public void ReadyForTipOff(int direction) { //direction: 0 neutral, 1 away, 2 towards
	    gm.controls.ResetJump(2); //reset first jump, always
        
        if (!cpuAlive) { cpuAlive = true; }
        
        if (direction == 0) {
            cpuWait = Random.Range(0.15f, 0.35f); //neutral
        } else if (direction == 1) {
            cpuWait = 0.3f;
        } else if (direction == 2) {
            cpuWait = 0.2f; //earlier jump for forward presses
        }
    }
} 
