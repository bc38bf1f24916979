/*
 * Runs on the host and applies the client's compact byte messages to the two player-2 characters,
 * each made of a body ("Legs") and a swinging arm; it also handles the host's jump, pause, resume
 * and leave actions. UpdatePositions decodes each message through MPFunctions. A rise or fall in
 * an arm's angle sets that arm's rotating flag and moves its shooting state along, which can call
 * Controls.Shoot. FixedUpdate then swings each arm up toward 180 degrees or back toward 0 at a
 * fixed speed, according to those flags. Body positions close to the host's are applied; when
 * either body is too far off, the host sends its own state back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HostControls : MonoBehaviour
{
	private GameMaster gm;
	private Controls controls;
	private MPFunctions mpFunc;

	private Transform p1Btn;
	private Transform menuBtn;
	
	Transform trP2pgA;
	public Transform trP2pgB;
	Rigidbody2D rbP2pgA;
	Rigidbody2D rbP2pgB;
	BoxCollider2D collP2pgA;
	/// <summary>
	/// Shooting state of the guard's arm, advanced only while controls.bBallPoss is 3: lowering
	/// moves 1 to 2, raising moves 2 to 3, and lowering at 3 fires the shot and resets to 0.
	/// </summary>
	public int p2PGAWillShoot;
	Vector3 rot = Vector3.zero;

	Transform p2pgDunkerParent;
	GameObject p2pgDunkParent;

	public Rigidbody2D[] p2pgDunker = new Rigidbody2D[3];

	Transform trP2cA;
	public Transform trP2cB;
	Rigidbody2D rbP2cA;
	Rigidbody2D rbP2cB;
	BoxCollider2D collP2cA;
	/// <summary>
	/// Same state machine for the center's arm, driven only while controls.bBallPoss is 4.
	/// </summary>
	public int p2CAWillShoot;
	
	Transform p2cDunkerParent;
	GameObject p2cDunkParent;

	public Rigidbody2D[] p2cDunker = new Rigidbody2D[3];

	Transform p2pgParent;
	Transform p2pgHand;
	Transform p2cParent;
	Transform p2cHand;

	/// <summary>
	/// Degrees per second, written directly to the arm Rigidbody2D's angularVelocity.
	/// </summary>
	float armRotSpeed = 600;

	public bool p2PGARotating;
	public bool p2CARotating;

	/// <summary>
	/// Last decoded arm angle from the client; the next angle is compared with it to tell raising
	/// from lowering.
	/// </summary>
	float lastP2PGARotZ;
	float lastP2CARotZ;

	Vector2 pos;
	Vector2 vel;

	Vector3 eulers;

	byte myMessageOrder;
	/// <summary>
	/// Sequence number sent with each host correction; as a byte it wraps from 255 to 0 on
	/// increment.
	/// </summary>
	byte myCorrMessageOrder = 0;
	/// <summary>
	/// Sequence number of the last accepted client message.
	/// </summary>
	byte oppMessageOrder;

	public bool gameEnded;

	TextMesh tempText;

	void Awake()
	{
		gm = GetComponent<GameMaster>();
		controls = GetComponent<Controls>();
		mpFunc = GetComponent<MPFunctions>();
		p1Btn = GameObject.Find("P1Btn").transform;

		menuBtn = GameObject.Find("MenuBtn").transform;
		
		trP2pgA = GameObject.Find("P2PGArm").transform;
		trP2pgB = GameObject.Find("P2PGLegs").transform;
		rbP2pgA = trP2pgA.GetComponent<Rigidbody2D>();
		rbP2pgB = trP2pgB.GetComponent<Rigidbody2D>();
		collP2pgA = trP2pgA.GetComponent<BoxCollider2D>();

		p2pgDunkerParent = GameObject.Find("P2PGDunkerParent").transform;
		p2pgDunkParent = GameObject.Find("P2PGDunkParent");

		p2pgDunker[0] = GameObject.Find("P2PGArmDunk").GetComponent<Rigidbody2D>();

		p2pgDunker[1] = GameObject.Find("P2PGHandDunk").GetComponent<Rigidbody2D>();

		p2pgDunker[2] = GameObject.Find("P2PGLegsDunk").GetComponent<Rigidbody2D>();

		trP2cA = GameObject.Find("P2CArm").transform;
		trP2cB = GameObject.Find("P2CLegs").transform;
		rbP2cA = trP2cA.GetComponent<Rigidbody2D>();
		rbP2cB = trP2cB.GetComponent<Rigidbody2D>();
		collP2cA = trP2cA.GetComponent<BoxCollider2D>();

		p2cDunkerParent = GameObject.Find("P2CDunkerParent").transform;
		p2cDunkParent = GameObject.Find("P2CDunkParent");

		p2cDunker[0] = GameObject.Find("P2CArmDunk").GetComponent<Rigidbody2D>();

		p2cDunker[1] = GameObject.Find("P2CHandDunk").GetComponent<Rigidbody2D>();

		p2cDunker[2] = GameObject.Find("P2CLegsDunk").GetComponent<Rigidbody2D>();

		tempText = GameObject.Find("HostText").GetComponent<TextMesh>();

		// The seed goes through the same encode and decode as incoming angles: 0.1 encodes to byte
		// 0 and decodes to 0. A resting arm in the first message therefore compares equal and is
		// not read as movement.
		lastP2PGARotZ = mpFunc.ByteToRot(mpFunc.RotToByte(0.1f));
		lastP2CARotZ = mpFunc.ByteToRot(mpFunc.RotToByte(0.1f));
	}

	void Start()
	{
		gameEnded = false;
		DebugText(string.Empty);
	}

	void FixedUpdate()
	{
		if (p2PGARotating == true)
		{
			// eulerAngles lie in 0 to 360, so an arm just below zero reads near 360 and still
			// counts as needing to rise; from 170 up it is snapped to 180.1 and stopped.
			if(trP2pgA.rotation.eulerAngles.z < 170 || trP2pgA.rotation.eulerAngles.z > 270)
			{
				rbP2pgA.angularVelocity = armRotSpeed;
			}
			else
			{
				rbP2pgA.angularVelocity = 0;
				rot.z = 180.1f;
				trP2pgA.rotation = Quaternion.Euler(rot);
			}
		}
		else
		{
			// When lowering, the arm spins back while it is between 10 and 270 degrees. Below that
			// it snaps to 0.1, and its collider, switched off when a shot was fired, is turned on
			// again.
			if(trP2pgA.rotation.eulerAngles.z > 10 && trP2pgA.rotation.eulerAngles.z <= 270)
			{
				rbP2pgA.angularVelocity = -armRotSpeed;
			}
			else
			{
				if (collP2pgA.enabled == false)
				{
					collP2pgA.enabled = true;
				}
				rbP2pgA.angularVelocity = 0;
				rot.z = 0.1f;
				trP2pgA.rotation = Quaternion.Euler(rot);
			}
		}
	
		if (p2CARotating == true)
		{
			if(trP2cA.rotation.eulerAngles.z < 170 || trP2cA.rotation.eulerAngles.z > 270)
			{
				rbP2cA.angularVelocity = armRotSpeed;
			}
			else
			{
				rbP2cA.angularVelocity = 0;
				rot.z = 180.1f;
				trP2cA.rotation = Quaternion.Euler(rot);
			}
		}
		else
		{
			if(trP2cA.rotation.eulerAngles.z > 10 && trP2cA.rotation.eulerAngles.z <= 270)
			{
				rbP2cA.angularVelocity = -armRotSpeed;
			}
			else
			{
				if (collP2cA.enabled == false)
				{
					collP2cA.enabled = true;
				}
				rbP2cA.angularVelocity = 0;
				rot.z = 0.1f;
				trP2cA.rotation = Quaternion.Euler(rot);
			}
		}
	}

	public void Jump()
	{
		controls.DoubleJump(1);
		// Moves controls.nextBroadcastTime to 0.02 seconds from now.
		controls.nextBroadcastTime = Time.time + 0.02f;
	}
	
	public void ResetJump()
	{
		controls.ResetJump(1);
		controls.nextBroadcastTime = Time.time + 0.02f;
	}

	public void PauseGame()
	{
		gm.soundMaster.PlaySoundEffect(6);
		menuBtn.gameObject.SetActive(false);
		p1Btn.gameObject.SetActive(false);
		// Shows the menu by moving it to x = 0 and drops the action text to y = -5; ResumeGame
		// moves them back to x = 25 and y = 5.75.
		gm.gameMenu.transform.position = new Vector3(0, gm.gameMenu.transform.position.y, gm.gameMenu.transform.position.z);
		gm.spriteMaster.actionText.transform.position = Vector2.zero + (Vector2.up * -5);
	}

	public void ResumeGame()
	{
		gm.soundMaster.PlaySoundEffect(5);
		menuBtn.gameObject.SetActive(true);
		p1Btn.gameObject.SetActive(true);
		gm.gameMenu.transform.position = new Vector3(25, gm.gameMenu.transform.position.y, gm.gameMenu.transform.position.z);
		gm.spriteMaster.actionText.transform.position = Vector2.zero + (Vector2.up * 5.75f);
	}

	public void UpdatePositions(byte messageOrder, byte p2pgBPosX, byte p2pgBPosY, byte p2pgBRotZ, byte p2pgBVelX, byte p2pgBVelY, byte p2pgBAng, byte p2pgARot, byte p2cBPosX, byte p2cBPosY, byte p2cBRotZ, byte p2cBVelX, byte p2cBVelY, byte p2cBAng, byte p2cARot)
	{
		// Drops stale or duplicate messages. The counter wraps, so a message up to 127 ahead of the
		// last one is treated as newer.
		if(messageOrder != oppMessageOrder && (byte)(messageOrder - oppMessageOrder) < 128)
		{
			oppMessageOrder = messageOrder;

			// Equal angles leave the rotating flag and the shooting state unchanged.
			eulers.z = mpFunc.ByteToRot(p2pgARot);
			
			if (eulers.z > lastP2PGARotZ)
			{
				p2PGARotating = true;
				
				if(controls.bBallPoss == 3 && p2PGAWillShoot == 2)
				{
					p2PGAWillShoot = 3;
				}
			}
			else if (eulers.z < lastP2PGARotZ)
			{
				p2PGARotating = false;
				
				if(controls.bBallPoss == 3)
				{
					if(p2PGAWillShoot == 1)
					{
						p2PGAWillShoot = 2;
					}
					else if(p2PGAWillShoot == 3)
					{
						// The arm collider stays off until FixedUpdate has lowered the arm fully.
						collP2pgA.enabled = false;
						p2PGAWillShoot = 0;
						controls.Shoot(controls.bBall.position, controls.p1Goal);
					}
				}
			}
			lastP2PGARotZ = eulers.z;

			eulers.z = mpFunc.ByteToRot(p2cARot);
			
			if (eulers.z > lastP2CARotZ)
			{
				p2CARotating = true;
				
				if(controls.bBallPoss == 4 && p2CAWillShoot == 2)
				{
					p2CAWillShoot = 3;
				}
			}
			else if (eulers.z < lastP2CARotZ)
			{
				p2CARotating = false;
				
				if(controls.bBallPoss == 4)
				{
					if(p2CAWillShoot == 1)
					{
						p2CAWillShoot = 2;
					}
					else if(p2CAWillShoot == 3)
					{
						collP2cA.enabled = false;
						p2CAWillShoot = 0;
						controls.Shoot(controls.bBall.position, controls.p1Goal);
					}
				}
			}
			lastP2CARotZ = eulers.z;

			// If either body differs from the client's report by a squared distance of 0.5 or more
			// (about 0.71 units), the message is not applied and the host sends its own state for
			// both characters instead.
			if(mpFunc.TolerateClientDifference(trP2pgB.position, new Vector2(mpFunc.ByteToPos(p2pgBPosX), mpFunc.ByteToPos(p2pgBPosY))) == false || mpFunc.TolerateClientDifference(trP2cB.position, new Vector2(mpFunc.ByteToPos(p2cBPosX), mpFunc.ByteToPos(p2cBPosY))) == false)
			{
				myCorrMessageOrder++;
				if(myCorrMessageOrder > 255)
				{
					myCorrMessageOrder = 0;
				}
				MultiplayerController.Instance.SendHostCorrection(myCorrMessageOrder, mpFunc.PosToByte(trP2pgB.position.x), mpFunc.PosToByte(trP2pgB.position.y), mpFunc.RotToByte(trP2pgB.rotation.eulerAngles.z), mpFunc.VelToByte(rbP2pgB.velocity.x), mpFunc.VelToByte(rbP2pgB.velocity.y), mpFunc.AngToByte(rbP2pgB.angularVelocity), mpFunc.RotToByte(trP2pgA.rotation.eulerAngles.z), mpFunc.PosToByte(trP2cB.position.x), mpFunc.PosToByte(trP2cB.position.y), mpFunc.RotToByte(trP2cB.rotation.eulerAngles.z), mpFunc.VelToByte(rbP2cB.velocity.x), mpFunc.VelToByte(rbP2cB.velocity.y), mpFunc.AngToByte(rbP2cB.angularVelocity), mpFunc.RotToByte(trP2cA.rotation.eulerAngles.z));
			}
			else
			{
				// Position is snapped only when it is off by 0.5 units or more, and rotation only
				// when it is off by 5 degrees or more; velocities are always taken from the
				// message.
				pos.x = mpFunc.ByteToPos(p2pgBPosX);
				pos.y = mpFunc.ByteToPos(p2pgBPosY);
				eulers.z = mpFunc.ByteToRot(p2pgBRotZ);
				if(mpFunc.ToleratePos(trP2pgB.position, pos) == false)
				{
					trP2pgB.position = pos;
				}
				if(mpFunc.TolerateAng(trP2pgB.rotation.eulerAngles.z, eulers.z) == false)
				{
					trP2pgB.rotation = Quaternion.Euler(eulers);
				}
				vel.x = mpFunc.ByteToVel(p2pgBVelX);
				vel.y = mpFunc.ByteToVel(p2pgBVelY);
				rbP2pgB.velocity = vel;
				rbP2pgB.angularVelocity = mpFunc.ByteToAng(p2pgBAng);
			
				// The arm is pinned to the body by a fixed offset along the body's up and right
				// axes, so it follows the body's tilt.
				trP2pgA.position = trP2pgB.position + (trP2pgB.up * 1.58f) + (trP2pgB.right * -0.2095f);
			
				pos.x = mpFunc.ByteToPos(p2cBPosX);
				pos.y = mpFunc.ByteToPos(p2cBPosY);
				eulers.z = mpFunc.ByteToRot(p2cBRotZ);
				if(mpFunc.ToleratePos(trP2cB.position, pos) == false)
				{
					trP2cB.position = pos;
				}
				if(mpFunc.TolerateAng(trP2cB.rotation.eulerAngles.z, eulers.z) == false)
				{
					trP2cB.rotation = Quaternion.Euler(eulers);
				}
				vel.x = mpFunc.ByteToVel(p2cBVelX);
				vel.y = mpFunc.ByteToVel(p2cBVelY);
				rbP2cB.velocity = vel;
				rbP2cB.angularVelocity = mpFunc.ByteToAng(p2cBAng);
				
				// The center's arm sits higher on its body than the guard's, at 1.71 instead of
				// 1.58.
				trP2cA.position = trP2cB.position + (trP2cB.up * 1.71f) + (trP2cB.right * -0.2095f);
			}
		}
	}

	public void PlayerLeaveGame()
	{
		MultiplayerController.Instance.LeaveGame();
	}
	
	public void PlayerLeftGame()
	{
		// The update listener is cleared before the scene change, so no further messages reach
		// this scene.
		MultiplayerController.Instance.updateListener = null;

		gm.globalMaster.comingFromMP = true;
		SceneManager.LoadScene("Main");
	}
	
	public void OpponentLeftGame()
	{
		// Once the game has ended, an opponent leaving neither sets the final rating nor triggers
		// a leave here.
		if(gameEnded == false)
		{
			gm.globalMaster.SetFinalRating();
			MultiplayerController.Instance.LeaveGame();
		}
	}

	public void DebugText(string textToOutput)
	{
		tempText.text = textToOutput;
	}
}
