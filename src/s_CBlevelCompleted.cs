/*
 * Chooses what to show after a level is completed. showAD maps the level number to an interstitial
 * ad, a review request, a GPGS prompt or a Facebook share, and ADFunc acts on that choice. Review
 * and GPGS are not shown here: they are recorded in the static socialPopup, which showAD clears
 * first. Session lists stop a level from firing the same prompt twice within this component's
 * lifetime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class s_CBlevelCompleted : MonoBehaviour 
{
	public static string socialPopup = string.Empty;
	
	private int levelCompleted;
	private int levelNo;
	
	List<int> CbSession = new List<int>();
	List<int> FbSession = new List<int>();
	List<int> GpgsSession = new List<int>();
	List<int> RateSession = new List<int>();
	List<int> GplusSession = new List<int>();
	
	void Start()
	{
	
	}
	
	void showAD()
	{
		socialPopup = string.Empty;
		// int.Parse throws if EditLevel_ID is not numeric. Levels not listed fall through to
		// default and prompt nothing.
		levelNo = int.Parse(LevelEditor.EditLevel_ID);
		switch(levelNo)
		{
		case 20:
		case 49:
		case 63:
		case 75:
		case 84:
		case 96:
		case 108:case 115:
		case 127:case 132:
			StartCoroutine(ADFunc("CB"));
			break;
			
		case 25:
		case 57:case 80:case 100:case 120:
			print ("StartCoroutine (reviewUs)");
			StartCoroutine(ADFunc("reviewUs"));
			break;
			
		case 32:
			if(PlayerPrefs.GetInt("GoogleSignIn",0) == 0)
			{
				StartCoroutine(ADFunc("GPGS"));
			}
			break;
			
		
		// Levels 36 and 70 fall back to the ad when fbModule reports a logged-in user; level 89
		// then shows nothing.
		case 36:case 70:
			if(!fbModule.userLoggedIn())
			{
				StartCoroutine(ADFunc("FBShare"));
			}else
			{
					StartCoroutine(ADFunc("CB"));
			}
			break;
			
		case 89:
			if(!fbModule.userLoggedIn())
			{
				StartCoroutine(ADFunc("FBShare"));
			}	
			break;
		default:
			break;
		
		}
		
	}
	
	IEnumerator ADFunc(string show)
	{
		if(show == "CB")
		{
			if(!CbSession.Contains(levelNo))
			{
				// The level is marked before the checks below, so a failed check still uses up its
				// one chance.
				CbSession.Add(levelNo);
				
				// The ad needs DoneInapp to be 0, a connection and an already cached interstitial.
				// It appears after a one-second wait.
				if(PlayerPrefs.GetInt("DoneInapp",0)==0 && s_mainCamera.isInternetAvailable() && ChartboostAndroid.hasCachedInterstitial("ZR_Levelcomplete"))
				{	
					yield return new WaitForSeconds(1f);
					ChartboostAndroid.showInterstitial("ZR_Levelcomplete");		
					// The shown ad is no longer cached: the next one is cached for the next level.
					ChartboostAndroid.cacheInterstitial("ZR_Levelcomplete");
				}
			}
			yield return new WaitForSeconds(0f);
		}else if(show == "reviewUs")
		{
			if(PlayerPrefs.GetInt("DoneReview")==0){
				if(!RateSession.Contains(levelNo))
				{
					
					try{
						RateSession.Add(levelNo);
						if(s_mainCamera.isInternetAvailable())
						{
							socialPopup = "review";
						}
					}catch{}
				}
			}
		}else if(show == "FBShare")
		{
			if(s_mainCamera.isInternetAvailable() && !fbModule.userLoggedIn())
			{
				h_FBLoadData.FB_lastScreen = "levelComplete" ;
				GameObject.Find("menu").SendMessage("Facebook_LoginPage");
			}
		}else if(show == "GPGS")
		{
			if(!GpgsSession.Contains(levelNo))
			{
				GpgsSession.Add(levelNo);
				if(s_mainCamera.isInternetAvailable())
				{
					socialPopup = "GPGS";
				}
			}
		}
	}
}
