/*
 * Runs a daily prize wheel popup. Each time the component is enabled it builds the wheel's slots
 * from a fixed "id-count-probability" string, draws the winning power id in advance, and shows the
 * spin count kept in PlayerPrefs under "totalSpin". A tap on Spin or a downward swipe on the wheel
 * spends a spin and sets the wheel's rigidbody turning. Update then brakes it every frame and,
 * once it is slow, nudges it on until CurrentObject names the drawn power, stops it and opens the
 * reward prefab. A server time fetched through a Facebook FQL request is compared with the time
 * saved at the first spin of a period, which either grants one free spin after 86400 seconds or
 * starts a countdown.
 */
using UnityEngine;
using Boomlagoon.JSON;
using System.Collections;
using System.Collections.Generic;
using System;
using Prime31;

public class DailySpinHandler : MonoBehaviour
{
#region "POWER_ID ( CurrentObject ) AND TOTAL_SPIN_BUY_SLOT"
    /// <summary>
    /// One slot on the wheel: the power id shown there and the probability copied from its entry.
    /// ReadDailySpinData makes one per counted copy and lays them out in shuffled order.
    /// </summary>
    public class CurrentSpinner
    {
        private int _CurrentPowerID;
        private int _CurrentPowerProbability;

        public CurrentSpinner(int CurrentPowerID, int CurrentPowerProbability){
            _CurrentPowerID = CurrentPowerID;
            _CurrentPowerProbability = CurrentPowerProbability;
        }

        public int GetCurrentPowerID()
        {
            return _CurrentPowerID;
        }

        public int GetCurrentPowerProbability()
        {
            return _CurrentPowerProbability;
        }
    }
    
    /// <summary>
    /// One parsed entry of the spin data string: which power, how many slots it fills on the wheel,
    /// and how many draw tickets it gets. A probability of 0 or less marks an entry that shares the
    /// leftover tickets.
    /// </summary>
    public class DailySpinPower
    {
        private int _PowerID;
        private int _PowerCount;
        private int _PowerProbability;

        public DailySpinPower(int PowerID, int PowerCount, int PowerProbability)
        {
            _PowerID = PowerID;
            _PowerCount = PowerCount;
            _PowerProbability = PowerProbability;
        }

        public int GetPowerID()
        {
            return _PowerID;
        }

        public int GetPowerCount()
        {
            return _PowerCount;
        }

        public int GetPowerProbability()
        {
            return _PowerProbability;
        }
    }

    /// <summary>
    /// Name of the power object the wheel currently reads as selected. Update stops a spin only
    /// when this equals "Power_" plus ResultPower, and callReward plays the lose sound when it is
    /// "Power_0".
    /// </summary>
    public static string CurrentObject = string.Empty;
    tk2dTextMesh txtMesh;
    List<DailySpinPower> DailySpinPower_lst;
    List<CurrentSpinner> CurrentSpinner_lst;
    public AudioClip tapsound, winSound,loseSound,purchaseSound;
    /// <summary>
    /// Number of spins one gem purchase adds; it is also the quantity shown on the buy button.
    /// </summary>
    public static int SpinbuySlot = 2;
    Transform SpinnigWheel;
    /// <summary>
    /// allow_click gates the buttons and the Spin tap. SpinRunning blocks new spins, buttons and
    /// Escape while a spin is being started or the wheel turns.
    /// </summary>
    bool allow_click, SpinRunning, isTouchMoved, spinUsed;
    DateTime server_New;
    /// <summary>
    /// Last vertical touch delta larger than 10 pixels. On a swipe its negative y becomes the
    /// wheel's starting angular velocity.
    /// </summary>
    Vector3 TouchMoveDelta;

    GameObject setReward;
    GameObject instruction;

    /// <summary>
    /// Power id drawn from the ticket list before any spin; Update lets the wheel stop only on a
    /// slot carrying this id.
    /// </summary>
    int ResultPower;
    /// <summary>
    /// Static count of spins in hand, written back to PlayerPrefs "totalSpin" after each change in
    /// this class.
    /// </summary>
    public static int TotalAvailableSpin;
    GameObject arrow1;
    /// <summary>
    /// True while the wheel is idle. False while a spin is under way, which makes Update brake the
    /// wheel and watch for the winning slot.
    /// </summary>
    bool GotObjectAtVelocityCheck = true;
#endregion
    
    void Start()
    {
		// Scales the close button's x position once by PixelManager.PixelMultiplier; for example x
		// 2 with a multiplier of 1.5 becomes 3, while y and z keep their values.
		GameObject btn_close = transform.FindChild ("btn_Close").gameObject;
		btn_close.transform.localPosition = new Vector3 (btn_close.transform.localPosition.x*PixelManager.PixelMultiplier, btn_close.transform.localPosition.y,btn_close.transform.localPosition.z);
		btn_close = null;
    }

    /// <summary>
    /// Seconds left until the next free spin, counted down once per second by startTime.
    /// </summary>
    float Totalseconds;
    /// <summary>
    /// 0 until the first enable, then 1, so the hint arrow shows on the first opening only.
    /// </summary>
    int arrowShowed;
    void OnEnable()
    {
        if (txtMesh == null)
        {
			txtMesh = transform.FindChild ("Other").FindChild ("Spin").FindChild ("txt_AvailableSpin").GetComponent<tk2dTextMesh> ();
        }
        print("in enable method" + PlayerPrefs.GetInt("totalSpin", 1));
        if (arrow1 == null)
            arrow1 = transform.FindChild("Other").FindChild("Arrow_1").gameObject;
        // A player with no saved value starts with one spin.
        TotalAvailableSpin = PlayerPrefs.GetInt("totalSpin", 1);
        allow_click = true;
        // The first enable shows the arrow even with no spins; every later enable hides it.
        if (arrowShowed == 0)
        {
            arrow1.SetActive(true);
            arrowShowed = 1;
        }
        else if (arrowShowed == 1 || TotalAvailableSpin==0)
        {
            arrow1.SetActive(false);
        }
        print("in on enable method");
        SpinRunning = false;
        // OnClose and OnDestroy set these two back to 0 and false.
        s_menu_scroll.do_click = 1;

        s_menu_scroll.pop_up_Flag = true;

        SpinnigWheel = transform.FindChild("SpinWheel");

        // Fresh lists on each enable, since ReadDailySpinData adds to them and clears them again
        // when it is done.
        DailySpinPower_lst = new List<DailySpinPower>();
        CurrentSpinner_lst = new List<CurrentSpinner>();
        
        // With this data the wheel gets 3+3+2+2 = 10 slots, and ids 0, 1 and 2 get 2, 2 and 3 draw
        // tickets. Id 3 has probability 0, so it takes the 3 tickets left over.
        StartCoroutine(ReadDailySpinData( "0-3-2/1-3-2/2-2-3/3-2-0" , true));
        transform.FindChild("btn_Close").gameObject.SetActive(true);

        tk2dTextMesh buy_price = transform.FindChild("Btn_Buy").FindChild("buy_price").GetComponent<tk2dTextMesh>();
        tk2dTextMesh buy_qty = transform.FindChild("Btn_Buy").FindChild("buy_qty").GetComponent<tk2dTextMesh>();
        tk2dTextMesh buy_content = transform.FindChild("Btn_Buy").FindChild("buy_content").GetComponent<tk2dTextMesh>();

        // Price comes from PlayerPrefs "dailySpinGems", 10 if unset; the buy branch of
        // touch_handler reads the same key and default.
        buy_price.text = PlayerPrefs.GetInt("dailySpinGems", 10).ToString();
        buy_price.Commit();
        buy_qty.text = SpinbuySlot.ToString();
        buy_qty.Commit();

        if (SpinbuySlot > 1)
        {
            buy_content.text = "Spins For";
            buy_content.Commit();
        }
        else
        {
            buy_content.text = "Spins For";
            buy_content.Commit();
        }
        

        buy_price = null;
        buy_qty = null;
        buy_content = null;

        // Needs txtMesh found above. With no spins left it also opens the instruction popup.
        CheckForAvailbleSpin();

        timeStamp();
        setFlurry();
        // Btn_timer starts hidden; startTime turns it on only when a countdown is needed.
        transform.FindChild("Btn_timer").gameObject.SetActive(false);
    }



    private void setFlurry()
    {
        //flurry events for the daily spin
        int visitingTimes = PlayerPrefs.GetInt("dailySpinVisit", 0);
        // The count rises on every enable, so OnClose and setFlurryOnSpin treat a count under 3 as
        // the first or second visit.
        PlayerPrefs.SetInt("dailySpinVisit", ++visitingTimes);
        SocialHandler.FLURRYHALPER("Daily Spin", "05_Total_Visits", "1");
        SocialHandler.FLURRYHALPER("Daily Spin", "04_Daily_Spin_Visited_From_Location", "Main Menu");
    }
    public void timeStamp()
    {
        // Asks for the server's current time with an FQL query sent as a Graph API GET, answered
        // in timeStampHandler. Without internet nothing is asked, so no free spin is granted and
        // no countdown starts.
        if (s_mainCamera.isInternetAvailable())
        { 
            string query = "SELECT now() FROM link_stat WHERE url = '1.2'";
            Facebook.instance.graphRequest("fql?q=" + WWW.EscapeURL(query), HTTPVerb.GET, timeStampHandler);
        }       
    }

    /// <summary>
    /// Last server time read, in Unix seconds. It stays 0 until a response arrives, which
    /// setFlurryOnSpin checks.
    /// </summary>
    private double currentFbTimestamp;
    void timeStampHandler(string error, object result)
    {
        // A failed request brings an error and no result, so there is no time to read.
        if (error != null)
            return;
        // The result is round-tripped through JSON to read it. Each row's "anon" value is parsed
        // as seconds, and the last row wins.
        JSONObject jsonObject = JSONObject.Parse(Json.jsonEncode(result));
        var rows = jsonObject.GetArray("data");
        
        foreach (var row in rows)
        {
            JSONObject values = row.Obj;
            string checkStampTime = values.GetValue("anon").ToString();
            currentFbTimestamp = double.Parse(checkStampTime);          
        }

        // Only runs once a spin has stamped DailySpinTime.
        if (PlayerPrefs.GetString("DailySpinTime") !=null && PlayerPrefs.GetString("DailySpinTime") != string.Empty)
        {
            print(PlayerPrefs.GetString("DailySpinTime") + " :::PlayerPrefs.GetString()");
            var lastSpinTime = double.Parse(PlayerPrefs.GetString("DailySpinTime"));
           
            print((currentFbTimestamp - lastSpinTime) + " :: currentFbTimestamp-temp");
            // 86400 is one day in seconds. Example: last spin at 1000 and now 90000 gives 89000 >
            // 86400, so one spin is added and spinUsed cleared. A gap of several days still adds
            // only one spin.
            if ((currentFbTimestamp - lastSpinTime) > 86400 && PlayerPrefs.GetInt("spinUsed", 0) == 1)
            {
                var totalSpin = PlayerPrefs.GetInt("totalSpin", 1);
                totalSpin++;
                PlayerPrefs.SetInt("totalSpin", totalSpin);
                TotalAvailableSpin = PlayerPrefs.GetInt("totalSpin", 1);
                PlayerPrefs.SetInt("spinUsed", 0);
                CheckForAvailbleSpin();
            }
            // spinUsed still being 1 here means less than a day has passed, so the countdown runs.
            if (PlayerPrefs.GetInt("spinUsed",0) == 1)
            {
                DateTime elapsed = UnixTimeStampToDateTime(currentFbTimestamp - lastSpinTime);
                print("current datatetime " + elapsed.Hour + "::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::");
                checktimeStamp();
            }
        }
    }
    
    void checktimeStamp()
    {
        // Stops any running countdown before starting another; stopping by name works because it
        // is started by the same name below.
        StopCoroutine("startTime");
        DateTime nextSpinTime = UnixTimeStampToDateTime(double.Parse(PlayerPrefs.GetString("DailySpinTime")) + 86400);
        DateTime serverNow = UnixTimeStampToDateTime(currentFbTimestamp);
        
        // Time left is the saved spin time plus 86400, minus the server's now. Example: saved 1000
        // and now 50000 give 87400 - 50000 = 37400 seconds. Both values pass through the same
        // local-time conversion.
        Totalseconds = (float)(nextSpinTime.Subtract(serverNow).TotalSeconds);
                Debug.Log("Shree Ganeshay Namaha: "+ nextSpinTime.Subtract(serverNow)  + "  seconds "+ nextSpinTime.Subtract(serverNow).TotalSeconds);
        StartCoroutine("startTime");
    }

    IEnumerator startTime()
    {
        transform.FindChild("Btn_timer").gameObject.SetActive(true);
        tk2dTextMesh timer_text = transform.FindChild("Btn_timer").GetChild(0).GetComponent<tk2dTextMesh>();
        string time_format = string.Empty;
        while (true)
        {
             // Hours are not wrapped at 24. Example: 37400 seconds shows "10:23:20", from
             // 37400/3600 = 10, 623 % 60 = 23 and 37400 % 60 = 20.
             time_format = string.Format("{0:00}:{1:00}:{2:00}", (int)Totalseconds / 3600, ((int)(Totalseconds / 60)) % 60, (int)Totalseconds % 60);
             
             timer_text.text = "+1 in " + time_format;
             timer_text.Commit();
             yield return new WaitForSeconds(1f);
             Totalseconds=Totalseconds-1;
             // Once the whole-second reading hits 00:00:00 it asks the server for the time again,
             // so timeStampHandler can grant the spin, and the loop ends.
             if ((int)Totalseconds / 3600 == 0 && ((int)(Totalseconds / 60)) % 60==0 && (int)Totalseconds%60==0)
             {
                timeStamp();

                break;
             }
        }
    
    }
    /// <summary>
    /// Turns Unix seconds into a local DateTime; checktimeStamp uses it on both times it subtracts.
    /// </summary>
    public DateTime UnixTimeStampToDateTime(double unixTimeStamp)
    {
        // Unix timestamp is seconds past epoch
        DateTime dtDateTime = new DateTime(1970,1,1,0,0,0,0);
        dtDateTime = dtDateTime.AddSeconds( unixTimeStamp ).ToLocalTime();
        return dtDateTime;
    }

    #region "INSTRUCTION POPUP"
    /// <summary>
    /// Callers start this only while instruction is null, so one popup exists at a time. After 0.3
    /// s it hides the arrow, spawns the pooled popup, hides its "taptoconti" child, bounces it in
    /// from zero scale and lets clicks through again.
    /// </summary>
    IEnumerator callInstruction()
    {
        yield return new WaitForSeconds(0.3f);
        arrow1.SetActive(false);
        instruction = PoolManager.Spawn("0_energy_popup");
        instruction.AddComponent<s_0_spin_popup>();
        GameObject taptoCoti = instruction.transform.FindChild("taptoconti").gameObject;
        taptoCoti.SetActive(false);
        
        iTween.ScaleFrom(instruction, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "easeType", "easeOutBounce"));
        allow_click = true;
        taptoCoti = null;
    }
    #endregion

    #region "CALL REWARD SCREEN"
    void callReward()
    {
        // Stops the spin sound started with audio.Play before the result sound.
        audio.Stop();
        if (s_SettingScreen.sound_status == 1)
        {
            if (CurrentObject == "Power_0")
            {
                audio.PlayOneShot(loseSound);
            }

            else
            {
                audio.PlayOneShot(winSound);
            }
            
        }
		transform.Find("btn_Close").gameObject.SetActive(false);
       
        setReward = (GameObject)Instantiate(Resources.Load("prefab/dailySpinReward"));
        setReward.AddComponent<s_dailySpinReward>();
        // Disabling stops Update's touch and brake handling. Enabling it again reruns OnEnable,
        // which rebuilds the wheel and draws a new ResultPower.
        transform.GetComponent<DailySpinHandler>().enabled = false;
        SpinRunning = false;
    }
    #endregion


    #region "CLOSE DAILY SPIN MENU"
    IEnumerator OnClose()
    {
        // The countdown is stopped first so it does not keep running after the popup is gone.
        StopCoroutine("startTime");
        if (instruction != null)
        {
            
            iTween.ScaleTo(instruction, iTween.Hash("x", 0f, "y", 0f, "easeType", "linear", "time", 0.3f));
            yield return new WaitForSeconds(0.3f);
            Destroy(instruction);
        }

        //flurry event for daily spin
        if (PlayerPrefs.GetInt("dailySpinVisit", 0) < 3)
        {
            SocialHandler.FLURRYHALPER("Daily Spin", "02_Daily_Spin_Visited_And_Used_First_2_Times", "No");
        }
        else 
        {
            SocialHandler.FLURRYHALPER("Daily Spin", "03_Daily_Spin_Visited_And_Used_After_2_Times", "No");
        }

        s_touch_handler.closePopupTime = 0.5f; //pop up close delay time
        // The main camera closes this popup; after 0.3 s the menu flags are cleared.
        Camera.main.SendMessage("ClosePopUps", this.gameObject);
        
        yield return new WaitForSeconds(0.3f);
        s_menu_scroll.pop_up_Flag = false;
        print("here in close code for handler");
        s_menu_scroll.do_click = 0;
        s_mainCamera.increase_count = 1;
    }
    #endregion


    #region "GAME LOGIC"
    /// <summary>
    /// Handles button presses routed from Update. Each branch clears allow_click first, so another
    /// tap during the 0.5 s punch animation is ignored.
    /// </summary>
    IEnumerator touch_handler(GameObject Btn)
    {

        if (Btn.name == "btn_Close" && allow_click == true)
        {
            allow_click = false;
            if (s_SettingScreen.sound_status == 1)
            {
                audio.PlayOneShot(tapsound);
            }
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
            yield return new WaitForSeconds(0.5f);
            StartCoroutine(OnClose());
            
        }
        else if (Btn.name == "Btn_Buy" && allow_click == true)
        {
            allow_click = false;
            if (s_SettingScreen.sound_status == 1)
            {
                audio.PlayOneShot(tapsound);
            }
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
            yield return new WaitForSeconds(0.5f);
            // Example: 12 gems at a price of 10 leaves 2 gems and adds SpinbuySlot (2) spins.
            if (s_mainCamera.Gems >= PlayerPrefs.GetInt("dailySpinGems",10))
            {
                s_mainCamera.Gems -= PlayerPrefs.GetInt("dailySpinGems", 10);
                Camera.main.SendMessage("update_Data");
                TotalAvailableSpin += SpinbuySlot;
                PlayerPrefs.SetInt("totalSpin", TotalAvailableSpin);
                
                // The reward prefab is spawned at once, and its s_spinPurchased script is added
                // after the 0.3 s sound wait.
                GameObject spin_purchase = (GameObject)Instantiate(Resources.Load("prefab/dailySpinReward"));
                if (s_SettingScreen.sound_status == 1)
                {
                    audio.PlayOneShot(purchaseSound);
                }
                yield return new WaitForSeconds(0.3f);
                spin_purchase.AddComponent<s_spinPurchased>();
                transform.Find("btn_Close").gameObject.SetActive(false);
                // As in callReward, this component is disabled. CheckForAvailbleSpin then
                // refreshes the label and sets allow_click back.
                gameObject.GetComponent<DailySpinHandler>().enabled = false;
                SpinRunning = false;
                CheckForAvailbleSpin();
            }
            else
            {
                // Not enough gems: this popup closes and, after 0.3 s, the out-of-gems screen
                // opens with the place the player came from recorded. allow_click stays false
                // here.
                ShopDetails_Weapon.last_Screen = "dailySpin";
                s_touch_handler.closePopupTime = 0.3f;
                Camera.main.SendMessage("ClosePopUps", this.gameObject);
                if (instruction != null)
                {
                    Destroy(instruction);
                }
                yield return new WaitForSeconds(0.3f);
                if (GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject.activeSelf) // this is to off faceboo k connet loader if it is on.
                {
                    GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject.SetActive(false);
                }
                PlayerPrefs.SetString("gemsIAPLocation", "Main Menu");
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OutOfGems");
            }
        }
    }

    /// <summary>
    /// Called as each spin starts, before the count drops.
    /// </summary>
    private void setFlurryOnSpin()
    {
        
        // Only the first spin after a reset stamps the time; spins taken while spinUsed is 1 leave
        // the day's start where it is.
        if (PlayerPrefs.GetInt("spinUsed", 0) == 0)
        {
            PlayerPrefs.SetInt("spinUsed",1);
            print("in spin used == 0 to 1");
            // This stores the last server time fetched. If no response has arrived yet, the
            // device's clock gives the time instead, so the day is counted from this spin.
            PlayerPrefs.SetString("DailySpinTime", (currentFbTimestamp > 0 ? currentFbTimestamp : (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString());
        }

        if (PlayerPrefs.GetInt("dailySpinVisit", 0) < 3)
        {
            SocialHandler.FLURRYHALPER("Daily Spin", "02_Daily_Spin_Visited_And_Used_First_2_Times", "Yes");
        }

        else
        {
            SocialHandler.FLURRYHALPER("Daily Spin", "03_Daily_Spin_Visited_And_Used_After_2_Times", "Yes");
        }

    }

    //Start the spin wheel
    IEnumerator SpinWheelOnTap(GameObject Btn)
    {
        // Update has already set SpinRunning before this starts.
        iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
        allow_click = false;
        if (s_SettingScreen.sound_status == 1)
        {
            audio.PlayOneShot(tapsound);
        }
        yield return new WaitForSeconds(0.5f);

        // The count text shrinks to zero during the spin; CheckForAvailbleSpin restores scale 1.
        txtMesh.gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
        GameObject.Find("Arrow_2").SendMessage("SetRandomNumber");
        isTouchMoved = false;
        // Checked again after the 0.5 s wait. With no spins it shows the instruction popup and
        // frees SpinRunning.
        if (TotalAvailableSpin > 0)
        {
            setFlurryOnSpin(); //flurry event if spin used first/2nd/3rd time or used after 3rd time
            arrow1.SetActive(false);
            SpinnigWheel.rigidbody.isKinematic = false;
            SpinnigWheel.rigidbody.useGravity = false;
            // This cap holds the wheel to 20 in magnitude, so the -30 set next runs at most at 20,
            // turning in negative z.
            SpinnigWheel.rigidbody.maxAngularVelocity = 20;
            SpinnigWheel.rigidbody.angularVelocity = new Vector3(0f, 0f, -30f);
            // Braking starts at once on a tap; the swipe path waits a second first.
            GotObjectAtVelocityCheck = false;
            TotalAvailableSpin--;
            PlayerPrefs.SetInt("totalSpin", TotalAvailableSpin);
            SpinRunning = true;
            if (s_SettingScreen.sound_status == 1)
            {
                audio.Play();
            }
            txtMesh.text = TotalAvailableSpin.ToString();
            txtMesh.Commit();
        }
        else
        {
            SpinRunning = false;
            if (instruction == null)
            {
                StartCoroutine(callInstruction());
            }
        }
    }

    /// <summary>
    /// Started from Update with SpinRunning already set. It acts only when the wheel is idle and a
    /// spin is left. A downward swipe spins the wheel with its delta as angular velocity, capped at
    /// 20 in magnitude; a delta of -15 starts it at -15. An upward swipe spends nothing and frees
    /// SpinRunning.
    /// </summary>
    IEnumerator CountSwipeDirection()
    {
        print("in count swipe Direction GotObjectAtVelocityCheck ::::::" + GotObjectAtVelocityCheck + ",TOtalavailable Spin ::::: " + TotalAvailableSpin + "  ,touchMove Delata Value = " + TouchMoveDelta.y);
        if (GotObjectAtVelocityCheck == true && TotalAvailableSpin > 0)
        {
            if (TouchMoveDelta.y < 0)
            {
                SpinnigWheel.rigidbody.isKinematic = false;
                arrow1.SetActive(false);
                txtMesh.gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
                transform.FindChild("Other").FindChild("Arrow_2").SendMessage("SetRandomNumber");
                isTouchMoved = false;
                
                setFlurryOnSpin(); //flurry event if spin used first/2nd/3rd time or used after 3rd time
                SpinnigWheel.rigidbody.maxAngularVelocity = 20;
                SpinnigWheel.rigidbody.angularVelocity = new Vector3(0f, 0f, TouchMoveDelta.y);
                TotalAvailableSpin--;
                
                if (s_SettingScreen.sound_status == 1)
                {
                    audio.Play();
                }
                PlayerPrefs.SetInt("totalSpin", TotalAvailableSpin);
                txtMesh.text = TotalAvailableSpin.ToString();
                txtMesh.Commit();
                // For this second GotObjectAtVelocityCheck stays true, so Update neither brakes
                // the wheel nor checks for the prize.
                yield return new WaitForSeconds(1f);
                GotObjectAtVelocityCheck = false;
            }
            else
            {
                SpinRunning = false;
                isTouchMoved = false;
            }
        }
        else if (TotalAvailableSpin <= 0)
        {
            SpinRunning = false;
            if (instruction == null)
            {
                StartCoroutine(callInstruction());
            }
        }
    }
    /// <summary>
    /// Speed of the slow nudge at the end of a spin; see Update.
    /// </summary>
    float VelocityAdd = 0.5f;
    //Swipe Detection
    void Update()
    {
        // Only the first touch counts. A Moved phase of more than 10 pixels vertically in one
        // frame marks the touch as a swipe and keeps its delta.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Moved)
            {
                s_menu_scroll.pop_up_Flag = true;
                if (Mathf.Abs(touch.deltaPosition.y) > 10f)
                {
                    isTouchMoved = true;
                    TouchMoveDelta = touch.deltaPosition;
                    
                }
            }
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                print(isTouchMoved + "isToucheMoved   ::::::::::::" + TotalAvailableSpin + "TotalAvailable Spin");
                // Ray from the main camera through the point where the touch ended; the first
                // collider hit picks the action.
                Ray ray = Camera.main.ScreenPointToRay(touch.position);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    print(hit.transform.name + " : hit name : " + allow_click + " allow Click : : " + SpinRunning + " : Spin Running : ");
                    // The swipe branch is checked first. A moved touch on the wheel spins it even
                    // if allow_click is false, but not while a spin runs, so a second swipe spends
                    // no second spin.
                    if (isTouchMoved == true && TotalAvailableSpin > 0 && hit.transform.name == "SpinWheel" && !SpinRunning)
                    {
                        SpinRunning = true;
                        print("Starts Rotating Spinner if Touch is Moved...");
                        StartCoroutine(CountSwipeDirection());
                    }
                    else if (hit.transform.name == "Spin" && allow_click && !SpinRunning && TotalAvailableSpin > 0 && !isTouchMoved)
                    {
                        SpinRunning = true;
                        StartCoroutine(SpinWheelOnTap(hit.transform.gameObject));
                    }
                    else if (hit.transform.tag == "GUI_Button")
                    {
						if (allow_click && SpinRunning == false)
						{
                            StartCoroutine(touch_handler(hit.transform.gameObject));
                        }
                    }
                }
                // Each touch ends its own swipe, so one that ended off the wheel does not leave
                // the Spin tap ignored.
                isTouchMoved = false;
            }
        }

        // Escape closes the popup under the same conditions as the close button.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (allow_click == true && !SpinRunning)
            {
                allow_click = false;
                StartCoroutine(OnClose());
            }
        }
        // Runs every frame while a spin is under way.
        if (GotObjectAtVelocityCheck == false)
        {
            
            // At 0.5 or less in magnitude the wheel either stops, if the winning slot is selected,
            // or is nudged on.
            if (Mathf.Abs(SpinnigWheel.rigidbody.angularVelocity.z) > 0 && Mathf.Abs(SpinnigWheel.rigidbody.angularVelocity.z) <= 0.5f)
            {
                if (CurrentObject == "Power_" + ResultPower)
                {
                    print(CurrentObject + " CurrentObject:::::::::::::::::::::::::::::::::::::::::::");
                    SpinnigWheel.rigidbody.angularVelocity = new Vector3(0f, 0f, 0f);
                    CurrentObject = "Power_" + ResultPower + string.Empty;
                    SpinnigWheel.rigidbody.isKinematic = true;
                    GotObjectAtVelocityCheck = true;
                    // The creep speed starts again from 0.5 on the next spin.
                    VelocityAdd = 0.5f;
                    callReward();
                }
                else if (Mathf.Abs(SpinnigWheel.rigidbody.angularVelocity.z) <= 0.5f && VelocityAdd > 0)
                {
                    // Spins run in negative z, so a negative velocity keeps the same direction.
                    // The creep speed drops by 0.0002 each frame, from 0.5 down to 0; it is reset
                    // to 0.5 when the wheel stops on the prize.
                    SpinnigWheel.rigidbody.angularVelocity = new Vector3(0f, 0f, -VelocityAdd);
                    VelocityAdd -= 0.0002f;
                }
            }
            else if (Mathf.Abs(SpinnigWheel.rigidbody.angularVelocity.z) >= 1f)
            {
                SpinnigWheel.rigidbody.AddTorque(0f, 0f, 4f);
            }
        }
    }
    #endregion


    #region "DAILY SPIN PROBABILITY"
    /// <summary>
    /// Walks n from the last index down to 0, swapping position n with a random position from n to
    /// the end, so each position gets an element drawn from those not yet placed. With 10 slots the
    /// first swap has k fixed at 9. A new System.Random is made on each call.
    /// </summary>
    private void ShuffleGenericList<T>(List<T> list)
    {
        System.Random random = new System.Random();
        int n = list.Count;
        T swap;
        while (n >= 1)
        {
            n = n - 1;
            int k = random.Next(n, list.Count);
            swap = list[k];
            list[k] = list[n];
            list[n] = swap;
        }
    }
    /// <summary>
    /// Parses '/'-separated "id-count-probability" entries into DailySpinPower_lst, which the
    /// caller must have created. It builds the slot list with count copies and the ticket list with
    /// probability copies, draws ResultPower, then rebuilds the wheel's slot objects. All work runs
    /// before the single yield at the end.
    /// </summary>
    public IEnumerator ReadDailySpinData(string SpinData, bool DoConsiderNonProbabilityObjects)
    {
        ArrayList ProbabilityList = new ArrayList();
        Transform CurrentPowerRoot = transform.FindChild("SpinWheel").FindChild("Powers");
        int TotalCounts = 0;
        int TotalProbability = 0;
        int TotalNonProbabiltyObjects = 0;
        string[] entries = SpinData.Split('/');
        for (int i = 0; i < entries.Length; i++)
        {
            // int.Parse throws on any field that is not a number.
            string[] fields = entries[i].Split('-');
            //Index 0 = Power Index, Index 1 = PowerCount, Index 2 = PowerProbability
            DailySpinPower_lst.Add(new DailySpinPower(int.Parse(fields[0]), int.Parse(fields[1]), int.Parse(fields[2])));
        }
        // Holds the wheel still and marks it idle while it is rebuilt.
        SpinnigWheel.rigidbody.isKinematic = true;
        GotObjectAtVelocityCheck = true;
        CurrentSpinner_lst.Clear();
        ProbabilityList.Clear();
        GameObject TemplateObject = CurrentPowerRoot.FindChild("Power_Template").gameObject;
        for (int i = 0; i < DailySpinPower_lst.Count; i++)
        {
            for (int i1 = 0; i1 < DailySpinPower_lst[i].GetPowerCount(); i1++)
            {
                CurrentSpinner_lst.Add(new CurrentSpinner(DailySpinPower_lst[i].GetPowerID(), DailySpinPower_lst[i].GetPowerProbability()));
                TotalCounts = TotalCounts + 1;
            }
        }
        for (int i = 0; i < DailySpinPower_lst.Count; i++)
        {
            if (DailySpinPower_lst[i].GetPowerProbability() >= 1)
            {
                for (int i1 = 0; i1 < DailySpinPower_lst[i].GetPowerProbability(); i1++)
                {
                    ProbabilityList.Add(DailySpinPower_lst[i].GetPowerID());
                    TotalProbability = TotalProbability + 1;
                }
            }
            else
            {
                TotalNonProbabiltyObjects = TotalNonProbabiltyObjects + 1;
            }
        }
        // Example with OnEnable's data: 10 slots minus 7 tickets leaves 3, and one entry has
        // probability 0, so it gets 3/1 = 3. If there are more such entries than leftover tickets,
        // the pool is raised so each gets at least one.
        if (DoConsiderNonProbabilityObjects == true)
        {
            int ProbilityFactor = 0;
            int TotalNonAssignedProbability = 0;
            int ProbabilityErrorFactor = 0;
            TotalNonAssignedProbability = TotalCounts - TotalProbability;

            if (TotalNonProbabiltyObjects > TotalNonAssignedProbability)
            {
                TotalNonAssignedProbability = TotalNonProbabiltyObjects;
            }
            // Example: 7 leftover tickets among 2 entries gives 3 each, and the remainder of 1
            // goes to the first, so they get 4 and 3.
            ProbilityFactor = TotalNonAssignedProbability / TotalNonProbabiltyObjects;
            if (TotalNonProbabiltyObjects > 1)
            {
                // The tickets left over by the division all go to the first unassigned entry.
                ProbabilityErrorFactor = TotalNonAssignedProbability % TotalNonProbabiltyObjects;
            }
            bool doAddErrorToFirstObject = false;
            for (int i = 0; i < DailySpinPower_lst.Count; i++)
            {
                if (DailySpinPower_lst[i].GetPowerProbability() <= 0)
                {
                    if (doAddErrorToFirstObject == false)
                    {
                        for (int i1 = 0; i1 < ProbabilityErrorFactor; i1++)
                        {
                            ProbabilityList.Add(DailySpinPower_lst[i].GetPowerID());
                        }
                        doAddErrorToFirstObject = true;
                    }
                    for (int i1 = 0; i1 < ProbilityFactor; i1++)
                    {
                        ProbabilityList.Add(DailySpinPower_lst[i].GetPowerID());
                    }
                }
            }
            doAddErrorToFirstObject = true;
        }

        // Each ticket is equally likely. With the default data ids 2 and 3 each win 3 times in 10,
        // and ids 0 and 1 each win 2 in 10.
        ResultPower = (int)ProbabilityList[UnityEngine.Random.Range(0, ProbabilityList.Count)];
        // Integer degrees per slot: 10 slots gives 36, placed at 0, -36, -72 and on. The draw only
        // picks an id; Update lets the wheel stop on any slot carrying it.
        int RotationDegree = 360 / CurrentSpinner_lst.Count;
        float CurrentRotation = 0f;
        ShuffleGenericList<CurrentSpinner>(CurrentSpinner_lst);
        // Removes slots from an earlier build and keeps the template for cloning.
        foreach (Transform t in CurrentPowerRoot)
        {
            if (t.name != "Power_Template")
            {
                Destroy(t.gameObject);
            }
        }
        for (int i = 0; i < CurrentSpinner_lst.Count; i++)
        {
            GameObject slot = (GameObject)Instantiate(TemplateObject);
            slot.SetActive(true);
            slot.transform.parent = CurrentPowerRoot;
            slot.transform.localPosition = Vector3.zero;
            slot.transform.localEulerAngles = new Vector3(0f, 0f, CurrentRotation);
            CurrentRotation = CurrentRotation - RotationDegree;
            tk2dSprite PowerSprite = slot.transform.GetChild(0).GetComponent<tk2dSprite>();
            // The sprite is picked as "power-<id>", and its object is named "Power_<id>", the form
            // Update compares with CurrentObject.
            PowerSprite.spriteId = PowerSprite.GetSpriteIdByName("power-" + CurrentSpinner_lst[i].GetCurrentPowerID().ToString());
            PowerSprite.gameObject.name = "Power_" + CurrentSpinner_lst[i].GetCurrentPowerID();
        }
        // The lists are emptied so the next call starts fresh; ResultPower is kept.
        DailySpinPower_lst.Clear();
        CurrentSpinner_lst.Clear();
        ProbabilityList.Clear();
        CurrentPowerRoot = null;
        // The template is hidden after cloning; each clone was activated on its own above.
        if (GameObject.Find("Power_Template"))
        {
			GameObject.Find("Power_Template").SetActive(false);
        }
        yield return new WaitForSeconds(0.0f);
    }
    #endregion

	/// <summary>
	/// Refreshes the spin label and the instruction popup from TotalAvailableSpin, and lets clicks
	/// through again.
	/// </summary>
	private void CheckForAvailbleSpin()  //function to check if player has spin for daily spin
	{
		allow_click = true;
		print ("in check spin" + TotalAvailableSpin);
        txtMesh.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        // Below 2 the word stays singular: 0 shows "0 Spin", 1 shows "1 Spin", and 1234 shows
        // "1,234 Spins".
        if (TotalAvailableSpin < 2)
        {
            txtMesh.text = TotalAvailableSpin.ToString("#,###0") + " Spin";
            txtMesh.Commit();
        }
        else
        {
            txtMesh.text = TotalAvailableSpin.ToString("#,###0") + " Spins";
            txtMesh.Commit();
        }
        // With spins in hand any instruction popup goes; with none, one is opened if absent.
        if (TotalAvailableSpin > 0 && instruction != null)
        {
            Destroy(instruction);
        }
        else if (TotalAvailableSpin <= 0 && instruction == null)
        {
            StartCoroutine(callInstruction());
        }
        if (GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject.activeSelf) // this is to off faceboo k connet loader if it is on.
        {
            GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject.SetActive(false);
        }

	}

    /// <summary>
    /// Turns the menu audio back on when the music setting is on, removes the instruction popup,
    /// and clears the same menu flags OnClose clears.
    /// </summary>
    void OnDestroy()
    {
        if (s_SettingScreen.music_status == 1)
        {
            GameObject.Find("menu").audio.enabled = true;
        }
        if (instruction !=null)
        {
            Destroy(instruction);
        }
        print("on destroy of daily spin:::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::::");
        s_menu_scroll.pop_up_Flag = false;
        s_menu_scroll.do_click = 0;
    }
}
