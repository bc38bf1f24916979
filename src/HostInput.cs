/*
 * Host counterpart of the client input reader. Each frame it raycasts every touch against the P1
 * jump, menu, quit and resume buttons and passes presses to HostControls. A jump press is ignored
 * while gm.controls.p1BtnTimer is above zero. The pressing finger is tracked, so sliding it off
 * the buttons releases the jump.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HostInput : MonoBehaviour
{
	private GameMaster gm;
	private HostControls controls;

	private Transform p1Btn;
	private Transform menuBtn;
	private Transform quitGameBtn;
	private Transform resumeBtn;
	private Transform quitGameBtnGO;

	/// <summary>
	/// Finger ID of the touch holding the jump button, or -1 when none.
	/// </summary>
	private int p1BtnTouch = -1;

	RaycastHit2D hit;

	void Awake()
	{
		gm = GameObject.Find("GameMaster").GetComponent<GameMaster>();
    controls = GameObject.Find("GameMaster").GetComponent<HostControls>();
    quitGameBtn = GameObject.Find("QuitGameBtn").transform;
    resumeBtn = GameObject.Find("ResumeBtn").transform;
    quitGameBtnGO = GameObject.Find("QuitGameBtnGO").transform;
		p1Btn = GameObject.Find("P1Btn").transform;
		menuBtn = GameObject.Find("MenuBtn").transform;
	}
	 void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) == true)
		{
			controls.PauseGame();
		}

		for(int i = 0; i < Input.touchCount; i++)
		{
			hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.touches[i].position), Vector2.zero);

			if(hit.transform == p1Btn)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began)
	        	{
	            	// The cooldown is read from the shared Controls component rather than kept in
	            	// this class.
	            	if(gm.controls.p1BtnTimer <= 0)
	            	{
						p1BtnTouch = Input.GetTouch(i).fingerId;
						controls.Jump();	
					}
	        	}
	        	else if (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled)
	        	{
	        		p1BtnTouch = -1;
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
			else if(p1BtnTouch == Input.touches[i].fingerId)
			{
				p1BtnTouch = -1;
        		controls.ResetJump();
			}
		}
	}
}
