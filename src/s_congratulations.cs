/*
 * Shows a purchase-success pop-up and, when the player taps OK or presses Escape, sends play back
 * to the screen named by the shared ShopDetails_Weapon.last_Screen value. Start closes any open
 * in-app child pop-up and waits. It then fills in the title, message and button, and asks the main
 * camera to open this pop-up; for the "episod" unit it also marks the first unbought lab as
 * bought. Update watches the first touch and the Escape key, and either one starts touch_handler
 * once, guarded by allow_click. touch_handler applies gem, energy or spin changes for some
 * sources, saves them in PlayerPrefs, clears last_Screen in most branches and opens the next
 * screen through camera messages.
 */
using UnityEngine;
using System.Collections;

public class s_congratulations : MonoBehaviour
{
    /// <summary>
    /// Amount and unit name shown in the success message; the unit "episod" switches to the
    /// lab-purchase text and unit_value is then not used.
    /// </summary>
    public int unit_value;
    public string unit;
    /// <summary>
    /// Lab number chosen in Start for the "episod" unit; the EpisodInApp branch of touch_handler
    /// writes that lab's status key again. It stays 0 on a fresh component if labs 2 to 7 are all
    /// already marked.
    /// </summary>
    int episodNo;
    /// <summary>
    /// Cleared on the first OK tap or Escape press so that touch_handler runs only once; the
    /// active_gameplay paths clear it again.
    /// </summary>
    bool allow_click = false;

    /// <summary>
    /// Start runs as a coroutine, so the half-second wait lets the in-app pop-up close before this
    /// one is filled in and opened.
    /// </summary>
    IEnumerator Start()
    {
        s_energy_pop_up.lastScreen = string.Empty;
        // Only when the in-app panel under otherScreen is active is its first child pop-up closed;
        // closePopupTime is set before the ClosePopUps message, the same order every close in this
        // file uses.
        if (GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.activeSelf)
        {
            s_touch_handler.closePopupTime = 0.3f;
            if (GameObject.Find("otherScreen").transform.FindChild("inapp").childCount > 0)
            {
                // GameObject.Find only returns active objects, and the active check above, with
                // otherScreen itself found by name, means "inapp" can be found here.
                Camera.main.SendMessage("ClosePopUps", GameObject.Find("inapp").transform.GetChild(0).gameObject);
            }
        }
        yield return new WaitForSeconds(0.5f);
        // Set before the OpenPopUps message at the end of Start.
        s_touch_handler.openPopupTime = 0.3f;

        tk2dTextMesh title_text = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
        title_text.text = "Congratulations!";
        title_text.Commit();

        tk2dTextMesh message_text = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
        if (unit == "episod")
        {
            // Takes the first lab from 2 through 7 whose status key is 0 or missing. Example: with
            // episod_2_status and episod_3_status at 1 and episod_4_status unset, episodNo becomes
            // 4 and the message reads "Lab 4". If all six are set, no lab matches and episodNo
            // keeps its earlier value.
            for (int i = 2; i <= 7; i++)
            {
                if (PlayerPrefs.GetInt("episod_" + i + "_status", 0) == 0)
                {
                    episodNo = i;
                    break;
                }
            }
            message_text.text = "You Have successfully Purchased \n Lab " + episodNo + ".";
            SocialHandler.FLURRYHALPER("Facebook Lab Pass", "Lab_Pass_For_Lab_" + episodNo, "Purchased In-App");
            message_text.Spacing = 0.03f;
            message_text.Commit();
            // Marks the chosen lab as bought, so the next pop-up for this unit moves on to the
            // next lab.
            PlayerPrefs.SetInt("episod_" + episodNo + "_status", 1);
        }
        else
        {
            // The "#,###0" format groups thousands and always shows at least one digit: unit_value
            // 12500 with unit "Gems" gives "12,500 Gems.", and 0 gives "0".
            message_text.text = "You Have successfully Purchased\n" + unit_value.ToString("#,###0") + " " + unit + ".";
            message_text.Spacing = 0.03f;
            message_text.Commit();
        }

        tk2dSprite btn_ok = transform.FindChild("btn_ok").GetComponent<tk2dSprite>();
        btn_ok.spriteId = btn_ok.GetSpriteIdByName("buy-btn");

        tk2dTextMesh btn_text = btn_ok.transform.GetChild(0).GetComponent<tk2dTextMesh>();
        btn_text.text = "OK";
        btn_text.Commit();
        // Armed only after the texts are set, so OK cannot fire before the pop-up is filled in.
        allow_click = true;
        btn_ok = null;
        btn_text = null;
        title_text = null;
        message_text = null;
        // Opening comes last, after the wait and after all texts and the button are set.
        Camera.main.SendMessage("OpenPopUps", transform.gameObject);
    }

    void Update()
    {
        // Only the first touch is tested. A finger held on btn_ok hits it again on every frame,
        // and allow_click stops these repeats.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            Ray target = Camera.main.ScreenPointToRay(touch.position);
            RaycastHit info;
            if (Physics.Raycast(target, out info))
            {
                if (info.transform.name == "btn_ok" && allow_click)
                {
                    if (s_SettingScreen.sound_status == 1)
                    {
                        audio.Play();
                    }
                    allow_click = false;
                    // The one-second punch plays while touch_handler waits its first half second.
                    iTween.PunchScale(info.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
                    StartCoroutine(touch_handler());
                }
            }
        }
        // Escape also needs the shared s_touch_handler.allow_backPress flag, so back presses can
        // be blocked from outside this pop-up.
        if (Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress)
        {
            allow_click = false;
            StartCoroutine(touch_handler());
        }
    }

    /// <summary>
    /// Tests the named last_Screen values first. It falls through to scr_MC_Play.game_mode, 1 or 0,
    /// only when none of them match, so "power_screen" or "goalScreen" take the same path in either
    /// mode.
    /// </summary>
    IEnumerator touch_handler()
    {
        yield return new WaitForSeconds(0.5f);
        // Both power_screen values return to the menu's power screen; only the Energy variant
        // first tries the refill.
        if (ShopDetails_Weapon.last_Screen == "power_screen" || ShopDetails_Weapon.last_Screen == "power_screen_Energy")
        {
            if (ShopDetails_Weapon.last_Screen == "power_screen_Energy")
            {
                // The check and the charge use the stored "energyGems" price, default 9, and
                // energy is set to full. With a stored price of 20 and 15 gems, the refill is
                // skipped.
                if (s_mainCamera.Gems >= PlayerPrefs.GetInt("energyGems", 9))
                {
                    s_mainCamera.Gems -= PlayerPrefs.GetInt("energyGems", 9);
                    s_mainCamera.energy = s_mainCamera.FullEnergy;
                }
                // Sent whether or not the refill happened, so the shown gems and energy match the
                // stored values.
                Camera.main.SendMessage("update_Data");
            }
            s_touch_handler.closePopupTime = 0.3f;
            scr_CannonMove.allowCannonMove = 1;
            Camera.main.SendMessage("ClosePopUps", transform.gameObject);
            yield return new WaitForSeconds(0.3f);
            // FindChild through the menu object reaches power_screen even when it is inactive,
            // which GameObject.Find could not.
            GameObject power = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
            Camera.main.SendMessage("OpenPopUps", power);
            power.SendMessage("showData");
            power = null;
            ShopDetails_Weapon.last_Screen = string.Empty;
        }
        else if (ShopDetails_Weapon.last_Screen == "goalScreen")
        {
            s_touch_handler.closePopupTime = 0.3f;
            Camera.main.SendMessage("ClosePopUps", transform.gameObject);
            yield return new WaitForSeconds(0.3f);
            // Unlike the power_screen_Energy branch, the charge does not depend on the balance,
            // and the default price here is 20. Example: with energyGems unset and 50 gems, Gems
            // becomes 30, which is saved under TotalGems, and energy is filled and saved under
            // TotalEnergy.
            s_mainCamera.Gems -= PlayerPrefs.GetInt("energyGems", 20);
            PlayerPrefs.SetFloat("TotalGems", s_mainCamera.Gems);
            s_mainCamera.energy = s_mainCamera.FullEnergy;
            PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);
            SocialHandler.FLURRYHALPER("Energy", "Energy_Refilled_Using", "In App Purchase");
            Camera.main.SendMessage("update_Data");
            // A fresh goal screen is made from the Resources prefab for each visit.
            GameObject goalScreen = (GameObject)Instantiate(Resources.Load("prefab/goalScreen"));
            Camera.main.SendMessage("OpenPopUps", goalScreen);
            goalScreen = null;
            ShopDetails_Weapon.last_Screen = string.Empty;
        }
        else if (ShopDetails_Weapon.last_Screen == "zombie_Completed")
        {
            s_touch_handler.closePopupTime = 0.3f;
            Camera.main.SendMessage("ClosePopUps", transform.gameObject);
            yield return new WaitForSeconds(0.3f);
            s_touch_handler.openPopupTime = 0.3f;
            // Found by name, so the level_completed screen must be active at this point;
            // reassignData is sent after the open message.
            GameObject levelComplete = GameObject.Find("level_completed");
            levelComplete.transform.position = new Vector3(20f, 0f, levelComplete.transform.localPosition.z);
            Camera.main.SendMessage("OpenPopUps", levelComplete);
            levelComplete.SendMessage("reassignData");
            ShopDetails_Weapon.last_Screen = string.Empty;
            levelComplete = null;
        }
        else if (ShopDetails_Weapon.last_Screen == "zombie_Failed")
        {
            s_touch_handler.closePopupTime = 0.3f;
            Camera.main.SendMessage("ClosePopUps", transform.gameObject);
            yield return new WaitForSeconds(0.3f);
            s_touch_handler.openPopupTime = 0.3f;
            // The "(Clone)" name matches an instance made from the level_failed prefab, as the
            // active_gameplay branch does; setBool is sent before it is moved and opened.
            GameObject levelFailed = GameObject.Find("level_failed(Clone)");
            levelFailed.SendMessage("setBool");
            levelFailed.transform.position = new Vector3(20f, 0f, levelFailed.transform.localPosition.z);
            Camera.main.SendMessage("OpenPopUps", levelFailed);
            ShopDetails_Weapon.last_Screen = string.Empty;
            levelFailed = null;
        }
        else if (ShopDetails_Weapon.last_Screen == "dailySpin")
        {
            s_touch_handler.closePopupTime = 0.3f;
            Camera.main.SendMessage("ClosePopUps", transform.gameObject);
            yield return new WaitForSeconds(0.3f);
            // Charges dailySpinGems, default 10, and adds DailySpinHandler.SpinbuySlot to the
            // saved totalSpin count. Example: with totalSpin unset and SpinbuySlot 3, the stored
            // count becomes 4.
            s_mainCamera.Gems -= PlayerPrefs.GetInt("dailySpinGems", 10);
            PlayerPrefs.SetFloat("TotalGems", s_mainCamera.Gems);
            Camera.main.SendMessage("update_Data");
            GameObject spinReward = (GameObject)Instantiate(Resources.Load("prefab/dailySpinReward"));
            // The spin reward instance gets s_spinPurchased attached at runtime.
            spinReward.AddComponent<s_spinPurchased>();
            int totalAvailableSpins = PlayerPrefs.GetInt("totalSpin", 1);
            totalAvailableSpins += DailySpinHandler.SpinbuySlot;
            PlayerPrefs.SetInt("totalSpin", totalAvailableSpins);
            spinReward = null;
            ShopDetails_Weapon.last_Screen = string.Empty;
            // The FB_Black overlay is hidden only if it is showing.
            GameObject FB_black = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
            if (FB_black.activeSelf)
            {
                FB_black.SetActive(false);
            }
            FB_black = null;
        }
        else if (ShopDetails_Weapon.last_Screen == "getMoreZombies")
        {
            // This branch does not wait. The overlay fade starts and the overlay is deactivated in
            // the same frame, and a level_failed clone, if one exists, gets setBool.
            s_touch_handler.closePopupTime = 0.3f;
            Camera.main.SendMessage("ClosePopUps", transform.gameObject);
            GameObject blackImage = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
            iTween.FadeTo(blackImage, 0f, 0.3f);
            blackImage.SetActive(false);
            blackImage = null;
            if (GameObject.Find("level_failed(Clone)") != null)
            {
                GameObject.Find("level_failed(Clone)").SendMessage("setBool");
            }
            ShopDetails_Weapon.last_Screen = string.Empty;
        }
        else if (ShopDetails_Weapon.last_Screen == "EpisodInApp")
        {
            s_touch_handler.closePopupTime = 0.3f;
            Camera.main.SendMessage("ClosePopUps", transform.gameObject);
            // Writes the status of the lab picked in Start back to 0 and sets EpisodeInAppDone,
            // then after 0.2 s asks the camera for unlockNewEpisod; last_Screen keeps its value
            // here.
            PlayerPrefs.SetInt("episod_" + episodNo + "_status", 0);
            PlayerPrefs.SetInt("EpisodeInAppDone", 1);
            yield return new WaitForSeconds(0.2f);
            SocialHandler.FLURRYHALPER("Facebook Lab Pass", "Lab_Pass_In-App_Action", "Purchased");
            Camera.main.SendMessage("unlockNewEpisod");
        }
        else if (ShopDetails_Weapon.last_Screen == "active_gameplay")
        {
            s_touch_handler.openPopupTime = 0.3f;
            Camera.main.SendMessage("ClosePopUps", gameObject);
            // ZPUSED is loaded from ZombiePack (0 when the key is missing), and the pack button
            // shows the active sprite and that count.
            scr_CannonMove.ZPUSED = PlayerPrefs.GetInt("ZombiePack");
            GameObject goBtnZP = GameObject.Find("btnzombiePack");
            goBtnZP.transform.GetComponent<tk2dSprite>().spriteId = goBtnZP.transform.GetComponent<tk2dSprite>().GetSpriteIdByName("zombie-pack-button-active");
            tk2dTextMesh txtZP = goBtnZP.transform.FindChild("txtZPZombies").GetComponent<tk2dTextMesh>();
            txtZP.text = scr_CannonMove.ZPUSED.ToString();
            txtZP.Commit();
            goBtnZP = null;
            txtZP = null;
            // The sign of zombiTarget picks the outcome. Above 0, play resumes after 0.4 s;
            // exactly 0, level_completed opens after 0.5 s; below 0, a level_failed prefab is
            // created after 0.3 s.
            if (scr_MC_Play.zombiTarget > 0)
            {
                yield return new WaitForSeconds(0.4f);
                scr_CannonMove.allowTouch = 1;
                scr_CannonMove.allowCannonMove = 1;
                scr_MC_Play.Pause_active = 0;
            }
            else if (scr_MC_Play.zombiTarget == 0)
            {
                yield return new WaitForSeconds(0.5f);
                scr_MC_Play.Pause_active = 0;
                s_touch_handler.openPopupTime = 0.7f;
                allow_click = false;
                GameObject levelComplete = GameObject.Find("menu").transform.FindChild("level_completed").gameObject;
                // Activates the screen and its children, enables s_level_completed, then sends
                // init_levelComplete, in that order.
                levelComplete.SetActiveRecursively(true);
                levelComplete.transform.GetComponent<s_level_completed>().enabled = true;
                levelComplete.SendMessage("init_levelComplete");
                levelComplete = null;
            }
            else if (scr_MC_Play.zombiTarget < 0)
            {
                yield return new WaitForSeconds(0.3f);
                scr_MC_Play.Pause_active = 0;
                s_touch_handler.openPopupTime = 0.3f;
                allow_click = false;
                Instantiate(Resources.Load("prefab/level_failed"));
            }
        }
        else if (scr_MC_Play.game_mode == 1)
        {
            if (ShopDetails_Weapon.last_Screen == string.Empty)
            {
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXEditor)
                {
                    s_touch_handler.closePopupTime = 0.5f;
                }
                else
                {
                    s_touch_handler.closePopupTime = 0.5f;
                }
                scr_CannonMove.allowTouch = 1;
                scr_CannonMove.allowCannonMove = 1;
                Camera.main.SendMessage("ClosePopUps", transform.gameObject);
                Camera.main.SendMessage("updateData");
                yield return new WaitForSeconds(0.3f);
                // Uses the same three-way split on zombiTarget as the active_gameplay branch,
                // after the close and a 0.3 s wait.
                if (scr_MC_Play.zombiTarget == 0)
                {
                    scr_MC_Play.Pause_active = 0;
                    GameObject levelComplete = GameObject.Find("menu").transform.FindChild("level_completed").gameObject;
                    levelComplete.SetActiveRecursively(true);
                    levelComplete.transform.GetComponent<s_level_completed>().enabled = true;
                    levelComplete.SendMessage("init_levelComplete");
                    levelComplete = null;
                }
                else if (scr_MC_Play.zombiTarget < 0)
                {
                    Instantiate(Resources.Load("prefab/level_failed"));
                    scr_MC_Play.Pause_active = 0;
                }
                else
                {
                    scr_MC_Play.Pause_active = 0;
                    scr_CannonMove.allowTouch = 1;
                    scr_CannonMove.allowCannonMove = 1;
                    // FindObjectsOfType returns only active objects. A zombie whose body is not
                    // kinematic gets its stored SleepVelocity copied to its own body and to each
                    // direct child body. Any exception in that copy is caught and ignored, so
                    // WakeUp still runs for every body found.
                    foreach (GameObject GPO in FindObjectsOfType(typeof(GameObject)) as GameObject[])
                    {
                        if (GPO.GetComponent<Rigidbody>() != null)
                        {
                            try
                            {
                                if (GPO.GetComponent<scr_Zombi>() != null)
                                {
                                    Vector3 SleepVelocity = GPO.GetComponent<scr_Zombi>().SleepVelocity;
                                    if (!GPO.rigidbody.isKinematic)
                                    {
                                        GPO.rigidbody.velocity = SleepVelocity;
                                        foreach (Transform t in GPO.transform)
                                        {
                                            if (t.GetComponent<Rigidbody>() != null)
                                            {
                                                t.rigidbody.velocity = SleepVelocity;
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            {
                            }
                            GPO.rigidbody.WakeUp();
                        }
                    }
                    // DontRequireReceiver keeps the message from logging an error when no script
                    // handles it.
                    Camera.main.SendMessage("checkForInappPower", SendMessageOptions.DontRequireReceiver);
                }
            }
            else if (ShopDetails_Weapon.last_Screen == "level_completed" || ShopDetails_Weapon.last_Screen == "level_failed")
            {
                // Here the energy is charged (default 20) and saved before the pop-up closes, and
                // the power screen then opens after checkForPowerUnlock.
                s_mainCamera.Gems -= PlayerPrefs.GetInt("energyGems", 20);
                PlayerPrefs.SetFloat("TotalGems", s_mainCamera.Gems);
                s_mainCamera.energy = s_mainCamera.FullEnergy;
                PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);
                SocialHandler.FLURRYHALPER("Energy", "Energy_Refilled_Using", "In App Purchase");
                s_touch_handler.closePopupTime = 0.3f;
                Camera.main.SendMessage("ClosePopUps", transform.gameObject);
                yield return new WaitForSeconds(0.3f);
                Camera.main.SendMessage("updateData");
                GameObject power_Screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
                power_Screen.SetActiveRecursively(true);
                power_Screen.SendMessage("checkForPowerUnlock");
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OpenPopUps", power_Screen);
                power_Screen = null;
                ShopDetails_Weapon.last_Screen = string.Empty;
            }
            else if (ShopDetails_Weapon.last_Screen == "secondChance")
            {
                s_touch_handler.closePopupTime = 0.5f;
                Camera.main.SendMessage("ClosePopUps", transform.gameObject);
                yield return new WaitForSeconds(0.3f);
                Camera.main.SendMessage("updateData");
                // A second chance sets the zombie count to 10, shows it in zombieCount, shows
                // p_HeadAlone and restores touch and cannon movement.
                scr_CannonMove.TotalZombies = 10;
                scr_MC_Play.Pause_active = 0;
                scr_CannonMove.allowTouch = 1;
                scr_CannonMove.allowCannonMove = 1;
                GameObject.Find("p_HeadAlone").renderer.enabled = true;
                tk2dTextMesh txtMZombiCount = GameObject.Find("zombieCount").GetComponent<tk2dTextMesh>();
                txtMZombiCount.text = scr_CannonMove.TotalZombies.ToString();
                txtMZombiCount.Commit();
                txtMZombiCount = null;
                ShopDetails_Weapon.last_Screen = string.Empty;
            }
        }
        else if (scr_MC_Play.game_mode == 0)
        {
            if (ShopDetails_Weapon.last_Screen == "MainScreen")
            {
                // Refills only when the balance covers the stored price (default 9). menu scroll
                // clicks are reset, and last_Screen keeps "MainScreen".
                if (s_mainCamera.Gems >= PlayerPrefs.GetInt("energyGems", 9))
                {
                    s_mainCamera.Gems -= PlayerPrefs.GetInt("energyGems", 9);
                    s_mainCamera.energy = s_mainCamera.FullEnergy;
                }
                Camera.main.SendMessage("update_Data");
                s_menu_scroll.do_click = 0;
                s_menu_scroll.pop_up_Flag = false;
                s_touch_handler.closePopupTime = 0.5f;
                Camera.main.SendMessage("ClosePopUps", transform.gameObject);
            }
            // This test is a plain if, but a "MainScreen" value matches neither test below, so
            // only one branch runs.
            if (ShopDetails_Weapon.last_Screen == "level_screen")
            {
                s_touch_handler.closePopupTime = 0.3f;
                Camera.main.SendMessage("ClosePopUps", transform.gameObject);
                yield return new WaitForSeconds(0.3f);
                // The power screen opens before the energy is charged (default 20) and saved,
                // which is the reverse of the game_mode 1 order.
                GameObject Power_Screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
                Power_Screen.SetActiveRecursively(true);
                Power_Screen.SendMessage("checkForPowerUnlock");
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OpenPopUps", Power_Screen);
                Power_Screen = null;
                s_mainCamera.Gems -= PlayerPrefs.GetInt("energyGems", 20);
                PlayerPrefs.SetFloat("TotalGems", s_mainCamera.Gems);
                s_mainCamera.energy = s_mainCamera.FullEnergy;
                PlayerPrefs.SetInt("TotalEnergy", s_mainCamera.energy);
                SocialHandler.FLURRYHALPER("Energy", "Energy_Refilled_Using", "In App Purchase");
                Camera.main.SendMessage("update_Data");
                ShopDetails_Weapon.last_Screen = string.Empty;
            }
            else if (string.IsNullOrEmpty(ShopDetails_Weapon.last_Screen))
            {
                s_menu_scroll.do_click = 0;
                s_menu_scroll.pop_up_Flag = false;
                s_touch_handler.closePopupTime = 0.5f;
                Camera.main.SendMessage("ClosePopUps", transform.gameObject);
            }
        }
    }
}
