/*
 * Keeps two XML save documents on disk under persistentDataPath: one holds per-level progress plus
 * a fixed run of positional settings values, the other holds goal completion. When
 * PlayGameServices is signed in, the documents are uploaded as state data, levels to slot 1 and
 * goals to slot 0. Start creates the documents and, after a one-second wait, loads each file,
 * seeding it from a bundled resource on first run. The update coroutines write into the loaded
 * documents, so they depend on that load having finished. The compare coroutines take XML received
 * from the cloud, adopt or merge it, and then push the result into the SQL tables on
 * s_mainCamera.dbcon, into PlayerPrefs and into the in-memory goal list.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text;
using System.IO;
using System.Globalization;

public class CloudDataController : MonoBehaviour {

	/// <summary>
	/// Static, so every instance of this component shares one level document. It is reloaded in
	/// place by Load rather than replaced, which keeps cached node references like MaxLevelNode
	/// tied to the old tree until they are selected again.
	/// </summary>
	static XmlDocument xml_Level;
	static XmlDocument xml_Goal;
	/// <summary>
	/// The Resources/LastSavedLevel element; its id attribute holds the highest saved level in
	/// encrypted form. It must be selected again after every reload of xml_Level, as is done after
	/// a cloud adoption.
	/// </summary>
	XmlNode MaxLevelNode;
	/// <summary>
	/// Decrypted copy of MaxLevelNode's id. It is refreshed by UpdateLevelData and by the cloud
	/// comparison before use.
	/// </summary>
	int MaxCompletedLevelID;
	/// <summary>
	/// The Resources root of xml_Level. Settings are read and written by child position under it,
	/// and new Level elements are appended to it.
	/// </summary>
	XmlNode RootNode_Level;
	/// <summary>
	/// Positions in s_mainCamera.mlist_notCompletedGoals that are to be refilled. fillNewData
	/// builds and clears this list within one call.
	/// </summary>
	List<int> goalToComplete;
	/// <summary>
	/// Goal ids collected by insert_Data_GoalData during a goal merge, consumed and then cleared by
	/// fillNewData.
	/// </summary>
	List<int> CompletedGoals; 
	/// <summary>
	/// Last serialized level XML handed to setStateData.
	/// </summary>
	private string XMLData_Level=string.Empty;
	private string XMLData_Goal=string.Empty;
	// Use this for initialization
	void Start () {
	
		xml_Level=new XmlDocument();
		xml_Goal=new XmlDocument();
		// A coroutine runs synchronously only up to its first yield, which here is the one-second
		// wait. Until the wait ends, RootNode_Level and MaxLevelNode stay null, so the update and
		// compare coroutines must not run before then.
		StartCoroutine(CheckAndCreateCloudStateFile());
		CompletedGoals=new List<int>();
		goalToComplete=new List<int>();
	}
	
	IEnumerator CheckAndCreateCloudStateFile()
	{
		// Delays all file loading by one second after Start.
		yield return new WaitForSeconds (1);
		// An existing file on disk takes precedence over the bundled resource.
		if(File.Exists(Application.persistentDataPath+"/CloudData_Level.xml"))
		{
			xml_Level.Load(Application.persistentDataPath+"/CloudData_Level.xml");
			RootNode_Level=xml_Level.SelectSingleNode("Resources");
		}
		else
		{
			XmlDocument xmlLocal=new XmlDocument();
			// Resources.Load of a text asset gives its text through ToString. That text is saved
			// to disk and then loaded back, so xml_Level always reflects the file on disk.
			xmlLocal.LoadXml(Resources.Load("CloudData_Level").ToString());
			xmlLocal.Save(Application.persistentDataPath+"/CloudData_Level.xml");
			xml_Level.Load(Application.persistentDataPath+"/CloudData_Level.xml");
			RootNode_Level=xml_Level.SelectSingleNode("Resources");
		}
			// Selected after either branch, so MaxLevelNode is set whether the file existed or was
			// just created.
			MaxLevelNode=xml_Level.SelectSingleNode("Resources/LastSavedLevel");

		// Same load-or-seed sequence as above, for the goal document.
		if(File.Exists(Application.persistentDataPath+"/CloudData_Goal.xml"))
		{
			xml_Goal.Load(Application.persistentDataPath+"/CloudData_Goal.xml");
		}
		else
		{
			XmlDocument xmlLocal=new XmlDocument();
			xmlLocal.LoadXml(Resources.Load("CloudData_Goal").ToString());
			xmlLocal.Save(Application.persistentDataPath+"/CloudData_Goal.xml");
			xml_Goal.Load(Application.persistentDataPath+"/CloudData_Goal.xml");
		}
	}
	
	//Update Data On Save
	public IEnumerator UpdateLevelData(int id,int state,int stars,int score,float playtime)
	{
		// The id is concatenated into the XPath as a number, for example id 7 gives
		// Resources/Level[@id=7].
		XmlNode xnNode=xml_Level.SelectSingleNode("Resources/Level[@id="+id+"]");
		if(xnNode==null)
		{
			// When the level has no element yet, a new one is appended after the root's last
			// child. It gets the attributes id, s (state), r (stars), sc (score) and t (playtime),
			// which the cloud comparison later reads back by these names.
			xnNode=xml_Level.CreateNode(XmlNodeType.Element,"Level",null);
			RootNode_Level.InsertAfter(xnNode,RootNode_Level.LastChild);
			XmlAttribute NodeAttrib=xml_Level.CreateAttribute("id");
			NodeAttrib.Value=id.ToString();
			xnNode.Attributes.Append(NodeAttrib);
			NodeAttrib=xml_Level.CreateAttribute("s");
			NodeAttrib.Value=state.ToString();
			xnNode.Attributes.Append(NodeAttrib);
			NodeAttrib=xml_Level.CreateAttribute("r");
			NodeAttrib.Value=stars.ToString();
			xnNode.Attributes.Append(NodeAttrib);
			NodeAttrib=xml_Level.CreateAttribute("sc");
			NodeAttrib.Value=score.ToString();
			xnNode.Attributes.Append(NodeAttrib);
			NodeAttrib=xml_Level.CreateAttribute("t");
			// Invariant culture keeps the decimal point as "." (for example 12.5 and not 12,5),
			// matching the invariant float.Parse used when the file is read back.
			NodeAttrib.Value=playtime.ToString(CultureInfo.InvariantCulture);
			xnNode.Attributes.Append(NodeAttrib);
		}
		else
		{
			// An existing Level element must already carry all four attributes; GetNamedItem is
			// dereferenced without checks.
			xnNode.Attributes.GetNamedItem("s").Value=state.ToString();
			xnNode.Attributes.GetNamedItem("r").Value=stars.ToString();
			xnNode.Attributes.GetNamedItem("sc").Value=score.ToString();
			xnNode.Attributes.GetNamedItem("t").Value=playtime.ToString(CultureInfo.InvariantCulture);
		}

		// Children 1 through 20 of the root are mapped to PlayerPrefs keys purely by position.
		// This order must match the readers in the cloud comparison and in
		// CheckFileAndUpdatePreferences, and the layout of the bundled resource. Only coins and
		// gems are passed through FileEncryptor; the rest are stored as plain numbers.
		RootNode_Level.ChildNodes.Item(1).Attributes.GetNamedItem("value").Value=FileEncryptor.Encrypt(PlayerPrefs.GetFloat("TotalCoins",0).ToString());
		RootNode_Level.ChildNodes.Item(2).Attributes.GetNamedItem("value").Value=FileEncryptor.Encrypt(PlayerPrefs.GetFloat("TotalGems",0).ToString());
		RootNode_Level.ChildNodes.Item(3).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("BloodStatus",0).ToString();
		RootNode_Level.ChildNodes.Item(4).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("setSoundStatus",1).ToString();
		RootNode_Level.ChildNodes.Item(5).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("setMusicStatus",1).ToString();
		RootNode_Level.ChildNodes.Item(6).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetFloat("setVolume",1.0f).ToString(CultureInfo.InvariantCulture);
		RootNode_Level.ChildNodes.Item(7).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("bragEnabledFB",1).ToString();
		RootNode_Level.ChildNodes.Item(8).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("fb_opend",1).ToString();
		RootNode_Level.ChildNodes.Item(9).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("ZPReload",0).ToString();
		RootNode_Level.ChildNodes.Item(10).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("ZombiePack",0).ToString();
		RootNode_Level.ChildNodes.Item(11).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("EpisodeInAppDone",0).ToString();
		RootNode_Level.ChildNodes.Item(12).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("DoneInapp",0).ToString();
		RootNode_Level.ChildNodes.Item(13).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("FBLoginSuc",0).ToString();
		RootNode_Level.ChildNodes.Item(14).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("zombie_unlocked",0).ToString();
		RootNode_Level.ChildNodes.Item(15).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("power_1_unlocked",0).ToString();
		RootNode_Level.ChildNodes.Item(16).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("power_2_unlocked",0).ToString();
		RootNode_Level.ChildNodes.Item(17).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("power_6_unlocked",0).ToString();
		RootNode_Level.ChildNodes.Item(18).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("power_4_unlocked",0).ToString();
		RootNode_Level.ChildNodes.Item(19).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("power_5_unlocked",0).ToString();
		RootNode_Level.ChildNodes.Item(20).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("TotalKilledZombie",0).ToString();
		// Child 21 is written only when the document has more than 21 children, and any error
		// while writing it is ignored.
		if(RootNode_Level.ChildNodes.Count>21)
		{
			try
			{
				RootNode_Level.ChildNodes.Item(21).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("FBLoginSucFirst",0).ToString();
			}
			catch 
			{
				
			}
		}

		// Reads the stored maximum back as an int, so the stored value must decrypt to digits.
		MaxCompletedLevelID=int.Parse(FileEncryptor.Decrypt(MaxLevelNode.Attributes.GetNamedItem("id").Value.ToString()));
		// The new maximum is taken from the last_unlocked_level preference and not from id. For
		// example, with a stored 5, id 6 and a preference of 7, the stored value becomes
		// Encrypt("7"). When id is not above the stored value, it is left as is.
		if(id>MaxCompletedLevelID)
		{
			MaxLevelNode.Attributes.GetNamedItem("id").Value=FileEncryptor.Encrypt(PlayerPrefs.GetInt("last_unlocked_level",1).ToString());
		}
		// Saved locally before any sign-in check, so offline progress still reaches the file.
		xml_Level.Save(Application.persistentDataPath+"/CloudData_Level.xml");
		if(PlayGameServices.isSignedIn())
		{
			// Short pause before the whole document is serialized and uploaded.
			yield return new WaitForSeconds(0.1f);
			XMLData_Level=xml_Level.InnerXml;
			// Slot 1 carries level data; UpdateGoalData uses slot 0 for goals.
			PlayGameServices.setStateData(XMLData_Level.ToString(),1);
			Debug.LogError("Uploading Data : "+XMLData_Level);
		}
	}
	//update on failue
	public IEnumerator UpdateLevelDataOnFail()
	{
		// Refreshes the same positional settings as UpdateLevelData, but leaves Level elements and
		// LastSavedLevel untouched.
		RootNode_Level.ChildNodes.Item(1).Attributes.GetNamedItem("value").Value=FileEncryptor.Encrypt(PlayerPrefs.GetFloat("TotalCoins",0).ToString());
		RootNode_Level.ChildNodes.Item(2).Attributes.GetNamedItem("value").Value=FileEncryptor.Encrypt(PlayerPrefs.GetFloat("TotalGems",0).ToString());
		RootNode_Level.ChildNodes.Item(3).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("BloodStatus",0).ToString();
		RootNode_Level.ChildNodes.Item(4).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("setSoundStatus",1).ToString();
		RootNode_Level.ChildNodes.Item(5).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("setMusicStatus",1).ToString();
		RootNode_Level.ChildNodes.Item(6).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetFloat("setVolume",1.0f).ToString(CultureInfo.InvariantCulture);
		RootNode_Level.ChildNodes.Item(7).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("bragEnabledFB",1).ToString();
		RootNode_Level.ChildNodes.Item(8).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("fb_opend",1).ToString();
		RootNode_Level.ChildNodes.Item(9).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("ZPReload",0).ToString();
		RootNode_Level.ChildNodes.Item(10).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("ZombiePack",0).ToString();
		RootNode_Level.ChildNodes.Item(11).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("EpisodeInAppDone",0).ToString();
		RootNode_Level.ChildNodes.Item(12).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("DoneInapp",0).ToString();
		RootNode_Level.ChildNodes.Item(13).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("FBLoginSuc",0).ToString();
		RootNode_Level.ChildNodes.Item(14).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("zombie_unlocked",0).ToString();
		RootNode_Level.ChildNodes.Item(15).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("power_1_unlocked",0).ToString();
		RootNode_Level.ChildNodes.Item(16).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("power_2_unlocked",0).ToString();
		RootNode_Level.ChildNodes.Item(17).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("power_6_unlocked",0).ToString();
		RootNode_Level.ChildNodes.Item(18).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("power_4_unlocked",0).ToString();
		RootNode_Level.ChildNodes.Item(19).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("power_5_unlocked",0).ToString();
		RootNode_Level.ChildNodes.Item(20).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("TotalKilledZombie",0).ToString();
		if(RootNode_Level.ChildNodes.Count>21)
		{
			try
			{
				RootNode_Level.ChildNodes.Item(21).Attributes.GetNamedItem("value").Value=PlayerPrefs.GetInt("FBLoginSucFirst",0).ToString();
			}
			catch 
			{
				
			}
		}
		xml_Level.Save(Application.persistentDataPath+"/CloudData_Level.xml");

		// Upload happens only when signed in, after a one-second wait.
		if(PlayGameServices.isSignedIn())
		{
			yield return new WaitForSeconds(1);
			XMLData_Level=xml_Level.InnerXml;
			PlayGameServices.setStateData(XMLData_Level.ToString(),1);
		}
	}
	public IEnumerator UpdateGoalData(int id,string sortName,string DateCopleted,int status)
	{
		// The Goal element must already exist in the document; unlike levels, none is created
		// here, and the lookup result is used without a null check.
		XmlNode xnNode=xml_Goal.SelectSingleNode("Resources/Goal[@id="+id+"]");
		xnNode.Attributes.GetNamedItem("d").Value=DateCopleted;
		xnNode.Attributes.GetNamedItem("s").Value="1";
		
		// Saved locally first, then uploaded to slot 0 only when signed in.
		xml_Goal.Save(Application.persistentDataPath+"/CloudData_Goal.xml");
		if(PlayGameServices.isSignedIn())
		{
			yield return new WaitForSeconds(1);
			XMLData_Goal=xml_Goal.InnerXml;
			PlayGameServices.setStateData(XMLData_Goal.ToString(),0);
		}
	}
	/// <summary>
	/// Decides between the cloud and local level documents by comparing their decrypted
	/// LastSavedLevel ids.
	/// </summary>
	public IEnumerator CompareLocalStausWithCloudStatus_Level(string xmlData)
	{
		yield return new WaitForSeconds (0.1f);
		// The received string goes through a temporary file and is loaded from there.
		File.WriteAllText(Application.persistentDataPath+"/CloudData_Level_Temp.xml",xmlData);
		XmlDocument xmlCloudFile=new XmlDocument();
		xmlCloudFile.Load(Application.persistentDataPath+"/CloudData_Level_Temp.xml");
		XmlNode CloudMaxLevelNode=xmlCloudFile.SelectSingleNode("Resources/LastSavedLevel");
		int CloudLastCompletedLevel=0;
		int LocalLastCompletedLevel=0;
		// When the cloud document has no LastSavedLevel id, both counters stay 0 and nothing is
		// adopted.
		if(CloudMaxLevelNode!=null && CloudMaxLevelNode.Attributes.GetNamedItem("id") !=null)
		 {
			CloudLastCompletedLevel=int.Parse(FileEncryptor.Decrypt(CloudMaxLevelNode.Attributes.GetNamedItem("id").Value));
			LocalLastCompletedLevel=int.Parse(FileEncryptor.Decrypt(MaxLevelNode.Attributes.GetNamedItem("id").Value));
		}
		// The cloud copy wins only when it is strictly further ahead, for example cloud 25 against
		// local 18. Equal or lower values leave local data alone.
		if(CloudLastCompletedLevel>LocalLastCompletedLevel)
		{
			// The cloud document becomes the local file and the temp file is removed. xml_Level is
			// reloaded and every cached node and the maximum are taken again from the new tree.
			xmlCloudFile.Save(Application.persistentDataPath+"/CloudData_Level.xml");
			File.Delete(Application.persistentDataPath+"/CloudData_Level_Temp.xml");
			xml_Level.Load(Application.persistentDataPath+"/CloudData_Level.xml");
			MaxLevelNode=xml_Level.SelectSingleNode("Resources/LastSavedLevel");
			MaxCompletedLevelID=int.Parse(FileEncryptor.Decrypt(MaxLevelNode.Attributes.GetNamedItem("id").Value));
			RootNode_Level=xml_Level.SelectSingleNode("Resources");
			// Copies score, stars and time of each level from 1 to the maximum into levelInfo. A
			// level with a missing element is skipped, and a level whose attributes fail to parse
			// is skipped through the empty catch.
			for(int i=1;i<=MaxCompletedLevelID;i++)
			 {
				try
					{
						XmlNode xnNode=xml_Level.SelectSingleNode("Resources/Level[@id="+i+"]");
						if(xnNode!=null)
						{
							insert_Data_updated(i,int.Parse(xnNode.Attributes.GetNamedItem("sc").Value),int.Parse(xnNode.Attributes.GetNamedItem("r").Value),float.Parse(xnNode.Attributes.GetNamedItem("t").Value,CultureInfo.InvariantCulture));
						}
					}
					catch
					{
					}
			}
			// Episodes are blocks of 20 levels, counted as ceil(max/20). For max 45 this gives
			// ceil(2.25) = 3, so episodes 2 and 3 get status 1.
			int EpisodeID=Mathf.CeilToInt(float.Parse(MaxCompletedLevelID.ToString())/20f);
			for(int i=2;i<=EpisodeID;i++)
		 	{
				PlayerPrefs.SetInt("episod_"+i+"_status",1);
			}
			PlayerPrefs.SetInt("last_unlocked_level",MaxCompletedLevelID);
			// When max is not the last level of an episode, the next level is unlocked in
			// levelInfo. For 45: 3*20 = 60 is not 45, so level 46 gets status 1. For 40: 2*20 =
			// 40, so nothing is unlocked here, and checkLastEpisod handles the boundary.
			if(MaxCompletedLevelID!=Mathf.CeilToInt(float.Parse(MaxCompletedLevelID.ToString())/20f)*20)
			{
				string sql="update levelInfo set status = 1 where id = "+(MaxCompletedLevelID+1);
				IDbCommand dbcmd=s_mainCamera.dbcon.CreateCommand();
				dbcmd.CommandText=sql;
				dbcmd.ExecuteNonQuery();
				dbcmd.Dispose();
			}

			// Coins and gems are stored encrypted. The local values are only raised here, never
			// lowered, when the cloud holds more.
			float CoinsCount=float.Parse(FileEncryptor.Decrypt(RootNode_Level.ChildNodes.Item(1).Attributes.GetNamedItem("value").Value.ToString()));
			float GemsCount=float.Parse(FileEncryptor.Decrypt(RootNode_Level.ChildNodes.Item(2).Attributes.GetNamedItem("value").Value.ToString()));
			if(s_mainCamera.Coins<CoinsCount)
			{
				s_mainCamera.Coins=CoinsCount;
				PlayerPrefs.SetFloat("TotalCoins",CoinsCount);
			}
			if(s_mainCamera.Gems<GemsCount)
			{
				s_mainCamera.Gems=GemsCount;
				PlayerPrefs.SetFloat("TotalGems",GemsCount);
			}
			// The remaining settings are overwritten from the adopted document, by the same child
			// positions used when writing.
			PlayerPrefs.SetInt("BloodStatus",int.Parse(RootNode_Level.ChildNodes.Item(3).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("setSoundStatus",int.Parse(RootNode_Level.ChildNodes.Item(4).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("setMusicStatus",int.Parse(RootNode_Level.ChildNodes.Item(5).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetFloat("setVolume",float.Parse(RootNode_Level.ChildNodes.Item(6).Attributes.GetNamedItem("value").Value.ToString(),CultureInfo.InvariantCulture));
			PlayerPrefs.SetInt("bragEnabledFB",int.Parse(RootNode_Level.ChildNodes.Item(7).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("fb_opend",int.Parse(RootNode_Level.ChildNodes.Item(8).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("ZPReload",int.Parse(RootNode_Level.ChildNodes.Item(9).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("ZombiePack",int.Parse(RootNode_Level.ChildNodes.Item(10).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("EpisodeInAppDone",int.Parse(RootNode_Level.ChildNodes.Item(11).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("DoneInapp",int.Parse(RootNode_Level.ChildNodes.Item(12).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("FBLoginSuc",int.Parse(RootNode_Level.ChildNodes.Item(13).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("zombie_unlocked",int.Parse(RootNode_Level.ChildNodes.Item(14).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("power_1_unlocked",int.Parse(RootNode_Level.ChildNodes.Item(15).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("power_2_unlocked",int.Parse(RootNode_Level.ChildNodes.Item(16).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("power_6_unlocked",int.Parse(RootNode_Level.ChildNodes.Item(17).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("power_4_unlocked",int.Parse(RootNode_Level.ChildNodes.Item(18).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("power_5_unlocked",int.Parse(RootNode_Level.ChildNodes.Item(19).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("TotalKilledZombie",int.Parse(RootNode_Level.ChildNodes.Item(20).Attributes.GetNamedItem("value").Value.ToString()));
			// Child 21 is optional, as in the writers; parse errors are ignored.
			if(RootNode_Level.ChildNodes.Count>21)
			{
				try
				{
					PlayerPrefs.SetInt("FBLoginSucFirst",int.Parse(RootNode_Level.ChildNodes.Item(21).Attributes.GetNamedItem("value").Value.ToString()));
				}
				catch 
				{
					
				}
			}
			// Marks the maximum level itself as status 1 in levelInfo.
			UpdateToLastCompletedLevel(MaxCompletedLevelID);
			int episodToUnlock=Mathf.CeilToInt(float.Parse(MaxCompletedLevelID.ToString())/20f);
			for(int i=2;i<=episodToUnlock;i++)
			{
				PlayerPrefs.SetInt("episod_"+i+"_status",1);
			}
			// After adoption the cloud value equals MaxCompletedLevelID, because the saved file is
			// the cloud's document.
			checkLastEpisod(CloudLastCompletedLevel);

			// SendMessage calls unlockStatus on components of the main camera's GameObject,
			// passing the adopted level.
			Camera.main.SendMessage("unlockStatus",CloudLastCompletedLevel);
		}
		else if(CloudLastCompletedLevel<LocalLastCompletedLevel)
		{
		}
		// Sent in every outcome, including when nothing was adopted.
		Camera.main.SendMessage("callGPGSPopUp");
	}
	/// <summary>
	/// Acts only when lastlevel is exactly 20, 40, 60, 80, 100 or 120 and the following episode's
	/// status is still 0. For example, with max 40 the loop above flagged only episode 2, so the 40
	/// branch runs.
	/// </summary>
	void checkLastEpisod(int lastlevel)
	{
		// Reaching level 20 unlocks episode 2 directly, with no check on EpisodeInAppDone, unlike
		// the later branches.
		if(lastlevel==20 && PlayerPrefs.GetInt("episod_2_status") ==0)
			{
				PlayerPrefs.SetInt("active_episod",2);
				PlayerPrefs.SetInt("last_played_level",20);
				PlayerPrefs.SetInt("episodToUnlock",2);
				s_menu.episod_unlocked=true;
			}
			else if(lastlevel==40 && PlayerPrefs.GetInt("episod_3_status") ==0)
			{
				PlayerPrefs.SetInt("last_played_level",40);
				if(PlayerPrefs.GetInt("EpisodeInAppDone",0)==1)
				{
					// The next episode is ceil(lastlevel/20)+1, for example 40 gives 2+1 = 3.
					PlayerPrefs.SetInt("episodToUnlock",Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20f)+1);
					PlayerPrefs.SetInt("active_episod",Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20f)+1);
					s_menu.episod_unlocked=true;
				}
				else
				{
					PlayerPrefs.SetInt("last_level_reached",40);
					// Stores the current local time in DateTime.ToBinary form as a string;
					// DateTime.FromBinary turns it back into a DateTime.
					PlayerPrefs.SetString("labUnlockResponce",DateTime.Now.ToBinary().ToString());
				}
				
			}
			else if(lastlevel==60 && PlayerPrefs.GetInt("episod_4_status") ==0)
			{
				PlayerPrefs.SetInt("last_played_level",60);
				if(PlayerPrefs.GetInt("EpisodeInAppDone",0)==1)
				{
					PlayerPrefs.SetInt("episodToUnlock",Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20f)+1);
					PlayerPrefs.SetInt("active_episod",Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20f)+1);
					s_menu.episod_unlocked=true;
				}
				else
				{
					PlayerPrefs.SetInt("last_level_reached",60);
					PlayerPrefs.SetString("labUnlockResponce",DateTime.Now.ToBinary().ToString());
				}
				
			}
			else if(lastlevel==80 && PlayerPrefs.GetInt("episod_5_status") ==0)
			{
				PlayerPrefs.SetInt("last_played_level",80);
				if(PlayerPrefs.GetInt("EpisodeInAppDone",0)==1)
				{
					PlayerPrefs.SetInt("episodToUnlock",Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20f)+1);
					PlayerPrefs.SetInt("active_episod",Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20f)+1);
					s_menu.episod_unlocked=true;
				}
				else
				{
					PlayerPrefs.SetInt("last_level_reached",80);
					PlayerPrefs.SetString("labUnlockResponce",DateTime.Now.ToBinary().ToString());
				}
				
			}
			else if(lastlevel==100 && PlayerPrefs.GetInt("episod_6_status") ==0)
			{
				PlayerPrefs.SetInt("last_played_level",100);
				if(PlayerPrefs.GetInt("EpisodeInAppDone",0)==1)
				{
					PlayerPrefs.SetInt("episodToUnlock",Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20f)+1);
					PlayerPrefs.SetInt("active_episod",Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20f)+1);
					s_menu.episod_unlocked=true;
				}
				else
				{
					PlayerPrefs.SetInt("last_level_reached",100);
					PlayerPrefs.SetString("labUnlockResponce",DateTime.Now.ToBinary().ToString());
				}
				
			}
			else if(lastlevel==120 && PlayerPrefs.GetInt("episod_7_status") ==0)
			{
				PlayerPrefs.SetInt("last_played_level",120);
				if(PlayerPrefs.GetInt("EpisodeInAppDone",0)==1)
				{
					PlayerPrefs.SetInt("episodToUnlock",Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20f)+1);
					PlayerPrefs.SetInt("active_episod",Mathf.CeilToInt(float.Parse(lastlevel.ToString())/20f)+1);
					s_menu.episod_unlocked=true;
				}
				else
				{
					PlayerPrefs.SetInt("last_level_reached",120);
					PlayerPrefs.SetString("labUnlockResponce",DateTime.Now.ToBinary().ToString());
				}
				
			}
	}
	/// <summary>
	/// Merges goal completion from the cloud into the local goal file, then syncs the database, the
	/// goal list and achievements.
	/// </summary>
	public IEnumerator CompareLocalStausWithCloudStatus_Goal(string xmlData)
	{
		yield return new WaitForSeconds (1);
		File.WriteAllText(Application.persistentDataPath+"/CloudData_Goal_Temp.xml",xmlData);
		XmlDocument xmlCloudFile=new XmlDocument();
		xmlCloudFile.Load(Application.persistentDataPath+"/CloudData_Goal_Temp.xml");
		XmlNode CloudMaxLevelNode=xmlCloudFile.SelectSingleNode("Resources/LastSavedLevel");
		
			// A goal completed here that the cloud's copy has still open is kept completed.
			foreach(XmlNode localGoal in xml_Goal.SelectNodes("Resources/Goal[@s='1']"))
			{
				// Matches goals between the two documents by id attribute.
				XmlNode cloudGoal=xmlCloudFile.SelectSingleNode("Resources/Goal[@id="+localGoal.Attributes.GetNamedItem("id").Value+"]");
				if(cloudGoal!=null && cloudGoal.Attributes.GetNamedItem("s").Value!="1")
					cloudGoal.ParentNode.ReplaceChild(xmlCloudFile.ImportNode(localGoal,true),cloudGoal);
			}
			// The merged cloud document replaces the local goal file and is reloaded into
			// xml_Goal.
			xmlCloudFile.Save(Application.persistentDataPath+"/CloudData_Goal.xml");
			File.Delete(Application.persistentDataPath+"/CloudData_Goal_Temp.xml");
			xml_Goal.Load(Application.persistentDataPath+"/CloudData_Goal.xml");
			// Goal ids are looked up as 1 through the number of Goal elements, so ids must run
			// from 1 without gaps. A missing id yields a null node.
			for(int i=1;i<=xml_Goal.SelectNodes("Resources/Goal").Count;i++)
			{
				XmlNode xnNode=xml_Goal.SelectSingleNode("Resources/Goal[@id="+i+"]");
				if(xnNode.Attributes.GetNamedItem("s").Value=="1")
				{
					// Each completed goal is written to goalInfo, and its id is collected into
					// CompletedGoals for fillNewData.
					insert_Data_GoalData(i,xnNode.Attributes.GetNamedItem("d").Value,1);	
				}
			}
			// fillNewData must run after the database update above, so that its query for open
			// goals excludes the goals just completed.
			fillNewData();
		udpateGoalsToGoogle();
	}
	void fillNewData()
	{
		
		// For each completed id, records the position of the matching entry in
		// mlist_notCompletedGoals (the first equal element, through IndexOf).
		for(int k=0;k<CompletedGoals.Count;k++)
		{
			for(int j=0;j<s_mainCamera.mlist_notCompletedGoals.Count;j++)
			{
				goals gol=s_mainCamera.mlist_notCompletedGoals[j];
				if (gol.id == CompletedGoals[k])
				{
					goalToComplete.Add(s_mainCamera.mlist_notCompletedGoals.IndexOf(gol));
				}
			}
		}
		// Zeroes goalPrefs_1 through goalPrefs_N for the current list length N before the list
		// changes.
		for (int i=0; i<=s_mainCamera.mlist_notCompletedGoals.Count-1; i++)
		{
			PlayerPrefs.SetInt("goalPrefs_"+(i+1),0);
		}
		// Fetches up to four open goals in ascending priority value, to serve as replacements.
		string sql = "SELECT * FROM goalInfo where status = 0 ORDER BY priority ASC LIMIT 4";
		IDbCommand dbcmd;
		dbcmd = s_mainCamera.dbcon.CreateCommand();
		dbcmd.CommandText = sql;
		IDataReader reader = dbcmd.ExecuteReader();
		int replaced=0;
		while(reader.Read()) 
		{
			// Each row fills one recorded slot unless its id is already in the list, and replaced
			// counts the slots filled. Example: with completed goals at positions 0 and 2 and
			// query ids 3, 8 and 9, where 3 is already listed, 8 goes to position 0 and 9 to
			// position 2.
			if(replaced<goalToComplete.Count)
			{
				if(s_mainCamera.mlist_notCompletedGoals.Any(p=> p.id == reader.GetInt32(0)))
				{
					print(reader.GetInt32(0)+",reader value in if");
				}
				else
				{
				s_mainCamera.mlist_notCompletedGoals.RemoveAt(goalToComplete[replaced]);
				s_mainCamera.mlist_notCompletedGoals.Insert(goalToComplete[replaced],new goals(reader.GetInt32(0),reader.GetString(1),reader.GetString(2),reader.GetInt32(3),reader.GetInt32(4),reader.GetInt32(5),reader.GetString(6),reader.GetInt32(7),reader.GetInt32(8), 0 ,reader.GetString(9),reader.GetString(10)));
				replaced++;
				}
			}
		} 
		reader.Close();
		reader = null;
		dbcmd.Dispose();
		dbcmd = null;

		// Drops entries whose currentValue has reached limit. The i-- makes the element that
		// shifted into position i get checked too.
		for(int i=0;i<s_mainCamera.mlist_notCompletedGoals.Count;i++)
		{
			if(s_mainCamera.mlist_notCompletedGoals[i].currentValue >=s_mainCamera.mlist_notCompletedGoals[i].limit)
			{
				s_mainCamera.mlist_notCompletedGoals.RemoveAt(i);
				i--;
			}
		}
		// Orders the remaining goals by ascending priority before their progress is written back.
		s_mainCamera.mlist_notCompletedGoals.Sort(
			delegate(goals G1, goals G2) 
			{
				return G1.priority.CompareTo(G2.priority);
			}
		);
		// goalPrefs_n holds the currentValue of the goal at 1-based position n after sorting.
		for (int i=0; i<s_mainCamera.mlist_notCompletedGoals.Count; i++)
		{
			PlayerPrefs.SetInt("goalPrefs_"+(i+1),s_mainCamera.mlist_notCompletedGoals[i].currentValue);
		}
		// Both lists are cleared so the next merge starts empty.
		goalToComplete.Clear();
		CompletedGoals.Clear();
	}
	#region Database Function
	void insert_Data_updated(int levelID,int score,int stars,float time)
	{
		IDbCommand dbcmd=s_mainCamera.dbcon.CreateCommand();
		string sql3="UPDATE levelInfo SET levelScore = @score,levelTime = @time,levelBestTime = @time,totalStar = @stars,status = "+1+" WHERE id = @levelID"+string.Empty;
		dbcmd.CommandText=sql3;
		IDbDataParameter scoreParam=dbcmd.CreateParameter();
		scoreParam.ParameterName="@score";
		scoreParam.Value=score;
		dbcmd.Parameters.Add(scoreParam);
		IDbDataParameter timeParam=dbcmd.CreateParameter();
		timeParam.ParameterName="@time";
		timeParam.Value=time;
		dbcmd.Parameters.Add(timeParam);
		IDbDataParameter starsParam=dbcmd.CreateParameter();
		starsParam.ParameterName="@stars";
		starsParam.Value=stars;
		dbcmd.Parameters.Add(starsParam);
		IDbDataParameter levelParam=dbcmd.CreateParameter();
		levelParam.ParameterName="@levelID";
		levelParam.Value=levelID;
		dbcmd.Parameters.Add(levelParam);
		dbcmd.ExecuteNonQuery();
		dbcmd.Dispose();
		dbcmd=null;
		sql3=null;
	}
	/// <summary>
	/// Marks a goal in goalInfo. Status and id are ints concatenated into the SQL, while the date
	/// is bound as a parameter and a null date becomes DBNull.
	/// </summary>
	void insert_Data_GoalData(int GoalID,string DateCompleted,int status)
	{
		IDbCommand dbcmd=s_mainCamera.dbcon.CreateCommand();
		string sql3="UPDATE goalInfo SET status = "+status+" , dateCompleted = @dateCompleted WHERE id = "+GoalID;
		dbcmd.CommandText=sql3;
		IDbDataParameter dateParam=dbcmd.CreateParameter();
		dateParam.ParameterName="@dateCompleted";
		dateParam.Value=(object)DateCompleted ?? DBNull.Value;
		dbcmd.Parameters.Add(dateParam);
		dbcmd.ExecuteNonQuery();
		dbcmd.Dispose();
		dbcmd=null;
		// Recorded so that fillNewData knows which list slots to refill.
		CompletedGoals.Add(GoalID);
	}
	#endregion
	/// <summary>
	/// Sets status 1 on a single level. Any database error is ignored.
	/// </summary>
	void UpdateToLastCompletedLevel(int LastCompletedLevel)
	{
		try
		{
			IDbCommand dbcmd=s_mainCamera.dbcon.CreateCommand();
			string sql3="UPDATE levelInfo SET status = "+1+" WHERE id = "+LastCompletedLevel+string.Empty;
			dbcmd.CommandText=sql3;
			dbcmd.ExecuteNonQuery();
			dbcmd.Dispose();
			dbcmd=null;
			sql3=null;
		}
		catch
		{
			
		}
	}
	/// <summary>
	/// Restores settings into PlayerPrefs straight from the level file on disk, not from xml_Level,
	/// so it does not depend on Start's delayed load. It uses the same child positions, and coins
	/// and gems are only raised, as in the cloud comparison.
	/// </summary>
	public IEnumerator CheckFileAndUpdatePreferences()
	{
		if(File.Exists(Application.persistentDataPath+"/CloudData_Level.xml"))
		{
			XmlDocument xmlTempDoc=new XmlDocument();
			xmlTempDoc.Load(Application.persistentDataPath+"/CloudData_Level.xml");
			
			XmlNode RootNode_LevelTemp=xmlTempDoc.SelectSingleNode("Resources");
		
			float CoinsCount=float.Parse(FileEncryptor.Decrypt(RootNode_LevelTemp.ChildNodes.Item(1).Attributes.GetNamedItem("value").Value.ToString()));
			float GemsCount=float.Parse(FileEncryptor.Decrypt(RootNode_LevelTemp.ChildNodes.Item(2).Attributes.GetNamedItem("value").Value.ToString()));
			if(s_mainCamera.Coins<CoinsCount)
			{
				s_mainCamera.Coins=CoinsCount;
				PlayerPrefs.SetFloat("TotalCoins",CoinsCount);
			}
			if(s_mainCamera.Gems<GemsCount)
			{
				s_mainCamera.Gems=GemsCount;
				PlayerPrefs.SetFloat("TotalGems",GemsCount);
			}
			PlayerPrefs.SetInt("BloodStatus",int.Parse(RootNode_LevelTemp.ChildNodes.Item(3).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("setSoundStatus",int.Parse(RootNode_LevelTemp.ChildNodes.Item(4).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("setMusicStatus",int.Parse(RootNode_LevelTemp.ChildNodes.Item(5).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetFloat("setVolume",float.Parse(RootNode_LevelTemp.ChildNodes.Item(6).Attributes.GetNamedItem("value").Value.ToString(),CultureInfo.InvariantCulture));
			PlayerPrefs.SetInt("bragEnabledFB",int.Parse(RootNode_LevelTemp.ChildNodes.Item(7).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("fb_opend",int.Parse(RootNode_LevelTemp.ChildNodes.Item(8).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("ZPReload",int.Parse(RootNode_LevelTemp.ChildNodes.Item(9).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("ZombiePack",int.Parse(RootNode_LevelTemp.ChildNodes.Item(10).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("EpisodeInAppDone",int.Parse(RootNode_LevelTemp.ChildNodes.Item(11).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("DoneInapp",int.Parse(RootNode_LevelTemp.ChildNodes.Item(12).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("FBLoginSuc",int.Parse(RootNode_LevelTemp.ChildNodes.Item(13).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("zombie_unlocked",int.Parse(RootNode_LevelTemp.ChildNodes.Item(14).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("power_1_unlocked",int.Parse(RootNode_LevelTemp.ChildNodes.Item(15).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("power_2_unlocked",int.Parse(RootNode_LevelTemp.ChildNodes.Item(16).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("power_6_unlocked",int.Parse(RootNode_LevelTemp.ChildNodes.Item(17).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("power_4_unlocked",int.Parse(RootNode_LevelTemp.ChildNodes.Item(18).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("power_5_unlocked",int.Parse(RootNode_LevelTemp.ChildNodes.Item(19).Attributes.GetNamedItem("value").Value.ToString()));
			PlayerPrefs.SetInt("TotalKilledZombie",int.Parse(RootNode_LevelTemp.ChildNodes.Item(20).Attributes.GetNamedItem("value").Value.ToString()));
			if(RootNode_LevelTemp != null && RootNode_LevelTemp.ChildNodes.Count>21)
			{
				try
				{
					PlayerPrefs.SetInt("FBLoginSucFirst",int.Parse(RootNode_LevelTemp.ChildNodes.Item(21).Attributes.GetNamedItem("value").Value.ToString()));
				}
				catch 
				{
					
				}
			}
		}
		// The wait comes after all the work, so a caller that yields on this coroutine resumes one
		// second later.
		yield return new WaitForSeconds(1);
	}
	/// <summary>
	/// Sends every goal with status 1 in goalInfo to PlayGameServices.unlockAchievement, using the
	/// goalAchId column as the achievement id. When not signed in, the rows are still read but
	/// nothing is sent.
	/// </summary>
	void udpateGoalsToGoogle()
	{
		IDbCommand dbcmd=s_mainCamera.dbcon.CreateCommand();
		IDataReader reader;
		string sql="SELECT id,goalAchId FROM goalInfo WHERE status = "+1+string.Empty;
		dbcmd.CommandText=sql;
		reader=dbcmd.ExecuteReader();
		while(reader.Read())
		{
			if(PlayGameServices.isSignedIn())
			{
				PlayGameServices.unlockAchievement(reader.GetString(1),false);
			}
		}
		dbcmd.Dispose();
		dbcmd=null;
		reader.Close();
		reader=null;
		sql=null;
	}
}
