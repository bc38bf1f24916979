/*
 * Reads the client player's touch and Escape input each frame and forwards it to ClientControls to
 * jump, pause, resume or leave. Every touch is raycast at its screen point, and the button under
 * it picks the action. The jump button has a half-second cooldown. A red overlay shrinks to zero
 * on each accepted press and grows back to full height while the button is released. The finger
 * that pressed jump is remembered, so sliding it off the buttons still releases the jump.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ClientInput : MonoBehaviour
{
	private GameMaster gm;
	private ClientControls controls;
	private bool btnDown = false;

	/// <summary>
	/// Finger ID of the touch holding the jump button, or -1 when none, so a release is caught even
	/// after the finger leaves the button.
	/// </summary>
	private int p2BtnTouch = -1;
	private Transform p2Btn;
	private Transform p2BtnOverlay;
	private Transform menuBtn;
	private Transform quitGameBtn;
	private Transform resumeBtn;
	private Transform quitGameBtnGO;

	/// <summary>
	/// Seconds left before another jump press is accepted; set to 0.5 on each accepted press and
	/// counted down here.
	/// </summary>
	float p2BtnTimer;

	/// <summary>
	/// Overlay fill from 0 to 1, used as its vertical scale; it grows at 2 per second only while
	/// btnDown is false, so a press released at once is back at 0.5 a quarter second later and full
	/// after half a second.
	/// </summary>
	float overlayTimer;

	RaycastHit2D hit;

	void Awake()
	{
		gm = GameObject.Find("GameMaster").GetComponent<GameMaster>();
    controls = GameObject.Find("GameMaster").GetComponent<ClientControls>();
		p2Btn = GameObject.Find("P2Btn").transform;
    p2BtnOverlay = GameObject.Find("RedOverlay").transform;
    menuBtn = GameObject.Find("MenuBtn").transform;
    quitGameBtn = GameObject.Find("QuitGameBtn").transform;
    resumeBtn = GameObject.Find("ResumeBtn").transform;
    quitGameBtnGO = GameObject.Find("QuitGameBtnGO").transform;
	}
	 void Update()
	{
		if (p2BtnTimer > 0)
		{
			p2BtnTimer -= Time.deltaTime;
		}
		
		// Once the fill reaches 1 the scale is no longer rewritten.
		if(overlayTimer < 1)
		{
			if(btnDown == false)
			{
				overlayTimer += 2 * Time.deltaTime;
				
				if(overlayTimer > 1)
				{
					overlayTimer = 1;
				}
			}
			
			p2BtnOverlay.localScale = new Vector2(1, overlayTimer);
		}
		
		if(Input.GetKeyDown(KeyCode.Escape) == true)
		{
			controls.PauseGame();
		}
		
		for(int i = 0; i < Input.touchCount; i++)
		{
			// A zero direction makes the raycast test only the point under the touch, so hit names
			// the collider there or has no transform.
			hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.touches[i].position), Vector2.zero);

			if(hit.transform == p2Btn)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began)
	        	{
	            	// Presses during the cooldown are ignored entirely: no sprite change, overlay
	            	// reset or jump.
	            	if(p2BtnTimer <= 0)
					{
						p2BtnTouch = Input.GetTouch(i).fingerId;
						p2BtnTimer = 0.5f;
						overlayTimer = 0;
						p2BtnOverlay.localScale = new Vector2(1, overlayTimer);
						btnDown = true;
						gm.spriteMaster.ButtonSwitch(1, 3);
            			controls.DoubleJump();	
					}
	        	}
	        	else if (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled)
	        	{
	        		p2BtnTouch = -1;
	        		btnDown = false;
					gm.spriteMaster.ButtonSwitch(1, 2);
	        		controls.ResetJump();
	        	}
			}
			else if(hit.transform == menuBtn)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began)
	        	{
	        		controls.PauseGame();
	        	}
			}
			else if(hit.transform == quitGameBtn)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began)
	        	{
	        		controls.PlayerLeaveGame();
	        	}
			}
			else if(hit.transform == resumeBtn)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began)
	        	{
	        		controls.ResumeGame();
	        	}
			}
      else if(hit.transform == quitGameBtnGO)
      {
        if (Input.GetTouch(i).phase == TouchPhase.Began)
        {
          controls.PlayerLeaveGame();
        }
      }
	        else if(p2BtnTouch == Input.touches[i].fingerId)
			{
				p2BtnTouch = -1;
        		controls.ResetJump();
        		btnDown = false;
				gm.spriteMaster.ButtonSwitch(1, 2);
			}
		}
	}
}
