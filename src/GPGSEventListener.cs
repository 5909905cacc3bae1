using UnityEngine;
using System.Collections;

/// <summary>
/// Play Games listener on the main camera (added by s_mainCamera): hands the sign-in result to
/// s_touch_handler.GoogleServicesStuff, then loads the cloud state (key 1 levels, key 0 goals)
/// into CloudDataController's compare functions.
/// </summary>
public class GPGSEventListener : MonoBehaviour
{
	// The key being loaded; the failed event does not name it.
	private int loadingKey;

	// Handlers are attached on enable and detached on disable, as fbModule does.
	void OnEnable()
	{
		GPGManager.authenticationSucceededEvent+=authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent+=authenticationFailedEvent;
		GPGManager.loadCloudDataForKeySucceededEvent+=loadCloudDataForKeySucceededEvent;
		GPGManager.loadCloudDataForKeyFailedEvent+=loadCloudDataForKeyFailedEvent;
	}

	void OnDisable()
	{
		GPGManager.authenticationSucceededEvent-=authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent-=authenticationFailedEvent;
		GPGManager.loadCloudDataForKeySucceededEvent-=loadCloudDataForKeySucceededEvent;
		GPGManager.loadCloudDataForKeyFailedEvent-=loadCloudDataForKeyFailedEvent;
	}

	void authenticationSucceededEvent(string playerId)
	{
		int check=1;
		Camera.main.SendMessage("GoogleServicesStuff",check);
		loadingKey=1;
		PlayGameServices.loadCloudData(1);
	}

	void authenticationFailedEvent(string error)
	{
		// Passed through a variable: a literal 0 would pick SendMessage's SendMessageOptions overload.
		int check=0;
		Camera.main.SendMessage("GoogleServicesStuff",check);
	}

	// The level state goes first; the goal state is loaded once the level state has answered.
	void loadCloudDataForKeySucceededEvent(int key,string data)
	{
		if(key==1)
		{
			StartCoroutine(GetComponent<CloudDataController>().CompareLocalStausWithCloudStatus_Level(data));
			loadingKey=0;
			PlayGameServices.loadCloudData(0);
		}
		else
		{
			StartCoroutine(GetComponent<CloudDataController>().CompareLocalStausWithCloudStatus_Goal(data));
		}
	}

	// No level state in the cloud yet: the sign-in ends as a compare would, with callGPGSPopUp.
	void loadCloudDataForKeyFailedEvent(string error)
	{
		if(loadingKey==1)
		{
			Camera.main.SendMessage("callGPGSPopUp");
			loadingKey=0;
			PlayGameServices.loadCloudData(0);
		}
	}
}
