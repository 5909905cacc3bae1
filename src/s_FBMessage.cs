using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The Facebook requests inbox (on FB_Prefeb/FB_Message, opened by h_FBLoadData.MainPage_Email as
/// FB_EmailList). One row per request of fbModule.appRequestsData: energy and lab passes sent to
/// the player are accepted, friends asking for energy or a lab pass are sent one, and any request
/// can be deleted. A handled request is deleted on Facebook and leaves the list, except an accepted
/// lab pass: checkRequestReceived deletes that one once it finds it recorded.
/// </summary>
public class s_FBMessage : MonoBehaviour {
	
	private bool allow_click;
	private List<fbModule.Life> requests;
	
	void Start () {
		requests = new List<fbModule.Life>(fbModule.appRequestsData);
		float Yposition = 2.2f;
		for(int i = 0; i < requests.Count; i++)
		{
			GameObject row = (GameObject)Instantiate(Resources.Load("FB_Prefeb/FB_Msg_Container"));
			row.name = "FB_MsgContainer_"+i;
			row.transform.parent = transform;
			row.transform.localPosition = new Vector3(0f,Yposition,-0.5f);
			tk2dTextMesh txt_temp = row.transform.FindChild("txtFB_FR_Name").GetComponent<tk2dTextMesh>();
			txt_temp.text = requests[i].SenderName;
			txt_temp.Commit();
			txt_temp = row.transform.FindChild("txtFB_Msg").GetComponent<tk2dTextMesh>();
			txt_temp.text = requests[i].message;
			txt_temp.Commit();
			// Gifts are accepted; requests from friends are answered with a gift.
			txt_temp = row.transform.FindChild("FB_Msg_Accept").GetChild(0).GetComponent<tk2dTextMesh>();
			txt_temp.text = (requests[i].data.Equals("life") || requests[i].data.Equals("ticket_accepted")) ? "Accept" : "Send";
			txt_temp.Commit();
			txt_temp = null;
			row.transform.FindChild("FB_Msg_Accept").name = "FB_Msg_Accept_"+i;
			row.transform.FindChild("FB_Msg_Delete").name = "FB_Msg_Delete_"+i;
			string senderId = requests[i].sender_uid;
			foreach(fbModule.FacebookFriendsData fr in fbModule.data.Where(p => p.id == senderId && p.isImageLoaded))
			{
				row.transform.FindChild("FB_FR_Img").renderer.material.mainTexture = fr.photoTexture;
			}
			Yposition -= 1.7f;
			row = null;
		}
		showNoMessage();
		allow_click = true;
	}
	
	void Update () {
		if(Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Ended && allow_click)
			{
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit))
				{
					string name = hit.transform.name;
					if(name == "FB_Msg_Close")
					{
						allow_click = false;
						iTween.PunchScale(hit.transform.gameObject,iTween.Hash("x",0.8f,"y",-0.8f,"easeType","linear","time",1f));
						if(s_SettingScreen.sound_status == 1)
						{ audio.Play(); }
						StartCoroutine(closeMessage());
					}
					else if(name.StartsWith("FB_Msg_Accept_") || name.StartsWith("FB_Msg_Delete_"))
					{
						if(s_SettingScreen.sound_status == 1)
						{ audio.Play(); }
						if(s_mainCamera.isInternetAvailable())
						{
							handleRequest(int.Parse(name.Split('_')[3]), name.StartsWith("FB_Msg_Accept_"));
						}
						else
						{
							GameObject fBConnectionError = (GameObject)Instantiate(Resources.Load("prefab/FBConnectionError"));
							iTween.MoveTo(fBConnectionError, iTween.Hash("x",0,"easeType","linear","ignoretimescale",true,"time",0.3f));
							fBConnectionError = null;
						}
					}
				}
			}
		}
		// OpenFbPopUp turned allow_backPress off, so the back key is taken here without it.
		if(Input.GetKeyUp(KeyCode.Escape) && allow_click)
		{
			allow_click = false;
			StartCoroutine(closeMessage());
		}
	}
	
	/// <summary>
	/// Accepts, answers or deletes request i and removes its row.
	/// </summary>
	void handleRequest(int i, bool accept)
	{
		fbModule.Life life = requests[i];
		if(life == null)
		{
			return;
		}
		if(accept && life.data.Equals("life"))
		{
			// A friend's energy counts as one, up to full energy.
			if(s_mainCamera.energy < s_mainCamera.FullEnergy)
			{
				s_mainCamera.energy++;
				PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy);
				if(s_mainCamera.energy == s_mainCamera.FullEnergy)
				{
					s_mainCamera.ReadSavedTime();
				}
			}
			if(scr_MC_Play.game_mode == 0)
			{
				Camera.main.SendMessage("update_Data");
			}
			else
			{
				Camera.main.SendMessage("updateData");
			}
		}
		else if(accept && life.data.Equals("ask_life"))
		{
			fbModule.inviteFriendsTitle 	= "You Just Got An Energy.";
			fbModule.inviteFriendsMessage 	= fbModule.meName + " Sent You An Energy! Have Fun & Kill More Zombies.";
			fbModule.appRequests(new List<string>{life.sender_uid}, "send", life.Lab.ToString(), new List<string>());
		}
		else if(accept && life.data.Equals("ticket_requested"))
		{
			fbModule.inviteFriendsTitle 	= "You Just Got A Lab Pass.";
			fbModule.inviteFriendsMessage 	= fbModule.meName + " Sent You A Lab Pass To Unlock Lab "+life.Lab+".";
			fbModule.appRequests(new List<string>{life.sender_uid}, "ticket_accepted", life.Lab.ToString(), new List<string>());
		}
		// An accepted lab pass is counted at the next start (s_touch_handler), which unlocks the lab.
		if(accept && life.data.Equals("ticket_accepted"))
		{
			fbModule.acceptTicket(life);
		}
		else
		{
			life.deleteRequest();
		}
		fbModule.appRequestsData.Remove(life);
		requests[i] = null;
		Destroy(transform.FindChild("FB_MsgContainer_"+i).gameObject);
		showNoMessage();
	}
	
	void showNoMessage()
	{
		if(requests.All(r => r == null))
		{
			transform.FindChild("txtFB_NoMsg").gameObject.SetActive(true);
			tk2dTextMesh txt_temp = transform.FindChild("txtFB_NoMsg").GetComponent<tk2dTextMesh>();
			txt_temp.text = "No New Messages.";
			txt_temp.Commit();
			txt_temp = null;
		}
	}
	
	/// <summary>
	/// Closes the inbox and refreshes the request count on the screen below it.
	/// </summary>
	IEnumerator closeMessage()
	{
		yield return new WaitForSeconds(0.3f);
		s_touch_handler.closePopupTime = 0.5f;
		Camera.main.SendMessage("CloseFbPopUp", gameObject);
		if(GameObject.Find("power_screen") != null)
		{
			GameObject.Find("power_screen").SendMessage("FB_Msg_Close");
		}
		else if(scr_MC_Play.game_mode == 0)
		{
			GameObject.Find("menu").transform.FindChild("main_screen").SendMessage("UpdateFB_Msg");
		}
		yield return new WaitForSeconds(0.5f);
		Destroy(gameObject);
	}
}
