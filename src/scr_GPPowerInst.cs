/*
 * Runs an in-game tutorial for levels 8, 14, 32 and 40: it slides a zombie and an instruction
 * panel in from a screen edge, types the instruction text, and moves a hand, the aim marker and
 * the cannon toward a target point. The field allow goes from 0 to 1 when that animation ends and
 * from 1 to 2 on the first released touch, which hides the zombie and the panel; from 2 a later
 * touch runs destroyStuff, which restores cannon control. Escape opens the pause screen instead.
 */
using UnityEngine;
using System.Collections;

public class scr_GPPowerInst : MonoBehaviour 
{
	private GameObject aim;
	private GameObject hand;
	private Ray ray ;
	private RaycastHit hit ;
	private int allow = 0; 
	private float handX;
	private float handY;
	private GameObject zombie;
	private int levelNo;
	private bool allowClick = true;
	
	private IEnumerator Start () 
	{
		// int.Parse throws if EditLevel_ID is not an integer; any other level number skips every
		// branch below and leaves screenEdge at zero.
		levelNo = int.Parse(LevelEditor.EditLevel_ID);
		scr_CannonMove.allowCannonMove = 0;
		aim = GameObject.Find("main").transform.FindChild("gameplay_top").FindChild("p_aim").gameObject;
		aim.GetComponent<tk2dSprite>().spriteId = aim.GetComponent<tk2dSprite>().GetSpriteIdByName("target");
		hand = transform.FindChild("hand").gameObject;
		GameObject instruction = transform.FindChild("instruction").gameObject;
		zombie = transform.FindChild("zombie").gameObject;
		aim.transform.position = new Vector3(-6.2f,-4,-3.5f);
		tk2dTextMesh txtInst = transform.FindChild("instruction").FindChild("instText").GetComponent<tk2dTextMesh>();
		Vector3  screenEdge = Vector3.zero;
		// screenEdge is the screen corner the zombie and instruction panel slide in from: the
		// right edge here, the left edge for mirrored levels.
		if (levelNo == 8) {
			screenEdge = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, 0, 10f));
			hand.transform.position = new Vector3 (aim.transform.position.x, aim.transform.position.y, -7.5f);
			StartCoroutine (textAnmation2 (txtInst, "Adjust Trajectory Towards\nWeapon To Kill Zombies\nEasily."));
			handX = 1.1f;
			handY = 0.5f;
		} else if (levelNo == 14) {
			// Levels 14 and 32 mirror the tutorial: x is negated, and the object and its text turn
			// 180 degrees around y so the panel works from the left side.
			transform.position = new Vector3 (-transform.position.x, transform.position.y, transform.position.z);
			transform.localEulerAngles = new Vector3 (0, 180, 0);
			txtInst.transform.localPosition = new Vector3 (2.3f, 1.5f, 0.3f);
			txtInst.transform.localEulerAngles = new Vector3 (0, 180, 0);
			screenEdge = Camera.main.ScreenToWorldPoint (new Vector3 (0, 0, 10f));
			hand.transform.position = new Vector3 (aim.transform.position.x, aim.transform.position.y, -7.5f);
			txtInst.transform.parent.FindChild ("TTC").localEulerAngles = new Vector3 (0, 180, 0);
			StartCoroutine (textAnmation2 (txtInst, "Adjust Aim And Throw\nZombies Towards Magnetic\nArea."));
			handX =1.7f;
			handY = 2.65f;
		} else if (levelNo == 32) {
			transform.position = new Vector3 (-transform.position.x, transform.position.y, transform.position.z);
			transform.localEulerAngles = new Vector3 (0, 180, 0);
			txtInst.transform.localPosition = new Vector3 (2.3f, 1.5f, 0.3f);
			txtInst.transform.localEulerAngles = new Vector3 (0, 180, 0);
			screenEdge = Camera.main.ScreenToWorldPoint (new Vector3 (0, 0, 10f));
			hand.transform.position = new Vector3 (-3f, -3.7f, -7.5f);
			 
			txtInst.transform.parent.FindChild ("TTC").localEulerAngles = new Vector3 (0, 180, 0);
			
			StartCoroutine (textAnmation2 (txtInst, "Press And Drag To Adjust\nDirection And Shoot Zombie\nDirectly Into Weapon."));
			handX = 6.5f;
			handY = -2;
		} else if (levelNo == 40) {
			transform.position = new Vector3 (transform.position.x, transform.position.y, -5.5f);
			screenEdge = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width, 0, 10f));
			hand.transform.position = new Vector3 (aim.transform.position.x, aim.transform.position.y, -7.5f);
			
			
			StartCoroutine (textAnmation2 (txtInst, "Tap On Any Blinking Weapon\nAnd Remove It."));
			handX = -6.1f;
			handY =2.3f;
			try{
				Destroy(GameObject.Find("p_TTRInst(Clone)"));
			}catch
			{
			}
		}
		
		// Only x comes from screenEdge, so both objects keep their y and z and start at the chosen
		// edge before the local MoveBy tweens slide them in.
		zombie.transform.position = new Vector3 (screenEdge.x, zombie.transform.position.y, zombie.transform.position.z);
		instruction.transform.position = new Vector3 (screenEdge.x, instruction.transform.position.y, instruction.transform.position.z);
		
		
		iTween.MoveBy (instruction, iTween.Hash ("x", -4.25f,"y",-5, "easeType", "linear", "time", 0.7f, "islocal", true));
		iTween.MoveBy (zombie, iTween.Hash ("x", -1.25f, "easeType", "linear", "time", 0.7f, "islocal", true));
		yield return new WaitForSeconds (3f);
		txtInst = null;
		instruction = null;
	}
	private IEnumerator textAnmation2(tk2dTextMesh txtInst, string message)
	{
		// allow is 0 on the first run, so typing waits 0.7 seconds, the same length as the
		// slide-in tweens.
		if (allow == 0) {
			yield return new WaitForSeconds (0.7f);
		}
		if(s_SettingScreen.sound_status==1)
		{
			audio.Play();
		}
		for(int i=0;i<message.Length;i++)
		{
			// One character is appended every 0.03 seconds, so a 60-character message takes about
			// 1.8 seconds; it adds to whatever text the mesh already holds.
			txtInst.text=txtInst.text+string.Empty+message[i];
			txtInst.Commit();
			yield return new WaitForSeconds(0.03f);
		}
		audio.Stop();
		
		zombie.GetComponent<tk2dAnimatedSprite>().Stop();
		// Except on level 40, the hand ends one unit below the aim's target point.
		if (levelNo == 40) {
			iTween.MoveTo (hand, iTween.Hash ("x", handX, "y", handY, "time", 3.0f));
		} else {
			iTween.MoveTo (hand, iTween.Hash ("x", handX, "y", handY-1, "time", 3.0f));
		}
		iTween.MoveTo (aim, iTween.Hash ("x", handX, "y", handY, "time", 3.0f));
		hand.GetComponent<tk2dAnimatedSprite>().Play();
		// Level 32 zeroes the cannon's rotation, then after 3 seconds swings it to 20 degrees
		// while the hand and aim rise to y 1.3.
		if (levelNo == 32) {
			scr_CannonMove cannon = FindObjectOfType (typeof(scr_CannonMove)) as scr_CannonMove;
			cannon.transform.localEulerAngles = Vector3.zero;
			yield return new WaitForSeconds (3);
			
			
			iTween.RotateTo (cannon.gameObject, iTween.Hash ("z", 20, "time", 1));
			iTween.MoveTo (hand, iTween.Hash ("y", 1.3f, "time", 1.5f));
			iTween.MoveTo (aim, iTween.Hash ("y", 1.3f, "time", 1.5f));
			cannon = null;
		} else {
			scr_CannonMove cannon = FindObjectOfType (typeof(scr_CannonMove)) as scr_CannonMove;
			// The angle from the point (handX, handY - 1) to the cannon, minus 180, turns the
			// cannon toward that point; with the cannon at the origin on level 8, atan2(0.5, -1.1)
			// is about 155.6 degrees, giving -24.4.
			float angle = Mathf.Atan2 (cannon.transform.position.y - (handY-1f), cannon.transform.position.x - handX) * Mathf.Rad2Deg - 180;
			iTween.RotateTo (cannon.gameObject, iTween.Hash ("z", angle, "time", 3));
		}
		yield return new WaitForSeconds (1);
		txtInst.transform.parent.FindChild("TTC").gameObject.SetActive(true);
		// Only after allow becomes 1 does touchCode respond, so touches during the animation are
		// ignored.
		if(allow==0)
		{
			allow=1;
		}
	}
	/// <summary>
	/// allowClick gates both touch input and the Escape pause in Update.
	/// </summary>
	private void setBool()
	{
		allowClick = true;
	}
	private void setBoolFalse()
	{
		allowClick = false;
	}
	private 
		void Update () {
		// A touch beginning in state 2 re-enables cannon touch; on level 40 it moves to state 3,
		// which touchCode ignores, starts destroyStuff and drops in the p_TTRInst prefab.
		if (Input.touchCount > 0&&allowClick) {
			Touch touch = Input.GetTouch (0);
			if (touch.phase == TouchPhase.Began) {
				if(allow == 2){
					scr_CannonMove.allowTouch = 1;
					if(levelNo == 40)
					{
						allow = 3;
						StartCoroutine(destroyStuff());
						GameObject ttrInst=(GameObject)Instantiate(Resources.Load("Powers/p_TTRInst"));
						iTween.MoveTo(ttrInst,iTween.Hash("y",4.7f,"time",1.7f));
					}
				}
			}
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				touchCode();
			}
		}
		// Escape blocks cannon touch, marks instructions as on screen, opens the pause prefab as a
		// popup and saves the kill count; allowClick stays false until setBool runs.
		if(Input.GetKeyUp(KeyCode.Escape)&&allowClick){
			allowClick = false;
			scr_MC_Play.Pause_active=1;
			scr_CannonMove.allowTouch=0;
			s_pause.InstructionsOnScreen=1;
			
			GameObject pauseScreen = (GameObject)Instantiate(Resources.Load("prefab/pause"));
			if(s_SettingScreen.sound_status==1)
			{
				pauseScreen.audio.Play();
			}
			s_touch_handler.openPopupTime = 0.7f;
			Camera.main.SendMessage("OpenPopUps",pauseScreen);
			PlayerPrefs.SetInt("TotalKilledZombie",scr_CannonMove.TOTALKILLEDZOMBIE);
			pauseScreen = null;
		}	         
	}
	private void touchCode()
	{
		if(allow == 1){
			allow = 2;
			zombie.SetActive(false);
			transform.FindChild("instruction").gameObject.SetActive(false);
		}
		else if(allow == 2){
			StartCoroutine(destroyStuff());
		}
	}
	private IEnumerator destroyStuff()
	{
		Destroy(aim.GetComponent<iTween>());
		yield return new WaitForSeconds (0.5f);			
		// Destroy takes effect at the end of the frame, so the lines after it still run.
		Destroy(gameObject);
		scr_CannonMove.allowTouch = 1;
		scr_CannonMove.allowCannonMove = 1;
		// A skip_power of -2 leaves the game paused; any other value unpauses it.
		if(scr_CannonMove.skip_power!=-2)
		{
			scr_MC_Play.Pause_active=0;
		}
		if(levelNo != 32 && levelNo != 40)
		{
			// Except on levels 32 and 40, a half-transparent copy of the aim named GuideAim stays
			// at the target point (handX, handY).
			GameObject guideAim = (GameObject)Instantiate(aim);
			Destroy(guideAim.GetComponent<iTween>());
			guideAim.GetComponent<tk2dSprite>().color = new Color(1,1,1,0.5f);
			guideAim.transform.position = new Vector3(handX,handY,aim.transform.position.z);
			guideAim.name = "GuideAim";
			guideAim.AddComponent<GamePlayObject>();
			guideAim = null;	
		}
	}
	void OnDestroy()
	{
		aim = null;
		hand = null;
		zombie = null;
	}
}
