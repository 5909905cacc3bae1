using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// Alert popup of the settings: with reset true it asks to reset the game (YES wipes the progress
/// and starts the game again as at its first start, NO closes), with false it only tells that the
/// connection is missing (the Facebook and Google buttons open it offline).
/// </summary>
public class s_resetGame : MonoBehaviour {
	
	public bool reset;
	
	bool allow_click;

	void Start () {
		tk2dTextMesh titleText = transform.FindChild ("title_text").GetComponent<tk2dTextMesh>();
		tk2dTextMesh message = transform.FindChild ("message_text").GetComponent<tk2dTextMesh>();
		tk2dSprite btnOk = transform.FindChild ("btn_ok").GetComponent<tk2dSprite>();
		btnOk.spriteId = btnOk.GetSpriteIdByName ("buy-btn");
		tk2dTextMesh ok_text = (btnOk.transform.GetChild (0)).GetComponent<tk2dTextMesh>();
		
		if(reset)
		{
			titleText.text = "Reset Game!";
			titleText.Commit ();
			
			message.text = "All Your Progress Will Be Lost.\nDo You Want To Reset The Game?";
			message.Spacing = 0.03f;
			message.Commit ();
			
			// As in s_notEnoughNote: OK becomes YES, and NO is its clone.
			btnOk.name = "btn_yes";
			ok_text.text = "YES";
			ok_text.Commit ();
			
			GameObject btn_no = (GameObject)Object.Instantiate (btnOk.gameObject);
			btn_no.name = "btn_no";
			btn_no.transform.parent = this.transform;
			ok_text = (btn_no.transform.GetChild (0)).GetComponent<tk2dTextMesh>();
			ok_text.text = "NO";
			ok_text.Commit ();
			
			btnOk.transform.localPosition = new Vector3(1.78f, btnOk.transform.localPosition.y, btnOk.transform.localPosition.z);
			btn_no.transform.localPosition = new Vector3(-1.97f, btnOk.transform.localPosition.y, -1);
			btn_no = null;
		}
		else
		{
			titleText.text = "Connection Error!";
			titleText.Commit ();
			
			message.text = "There Is A Problem Connecting\n To The Internet.";
			message.Spacing = 0.03f;
			message.Commit ();
			
			ok_text.text = "OK";
			ok_text.Commit ();
		}
		btnOk = null;
		ok_text = null;
		titleText = null;
		message = null;
		
		// Slides in from x 20 in front of the settings screen.
		transform.position = new Vector3(20, .15f, -9.2f);
		iTween.MoveTo (this.gameObject, iTween.Hash ("x", 0, "easeType", "linear", "ignoretimescale", true, "time", .25f));
		audio.clip = (AudioClip)Resources.Load("PopupScreen");
		if (s_SettingScreen.sound_status == 1)
		{	audio.Play ();}
		
		allow_click = true;
	}
	
	void Update () {
		if (Input.touchCount > 0)
		{
			Touch tempTouch = Input.GetTouch (0);
			if(tempTouch.phase == TouchPhase.Ended || tempTouch.phase == TouchPhase.Canceled)
			{
				Ray ray = Camera.main.ScreenPointToRay (tempTouch.position); 
				RaycastHit hit;
				
				if (Physics.Raycast(ray, out hit) && allow_click)
				{
					if(hit.transform.name == "btn_yes")
					{
						allow_click = false;
						StartCoroutine(resetGame (hit.transform.gameObject));
					}
					else if(hit.transform.name == "btn_no" || hit.transform.name == "btn_ok")
					{
						allow_click = false;
						StartCoroutine(onClose (hit.transform.gameObject));
					}
				}
			}
		}
		
		if((Input.GetKeyUp(KeyCode.Escape)) && allow_click && s_touch_handler.allow_backPress){
			allow_click = false;
			StartCoroutine(onClose (null));
		}
	}
	
	IEnumerator onClose (GameObject Btn)
	{
		if(Btn != null)
		{
			iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
			if(s_SettingScreen.sound_status == 1)
			{ audio.Play(); }
			yield return new WaitForSeconds(.5f);
		}
		s_touch_handler.closePopupTime = .3f;
		Camera.main.SendMessage("ClosePopUps", gameObject);
		// ClosePopUps clears pop_up_Flag; setBool raises it again and lets the settings take taps.
		GameObject goSetting = GameObject.Find("SettingScreen(Clone)");
		if(goSetting != null)
		{	goSetting.SendMessage("setBool");}
		goSetting = null;
	}
	
	/// <summary>
	/// The progress lives in the installed database, the PlayerPrefs and the cloud backup files:
	/// each goes back to what the first start finds, then the game loads its splash again, which
	/// starts it as at its first start (s_mainCamera seeds the PlayerPrefs when LoadBefore is empty).
	/// </summary>
	IEnumerator resetGame (GameObject Btn)
	{
		iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
		if(s_SettingScreen.sound_status == 1)
		{ audio.Play(); }
		yield return new WaitForSeconds(.5f);
		
		s_mainCamera.dbcon.Close();
		s_mainCamera.dbcon = null;
		fbModule.closeDatabase();
		TextAsset txt = Resources.Load ("newData") as TextAsset;
		File.WriteAllBytes (Application.persistentDataPath + "/newData.db", txt.bytes);
		File.Delete (Application.persistentDataPath + "/CloudData_Level.xml");
		File.Delete (Application.persistentDataPath + "/CloudData_Goal.xml");
		PlayerPrefs.DeleteAll ();
		Application.LoadLevel ("Splash");
	}
}
