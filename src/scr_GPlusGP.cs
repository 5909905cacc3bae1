/*
 * Shows a popup with a bobbing red arrow; a mouse or touch release on its Close object plays the
 * click sound when sound is on, punches the button and closes the popup, and Escape closes it too.
 * Closing passes the popup to the camera's ClosePopUps, then after 0.3 seconds activates the
 * menu's power_screen, asks it to check power unlocks and opens it as a popup.
 */
using UnityEngine;
using System.Collections;

public class scr_GPlusGP : MonoBehaviour 
{
	Ray ray ;
	RaycastHit hit ;
	int allowClick = 1;
	// Use this for initialization
	private IEnumerator Start () 
	{
		iTween.MoveBy (transform.FindChild("redArrow").gameObject , iTween.Hash ("y", -0.5f, "loopType", "pingpong", "easeType", "linear", "time", 1.0f));
		GameObject game = transform.FindChild("GameObject").gameObject;
		Debug.Log("Shree Ganeshay Namaha: "+ game);
		yield return new WaitForSeconds(0.7f);
		Debug.Log("Shree Ganeshay Namaha: "+ game);
	}
	void OnGUI()
	{
		if(Event.current.type == EventType.MouseUp)
		{	
			ray = Camera.mainCamera.ScreenPointToRay (Input.mousePosition);
			// Any hit starts buttonClick, which acts only when the hit object is named Close; hit
			// is a field, so buttonClick reads the latest raycast.
			if(Physics.Raycast(ray,out hit) && allowClick == 1)
			{
				StartCoroutine(buttonClick());
			}
		}	
	}
	void Update()
	{
		if (Input.touchCount > 0) {
			Touch touch = Input.GetTouch (0);
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				ray = Camera.mainCamera.ScreenPointToRay (touch.position);
				if(Physics.Raycast(ray,out hit) && allowClick == 1)
				{
					StartCoroutine(buttonClick());
				}
			}
		}
		if(Input.GetKeyUp(KeyCode.Escape) && allowClick == 1)
		{
			allowClick = 0;
			StartCoroutine(onNoClick());
		}
		
	}
	IEnumerator buttonClick()
	{
		
		if(hit.transform.name == "Close")
		{
			if(s_SettingScreen.sound_status==1)
			{
				audio.volume=1;
				audio.Play();
			}
			// allowClick drops to 0 only here and on Escape, and nothing sets it back, so at most
			// one close runs.
			allowClick = 0;
			iTween.PunchScale(hit.transform.gameObject,iTween.Hash("x",0.5f,"y",0.5f,"easeType","linear","time",0.5f));
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(onNoClick());
		}
	}
	IEnumerator onNoClick()
	{
		print ("in on no click:::::::::::::::::::::::::::::");
		s_touch_handler.closePopupTime = 0.3f;
		Camera.mainCamera.SendMessage("ClosePopUps",transform.gameObject);
		
		yield return new WaitForSeconds(0.3f);
		GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
		power_screen.SetActiveRecursively(true);
		power_screen.SendMessage("checkForPowerUnlock");
		s_touch_handler.openPopupTime = 0.3f;
		Camera.mainCamera.SendMessage("OpenPopUps",power_screen);
		print ("in powerscereen calling:::::::::::::");
		power_screen = null;
	}
}
