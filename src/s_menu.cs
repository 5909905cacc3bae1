/*
 * Drives the main menu screen. Start fills each unlocked episode tile with its star total from the
 * levelInfo table. OnEnable refreshes the energy countdown, the Facebook request badge and the
 * Google sign-in button. The static episod_rays flag, set in Start and polled by Update, makes
 * onActive run once. When episod_unlocked is true, onActive runs the unlock chain
 * (unlockNextLevel, pipe_anim, animate_rays, callLevelScreen); otherwise it scrolls to and
 * highlights the current episode. Static fields share this state with the other menu scripts.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Data;

public class s_menu : MonoBehaviour {

	/// <summary>
	/// Episode being highlighted. setRaysPos places rays and arrow from it (1 to 7), and
	/// callLevelScreen saves it as active_episod.
	/// </summary>
	public static int episod_no =0;
	/// <summary>
	/// onActive shows and pulses the new-goal badge when this is 1 and hides it when it is 0; other
	/// values leave the badge as it is.
	/// </summary>
	public static int newGoal;
	/// <summary>
	/// When true at onActive, the unlock sequence runs instead of the plain highlight; onActive and
	/// pipe_anim both clear it.
	/// </summary>
	public static bool episod_unlocked = false;
	/// <summary>
	/// One-shot trigger: Update calls onActive while this is true, and onActive clears it first, so
	/// each setting runs onActive once.
	/// </summary>
	public static bool episod_rays = false;
	string txtDisplayTime;
	
	tk2dTextMesh episod_text;
	tk2dTextMesh energy_time;
	tk2dTextMesh energy_text;
	
	public GameObject pop_up;
	
	GameObject rays;
	GameObject raysParticle;
	GameObject arrow;
	
	public int starsInaRaw;
	
	GameObject FB_Mail;
	/// <summary>
	/// True once graphRequestEvent has filled the badge since the last enable; UpdateFB_Msg only
	/// shows the badge again while this holds.
	/// </summary>
	bool isLoadappRequest = false;
	
	
	// Use this for initialization
	
	void Start () {
		// rays, arrow and raysParticle must exist in the scene, because later methods use them
		// directly.
		rays = GameObject.Find("rays");
		arrow = transform.FindChild("main_design").FindChild("arrow").gameObject;	
		raysParticle = GameObject.Find("raysParticle");
		FB_Mail = transform.FindChild("btn_fbmail").gameObject;
		
		// Makes the next Update call onActive.
		episod_rays = true;
		count_star();
		
		newGoal =1;
	}
	
	void count_star() {
		
		IDbCommand cmnd;
		IDataReader reader;
		
		GameObject main_design = transform.FindChild("main_design").gameObject;
		
		// Each episode covers 20 consecutive level ids. For i = 3, end_limit is 60 and start_limit
		// is 41, so the query sums totalStar over ids 41 to 60.
		for(int i=1;i<=7;i++)
		{
			int end_limit = 20 * i;
			int start_limit = end_limit - 19;
			
			// Only episodes whose saved status is 1 get their tile text set; the other tiles keep
			// their existing text.
			if(PlayerPrefs.GetInt("episod_"+i+"_status") == 1) {
			
				cmnd = s_mainCamera.dbcon.CreateCommand();
				
				string sqlQuery = "SELECT SUM(totalStar) FROM levelInfo where id <= "+ end_limit +" AND id >= "+ start_limit;
				cmnd.CommandText = sqlQuery;
					
				reader = cmnd.ExecuteReader();
				
				while(reader.Read())	
				{
					episod_text = main_design.transform.FindChild("episod_"+i).FindChild("btn_star_"+i).FindChild("text_star_"+i).GetComponent <tk2dTextMesh>();
					// Shown as "sum/60", with the sum read as a 16-bit value.
					episod_text.text = ""+reader.GetInt16(0)+"/60";
					episod_text.Commit();
					episod_text = null;
				}
				
				// The command and reader are released before the next episode's query.
				cmnd.Dispose();cmnd = null;
				reader.Close(); reader = null;
			}
		}
		
		main_design = null;
	}
	
	void OnEnable() {
		
		isLoadappRequest = false;
		if(s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn()){
			Camera.main.GetComponent<fbModule>().checkRequestReceived();
		}
			
		Camera.main.SendMessage("update_Data");
		
		// Restarts the energy display each time the screen is enabled.
		StartCoroutine(SetTimer());
		
		
		// Paired with the unsubscribe in OnDisable, so handlers do not pile up across enables.
		fbModule.graphRequestEvent += graphRequestEvent;
		// Runs after isLoadappRequest is reset, so the badge stays hidden until graphRequestEvent
		// reports requests.
		UpdateFB_Msg();
		
		if(transform.FindChild("btn_tw") != null)
		{
			// Whenever this screen has a btn_tw child, the btn_tw under menu/main_screen is found
			// through a global lookup and destroyed.
			Destroy(GameObject.Find("menu").transform.FindChild("main_screen").FindChild("btn_tw").gameObject);
		}
		
		// The rate button is shown only until DoneReview is saved as nonzero.
		if(transform.FindChild("btn_rateMain") != null && PlayerPrefs.GetInt("DoneReview", 0) == 0)
			transform.FindChild("btn_rateMain").gameObject.SetActive(true);
		
		
		
		
		
		// Copies the current sign-in state into GoogleSignIn, then shows the G+ button only while
		// signed out; onActive repeats this check.
		if(PlayGameServices.isSignedIn())
			PlayerPrefs.SetInt("GoogleSignIn", 1);
		else
			PlayerPrefs.SetInt("GoogleSignIn", 0);
		
		if(PlayerPrefs.GetInt("GoogleSignIn", 0) == 0){
			if(transform.FindChild("btn_G+") != null){
				transform.FindChild("btn_G+").gameObject.SetActive(true);
			}
			
		}else
		{
			if(transform.FindChild("btn_G+") != null){
				transform.FindChild("btn_G+").gameObject.SetActive(false);
			}
		}
		
		
	
	}
	
	void OnDisable(){
		fbModule.graphRequestEvent -= graphRequestEvent;
	}
	
	/// <summary>
	/// Fills the request badge only while the main screen is showing and the power screen is
	/// hidden (or not made yet: s_touch_handler makes it at the first level tap), and only for a
	/// successful appRequest with at least one request.
	/// </summary>
	void graphRequestEvent(bool isStatus, string msg){
		
		if(GameObject.Find("menu").transform.FindChild("main_screen").gameObject.activeSelf && GameObject.Find("power_screen") == null && isStatus && msg.Equals("appRequest") && fbModule.appRequestsData.Count > 0 )
		{
			FB_Mail.transform.FindChild("txt_back").gameObject.SetActive(true);
			FB_Mail.transform.FindChild("text_social_media").gameObject.SetActive(true);
			
			FB_Mail.transform.FindChild("text_social_media").GetComponent<tk2dTextMesh>().text = fbModule.appRequestsData.Count.ToString();
			FB_Mail.transform.FindChild("text_social_media").GetComponent<tk2dTextMesh>().Commit();
			// Lets later UpdateFB_Msg calls keep showing the badge.
			isLoadappRequest = true;
		}
	}
	
	/// <summary>
	/// Hides the badge first and shows the request count only if a request event was seen since
	/// enable, the device is online, the user is logged in and requests are nonempty; losing any of
	/// these hides it.
	/// </summary>
	void UpdateFB_Msg(){
		
		if(FB_Mail == null)
		{
			FB_Mail = transform.FindChild("btn_fbmail").gameObject;
		}
		
		FB_Mail.transform.FindChild("txt_back").gameObject.SetActive(false);
		FB_Mail.transform.FindChild("text_social_media").gameObject.SetActive(false);
		
		if(isLoadappRequest && s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn() && fbModule.appRequestsData.Count > 0){
			FB_Mail.transform.FindChild("txt_back").gameObject.SetActive(true);
			FB_Mail.transform.FindChild("text_social_media").gameObject.SetActive(true);
					
			FB_Mail.transform.FindChild("text_social_media").GetComponent<tk2dTextMesh>().text = fbModule.appRequestsData.Count.ToString();
			FB_Mail.transform.FindChild("text_social_media").GetComponent<tk2dTextMesh>().Commit();
		}
	}
	
	
	/// <summary>
	/// After 0.5 s it makes the rays transparent and places them with setRaysPos. It then raises
	/// alpha from 0 in 0.03 steps, about 34 steps with 0.01 s waits each, and finally spins the
	/// rays endlessly.
	/// </summary>
	IEnumerator animate_rays() {
		
		if(s_mainCamera.isInternetAvailable() && fbModule.userLoggedIn()){
			transform.FindChild("main_design").SendMessage("FB_Update_Lab");
		}
		
		tk2dSprite sprite = rays.GetComponent<tk2dSprite>();	
		
		yield return new WaitForSeconds(0.5f);
		sprite.color = new Color(0,0,0,0);
		
		setRaysPos();
		
		for(float i=0;i<=1;i+=0.03f) {
			sprite.color = new Color(1,1,1,i);
			yield return new WaitForSeconds(0.01f);
		}
			
		// iTween RotateBy counts in full turns, so the rays turn twice around z every 6 s, looping
		// linearly.
		iTween.RotateBy(rays,iTween.Hash("x",0,"y",0,"z",-2f,"time",6f,"loopType","loop","easeType","linear"));
		
		sprite = null;
		Camera.main.SendMessage("update_Data");
		
		yield break;
	}
	
	/// <summary>
	/// Uses fixed positions for episodes 1 to 7, with the arrow turned 180 on odd episodes and 270
	/// on even ones. Any other episod_no keeps the previous positions but still activates the rays
	/// and arrow.
	/// </summary>
	void setRaysPos() {
		
		if(episod_no == 1)
		{	
			rays.transform.localPosition = new Vector3(-5.15f,0.33f,-1.5f);
			arrow.transform.localEulerAngles = new Vector3(0,0,180);
			arrow.transform.localPosition = new Vector3(-5.14f,2.21f,-1.9f);
		}
		else if(episod_no == 2)
		{	
			rays.transform.localPosition = new Vector3(1.43f,2.6f,-1.5f);
			arrow.transform.localEulerAngles = new Vector3(0,0,270);
			arrow.transform.localPosition = new Vector3(-0.96f,3.02f,-1.9f);
		}
		else if(episod_no == 3)
		{		
			rays.transform.localPosition = new Vector3(7.48f,0.12f,-1.5f);
			arrow.transform.localEulerAngles = new Vector3(0,0,180);
			arrow.transform.localPosition = new Vector3(7.47f,1.91f,-1.9f);
		}
		else if(episod_no == 4)
		{
			rays.transform.localPosition = new Vector3(14.17f,2.46f,-1.5f);
			arrow.transform.localEulerAngles = new Vector3(0,0,270);
			arrow.transform.localPosition = new Vector3(11.29f,2.6f,-1.9f);
		}
		else if(episod_no == 5)
		{
			rays.transform.localPosition = new Vector3(20.67f,1.6f,-1.5f);
			arrow.transform.localEulerAngles = new Vector3(0,0,180);
			arrow.transform.localPosition = new Vector3(20.72f,3.28f,-1.9f);
		}
		else if(episod_no == 6)
		{
			rays.transform.localPosition = new Vector3(26.97f,2f,-1.5f);
			arrow.transform.localEulerAngles = new Vector3(0,0,270);
			arrow.transform.localPosition = new Vector3(23.61f,1.65f,-1.9f);
		}
		else if(episod_no == 7)
		{
			rays.transform.localPosition = new Vector3(33.1f,1.5f,-1.5f);
			arrow.transform.localEulerAngles = new Vector3(0,0,180);
			arrow.transform.localPosition = new Vector3(33.15f,3.4f,-1.9f);
		}
		
		rays.SetActive(true);
		arrow.SetActive(true);
		// The particles follow the rays' x and y but keep their own depth.
		raysParticle.transform.localPosition = new Vector3(rays.transform.localPosition.x,rays.transform.localPosition.y,-1.8f);
		raysParticle.SetActive(true);
		// Bobs the arrow 0.4 up and down every 0.8 s.
		iTween.MoveBy(arrow,iTween.Hash("y",0.4f,"time",0.8f,"looptype","pingpong","isLocal",true,"easeType","linear"));
	}
	
	void unlockNextLevel (int i) {
	

		IDbCommand cmnd = s_mainCamera.dbcon.CreateCommand();
		// Marks the first level of episode i as open. For i = 4, the id is 4*20-19 = 61.
		string sqlQuery = "UPDATE levelInfo SET status = 1 WHERE id = "+((i*20)-19)+"";
		cmnd.CommandText = sqlQuery;
		cmnd.ExecuteNonQuery();
		cmnd.Dispose();cmnd = null;
		
		StartCoroutine(pipe_anim(i));
	}
	
	/// <summary>
	/// Blocks menu clicks and plays the sound. It then hides the children of pipe_(i-1) and
	/// attaches PipeAnimation to it. The lock image grows to 1.5 and then shrinks to 0, and the
	/// tile image is swapped. Finally it restores the music, waits for animate_rays and opens the
	/// level screen.
	/// </summary>
	IEnumerator pipe_anim(int i) {
		
		s_menu_scroll.do_click = 1;
		
		if(s_SettingScreen.sound_status ==1)
		audio.Play();
		yield return new WaitForSeconds(0.1f);
		
		GameObject pipe = GameObject.Find("pipe_"+(i-1));
		if(pipe != null) {
			foreach(Transform pr in pipe.transform) {
				pr.gameObject.SetActive(false);
			}
		}
		pipe = null;
		
		GameObject.Find("pipe_"+(i-1)).AddComponent<PipeAnimation>();
		
		int last_played_episod = PlayerPrefs.GetInt("active_episod");
		
		// Status is saved here only when menu_flag is false; it is saved again unconditionally
		// after the lock animation.
		if(!s_menu_scroll.menu_flag)
			PlayerPrefs.SetInt("episod_"+last_played_episod+"_status",1);
		
		s_menu_scroll.do_click = 1;
		s_menu_scroll.pop_up_Flag = true;
		
		yield return new WaitForSeconds(1.5f);	
		
		episod_unlocked = false;
		
		GameObject episod_tile = GameObject.Find("episod_"+last_played_episod);
		GameObject lock_image = episod_tile.transform.FindChild("lock_image").gameObject;
		
		iTween.ScaleTo(lock_image,iTween.Hash("x",1.5f,"y",1.5f,"time",0.3f));
		
		yield return new WaitForSeconds(0.3f);
		iTween.ScaleTo(lock_image,iTween.Hash("x",0f,"y",0f,"time",0.6f));
		yield return new WaitForSeconds(0.6f);
		
		// The tile fade runs alongside the rest of this coroutine rather than being awaited.
		StartCoroutine(start_anim2(episod_tile));
		rays.active = false;
		arrow.SetActive(false);
		raysParticle.SetActive(false);
		
		PlayerPrefs.SetInt("episod_"+last_played_episod+"_status",1);
		
		s_touch_handler.allow_backPress = true;
		yield return new WaitForSeconds(0.7f);
		
		if(s_SettingScreen.music_status == 1) {
			GameObject goMenu = GameObject.Find("menu");
			goMenu.audio.clip = (AudioClip)Resources.Load("MainScreenBG");
			goMenu.audio.enabled = true;
			goMenu.audio.Play();
			goMenu = null;
		}
									
		// Waits for the highlight animation to finish before showing the arrow and leaving the
		// screen.
		yield return StartCoroutine(animate_rays());
		
		arrow.SetActive(true);
		
        episod_tile = null;
        lock_image = null;
		callLevelScreen();
	}
	
	/// <summary>
	/// Deactivating the main screen also fires this component's OnDisable, which drops the request
	/// subscription.
	/// </summary>
	void callLevelScreen() {
	
		GameObject goMenu = GameObject.Find("menu");
		
		GameObject mainScreen = goMenu.transform.FindChild("main_screen").gameObject;
		mainScreen.SetActiveRecursively(false);
		mainScreen.GetComponent<s_menu>().enabled=false;
		mainScreen.transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = false;
		

		
		s_levelPower.levelPower_Active=false;
		s_menu_scroll.do_click = 0;
		GameObject levelScreen = goMenu.transform.FindChild("level_screen").gameObject;
		
		s_level_lock.level_flag = true;
	
		levelScreen.transform.FindChild("level_select").GetComponent<s_level>().enabled=true;
		levelScreen.transform.FindChild("level_select").FindChild("level_container").GetComponent<s_level_lock>().enabled=true;
		
		levelScreen.SetActiveRecursively(true);
		
		// Saves the episode that the level screen should show.
		PlayerPrefs.SetInt("active_episod",episod_no);		
		
		s_menu_scroll.pop_up_Flag = false;
		
		mainScreen = null;
		levelScreen = null;
	}
	
	/// <summary>
	/// Fades the tile to 0.4 alpha, swaps its texture for the Lab image named after active_episod
	/// with suffix -1, then fades it back to full alpha.
	/// </summary>
	IEnumerator start_anim2(GameObject go) {
		
		iTween.FadeTo(go,iTween.Hash("a",0.4f,"time",0.3f,"ignoretimescale",true,"easeType","linear"));
		yield return new WaitForSeconds(0.4f);
		
		go.renderer.material.mainTexture = (Texture2D)
			Resources.Load("gameplay_material/Labs/Lab Images/episod-"+PlayerPrefs.GetInt("active_episod")+"-1");
		
		iTween.FadeTo(go,iTween.Hash("a",1.0f,"time",0.3f,"ignoretimescale",true,"easeType","linear"));
		yield break;
	}
	
	
	
	/// <summary>
	/// While energy is below full, this loops once per second until the coroutine is stopped, for
	/// example when the object is deactivated. StartTime is shown as mm:ss, so 125 gives "02:05".
	/// The text is blanked once energy reaches full.
	/// </summary>
	IEnumerator SetTimer () {
		
		energy_time = GameObject.Find("menu").transform.FindChild("btn_energy").FindChild("text_energy_time").GetComponent<tk2dTextMesh>();
		energy_text = GameObject.Find("menu").transform.FindChild("btn_energy").FindChild("text_energy").GetComponent<tk2dTextMesh>();
		
		if(s_mainCamera.energy < s_mainCamera.FullEnergy)
		{
			while(true)
			{
				yield return new WaitForSeconds(1.0f);
				
				txtDisplayTime = String.Format ("{0:00}:{1:00}", (int)(s_mainCamera.StartTime / 60), (int)(s_mainCamera.StartTime % 60));
				if(s_mainCamera.energy == s_mainCamera.FullEnergy) 
				{
					energy_time.text = "";
					energy_time.Commit();
				}
				else
				{
					energy_time.color = new Color(0.152f,0.0784f,0.0196f);
					energy_time.text = "+1 in "+txtDisplayTime;
					energy_time.Commit();
				}
				
				energy_text.text = ""+s_mainCamera.energy;
				energy_text.Commit();
			}
		}
		else if(s_mainCamera.energy >= s_mainCamera.FullEnergy) 
		{
			// Clamps energy to FullEnergy and saves it as TotalEnergy.
			s_mainCamera.energy = s_mainCamera.FullEnergy;
			PlayerPrefs.SetInt("TotalEnergy",s_mainCamera.energy);
			
			energy_time.text = "";
			energy_time.Commit();
			
			energy_text.text = ""+s_mainCamera.energy;
			energy_text.Commit();
		}
		
		// Reached only through the full-energy branch, because the loop above never exits on its
		// own.
		Camera.main.SendMessage("update_Data");
		
		energy_text.text = ""+s_mainCamera.energy;
		energy_text.Commit();
		
	
	}
	
	void Update() { 
		
		
		// Polled each frame; onActive clears the flag, so it runs once per setting.
		if(episod_rays) {
			onActive();
		}
		
	}
	
	/// <summary>
	/// Pulses a sprite: alpha climbs from 0.3 to 1 in 0.05 steps every 0.03 s, holds for 0.2 s,
	/// then falls again.
	/// </summary>
	IEnumerator startAnimation (tk2dSprite child_image) {
	
		child_image.color = new Color(1,1,1,0.3f);
				
		for(float i=0.3f;i<=1;i+=0.05f) {
			child_image.color = new Color(1,1,1,i);
			yield return new WaitForSeconds(0.03f);
		}
		
		child_image.color = new Color(1,1,1,1);
		
		yield return new WaitForSeconds(0.2f);
		
		for(float i=1f;i>=0.2f;i-=0.05f) {
			child_image.color = new Color(1,1,1,i);
			yield return new WaitForSeconds(0.03f);
			if(i <= 0.3) {
				// When alpha reaches about 0.3, the coroutine restarts itself by name and exits.
				// Starting it by name is what lets StopCoroutine("startAnimation") in onActive end
				// the pulse.
				StartCoroutine("startAnimation", child_image);
				break;
			}
		}
		
		yield break;
	}	
	
	void onActive()
	{
		episod_rays = false;
			
		if(PlayGameServices.isSignedIn())
			PlayerPrefs.SetInt("GoogleSignIn", 1);
		else
			PlayerPrefs.SetInt("GoogleSignIn", 0);
		
		if(PlayerPrefs.GetInt("GoogleSignIn", 0) == 0){
			if(transform.FindChild("btn_G+") != null){
				transform.FindChild("btn_G+").gameObject.SetActive(true);
			}
			
		}else
		{
			if(transform.FindChild("btn_G+") != null){
				transform.FindChild("btn_G+").gameObject.SetActive(false);
			}
		}
		
		UpdateFB_Msg();
			
		//Handle episode unlocking
		int episod_to_unlock = PlayerPrefs.GetInt ("active_episod",1);
		s_menu_scroll.do_click = 0;
		
		// Until EpisodeInAppDone is set, this finds the first locked episode from 3 to 7. If
		// last_level_reached covers the previous episode's levels (episode 4 needs 60), its lock
		// shows the key sprite and it becomes the target.
		if(PlayerPrefs.GetInt("EpisodeInAppDone", 0) == 0)
		{
			int purchase_episodeNo = 0;
			
			for(int i=3;i<=7;i++)
			{
				if(PlayerPrefs.GetInt("episod_"+i+"_status",0) == 0)
				{
					purchase_episodeNo = i;
					break;
				}
			}

			if(purchase_episodeNo != 0 && PlayerPrefs.GetInt ("last_level_reached",1) >= ((purchase_episodeNo-1)*20) ) 
			{
				tk2dSprite spr_key = GameObject.Find("episod_"+purchase_episodeNo).transform.FindChild("lock_image").GetComponent<tk2dSprite>();
					        spr_key.spriteId = spr_key.GetSpriteIdByName("key");
					        spr_key = null;
					        
					        episod_to_unlock = purchase_episodeNo;
				PlayerPrefs.SetInt("active_episod",purchase_episodeNo);
			}

		}
		
		// The zero-energy popup appears once; display_pop_up saves the flag.
		if(s_mainCamera.energy == 0 && PlayerPrefs.GetInt("0_energy_pop_up",0) == 0) {
			StartCoroutine (display_pop_up());
		}
		
		GameObject new_goal_image = transform.FindChild("btn_goal").FindChild("new_goal_image").gameObject;
		
		if(newGoal == 0) {
			new_goal_image.SetActive(false);
		}else if(newGoal == 1) {
			new_goal_image.SetActive(true);
			 StopCoroutine("startAnimation");
			 StartCoroutine("startAnimation",new_goal_image.GetComponent<tk2dSprite>()) ;
		}
		
		// Blocks clicks and back presses and hides the highlight. The target comes from
		// episodToUnlock when that is nonzero, otherwise from episod_no. It scrolls to the target
		// and unlocks it.
		if(episod_unlocked) {
			episod_unlocked = false;
		
			s_menu_scroll.do_click = 1;
			rays.SetActive(false);
			arrow.SetActive(false);
			raysParticle.SetActive(false);
			s_touch_handler.allow_backPress = false;
			
			if(PlayerPrefs.GetInt("episodToUnlock", 0)!=0) {
				episod_to_unlock = PlayerPrefs.GetInt("episodToUnlock", 0);
				episod_no = episod_to_unlock;
			} else {
				episod_to_unlock = episod_no;
			}

			// Scroll x by target: 2 gives -0.32, 3 gives -7.1, 4 gives -15, 5 gives -19.3, and 6
			// or more gives -28. Episode 1 or lower does not scroll.
			if(episod_to_unlock == 2)
			{
				iTween.MoveTo(transform.FindChild("main_design").gameObject,iTween.Hash("x",-0.32f,"time",0.8f));
			}
			else if(episod_to_unlock == 3)
			{
				iTween.MoveTo(transform.FindChild("main_design").gameObject,iTween.Hash("x",-7.1f,"time",0.8f));
			}
			else if(episod_to_unlock > 3 && episod_to_unlock < 5)
			{
				iTween.MoveTo(transform.FindChild("main_design").gameObject,iTween.Hash("x",-15.0f,"time",0.8f));
			}
			else if(episod_to_unlock >= 5 && episod_to_unlock < 6)
			{
				iTween.MoveTo(transform.FindChild("main_design").gameObject,iTween.Hash("x",-19.3f,"time",0.8f));
			}
			else if(episod_to_unlock >= 6)
			{
				iTween.MoveTo(transform.FindChild("main_design").gameObject,iTween.Hash("x",-28.0f,"time",0.8f));
			}
			
			unlockNextLevel(episod_to_unlock);
		
		} 
		else if(!episod_unlocked) {
			
			// When menu_flag is set, the music clip is restored and main_design snaps to x -0.32
			// before scrolling to the target's preset x.
			if(s_menu_scroll.menu_flag) {
				s_menu_scroll.pop_up_Flag = false;
			 	if(s_SettingScreen.music_status == 1) {
					GameObject goMenu = GameObject.Find("menu");
					goMenu.audio.clip = (AudioClip)Resources.Load("MainScreenBG");
					goMenu.audio.enabled = true;
					goMenu = null;
				}
				
				s_menu_scroll.do_click = 0;
				transform.FindChild("main_design").position = new Vector3(-0.32f,transform.FindChild("main_design").position.y,0);
				
				if(episod_to_unlock == 2)
				{
					iTween.MoveTo(transform.FindChild("main_design").gameObject,iTween.Hash("x",-0.32,"time",0.8f));
				}
				else if(episod_to_unlock == 3)
				{
					iTween.MoveTo(transform.FindChild("main_design").gameObject,iTween.Hash("x",-7.1f,"time",0.8f));
				}
				else if(episod_to_unlock > 3 && episod_to_unlock < 5)
				{
					iTween.MoveTo(transform.FindChild("main_design").gameObject,iTween.Hash("x",-15.0f,"time",0.8f));
				}
				else if(episod_to_unlock >= 5 && episod_to_unlock < 6)
				{
					iTween.MoveTo(transform.FindChild("main_design").gameObject,iTween.Hash("x",-19.3f,"time",0.8f));
				}
				else if(episod_to_unlock >= 6)
				{
					iTween.MoveTo(transform.FindChild("main_design").gameObject,iTween.Hash("x",-28.0f,"time",0.8f));
				}
				
			}
			rays.SetActive(false);
			raysParticle.SetActive(false);
			arrow.SetActive(false);
			// The highlight moves to the target episode, with animate_rays showing it again after
			// hiding.
			episod_no = episod_to_unlock;
			StartCoroutine(	animate_rays());
		}
		
		// Star totals are refreshed on every onActive run.
		count_star();
		
	}
	
	/// <summary>
	/// Energy is checked once, before the 1 s wait. The popup then comes from the pool, is
	/// positioned, bounces up to full scale and sets the flag that keeps it from showing again.
	/// </summary>
	IEnumerator display_pop_up() {
		if(s_mainCamera.energy == 0) {
		yield return new WaitForSeconds(1.0f);
		pop_up = (GameObject)PoolManager.Spawn ("0_energy_popup");
		pop_up.transform.FindChild("sprite").FindChild("redArrow").gameObject.SetActive(false);
		
		pop_up.transform.position = new Vector3(-0.57f, 0.35f, -1.0f);
		pop_up.transform.FindChild("taptoconti").localPosition = new Vector3(pop_up.transform.FindChild("taptoconti").localPosition.x , pop_up.transform.FindChild("taptoconti").localPosition.y , -3.1f);
		iTween.ScaleTo(pop_up , iTween.Hash("x" , 1 , "y" , 1 , "easeType" , "easeOutBounce" , "time" , 0.6f));
		
		PlayerPrefs.SetInt("0_energy_pop_up",1);
		}
		yield break;
	}
	
	/// <summary>
	/// Drops references to scene objects and text once the screen is destroyed.
	/// </summary>
	void OnDestroy() {
		
		rays = null;
		
		energy_time = null;
		energy_text = null;
		
		txtDisplayTime = null;
	}
	
}
