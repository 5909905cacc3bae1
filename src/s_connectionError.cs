/*
 * Shows an error pop-up after a failed in-app purchase or a connection problem, with the text
 * chosen by the shared ShopDetails_Weapon.purchaseFailed flag. Start stops tweens on this object
 * and tells the in-app panel setBoolFalse. It then either slides the panel's child pop-up to x -20
 * (purchase failed) or closes it. After that it fills in the texts, slides this pop-up to x 0 and
 * sets s_menu_scroll.pop_up_Flag. Update starts touch_handler once per OK tap or Escape press.
 * touch_handler either reopens a store or lab-pass pop-up or sends OnBackPress to the in-app
 * panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class s_connectionError : MonoBehaviour
{
    /// <summary>
    /// Cleared on the first OK tap or Escape press so that touch_handler runs only once.
    /// </summary>
    bool alllow_click = true;
    IEnumerator Start()
    {
        // Stops any tween still running on this pop-up before the slide-in at the end of Start.
        iTween.Stop(gameObject);
        if (GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.activeSelf)
        {
            GameObject.Find("inapp").SendMessage("setBoolFalse");
            s_touch_handler.closePopupTime = 0.3f;
            if (GameObject.Find("inapp").transform.childCount > 0)
            {
                if (ShopDetails_Weapon.purchaseFailed)
                {
                    // After a failed purchase the store pop-up is slid aside rather than closed,
                    // and it stays under inapp, where touch_handler can reopen it.
                    iTween.MoveTo(GameObject.Find("inapp").transform.GetChild(0).gameObject, iTween.Hash("x", -20, "easeType", "linear", "ignoretimescale", true, "time", 0.25f));
                }
                else
                {
                    Camera.main.SendMessage("ClosePopUps", GameObject.Find("inapp").transform.GetChild(0).gameObject);
                }
            }
        }
        yield return new WaitForSeconds(0.3f);


        tk2dTextMesh title_text = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
        if (ShopDetails_Weapon.purchaseFailed)
        {
            title_text.text = "Purchase Failed!";
            title_text.Commit();

            tk2dTextMesh message_text = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
            message_text.text = "Please Try Again Later.";
            message_text.Spacing = 0.03f;
            message_text.Commit();
        }
        else
        {
            title_text.text = "Connection Error!";
            title_text.Commit();
            
            tk2dTextMesh message_text = transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
            message_text.text = "There Is A Problem Connecting\n To The Internet.";
            message_text.Spacing = 0.03f;
            message_text.Commit();
        }

        tk2dSprite btn_ok = transform.FindChild("btn_ok").GetComponent<tk2dSprite>();
        btn_ok.spriteId = btn_ok.GetSpriteIdByName("buy-btn");

        tk2dTextMesh btn_text = btn_ok.transform.GetChild(0).GetComponent<tk2dTextMesh>();
        btn_text.text = "OK";
        btn_text.Commit();
        btn_ok = null;
        btn_text = null;
        title_text = null;
        // Slides in to x 0 over 0.3 s; pop_up_Flag is set only after the slide has had its time.
        iTween.MoveTo(gameObject, iTween.Hash("x", 0, "time", 0.3f, "easeType", "linear"));
        yield return new WaitForSeconds(0.3f);
        s_menu_scroll.pop_up_Flag = true;
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            Ray target = Camera.main.ScreenPointToRay(touch.position);
            RaycastHit info;
            if (Physics.Raycast(target, out info))
            {
                if (info.transform.name == "btn_ok" && alllow_click)
                {
                    alllow_click = false;
                    iTween.PunchScale(info.transform.gameObject, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));
                    if (s_SettingScreen.sound_status == 1)
                    {
                        audio.Play();
                    }
                    StartCoroutine(touch_handler());
                }
            }
        }
        // Escape also needs the shared s_touch_handler.allow_backPress flag.
        if (Input.GetKeyUp(KeyCode.Escape) && alllow_click && s_touch_handler.allow_backPress)
        {
            alllow_click = false;
            Debug.LogError("in back press of s_connection_error:::::::::::::::::::::");
            StartCoroutine(touch_handler());
        }
    }

    /// <summary>
    /// A last_Screen of "dailySpinConnection" only closes this pop-up and resets do_click and
    /// last_Screen. On every other path, purchaseFailed chooses between reopening a store pop-up
    /// and handing back to the in-app panel, and purchaseFailed is cleared at the end.
    /// </summary>
    IEnumerator touch_handler()
    {
        yield return new WaitForSeconds(0.5f);
        s_touch_handler.closePopupTime = 0.5f;
        if (ShopDetails_Weapon.last_Screen != "dailySpinConnection")
        {
            if (ShopDetails_Weapon.purchaseFailed)
            {
                s_touch_handler.closePopupTime = 0.3f;
                Camera.main.SendMessage("ClosePopUps", transform.gameObject);
                yield return new WaitForSeconds(0.3f);
                if (GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.activeSelf)
                {
                    s_touch_handler.closePopupTime = 0.3f;
                    if (GameObject.Find("inapp").transform.childCount > 0)
                    {
                        // The reopen time is 0.3 s when the balck_back overlay is active and 0.7 s
                        // otherwise.
                        if (GameObject.Find("otherScreen").transform.FindChild("balck_back").gameObject.activeSelf)
                        {
                            s_touch_handler.openPopupTime = 0.3f;
                        }
                        else
                        {
                            s_touch_handler.openPopupTime = 0.7f;
                        }
                        // The lab-pass pop-up is reused if its clone exists and made from the
                        // prefab if not; openPopupTime is then set to 0.3 whatever the overlay
                        // test chose.
                        if (ShopDetails_Weapon.last_Screen == "EpisodInApp")
                        {
                            s_menu_scroll.pop_up_Flag = true;
                            GameObject labPass = null;

                            if (GameObject.Find("labPass_pop_up(Clone)") != null)
                            {
                                labPass = GameObject.Find("labPass_pop_up(Clone)");
                            }
                            else
                            {
                                labPass = (GameObject)Instantiate(Resources.Load("prefab/labPass_pop_up"));
                            }

                            s_touch_handler.openPopupTime = 0.3f;
                            Camera.main.SendMessage("OpenPopUps", labPass);
                            labPass = null;
                        }
                        else
                        {
                            // "MainScreen" is cleared before the store pop-up reopens. setBool
                            // goes to the panel, and pop_up_Flag is set 0.7 s later.
                            if (ShopDetails_Weapon.last_Screen == "MainScreen")
                            {
                                ShopDetails_Weapon.last_Screen = string.Empty;
                            }
                            Camera.main.SendMessage("OpenPopUps", GameObject.Find("inapp").transform.GetChild(0).gameObject);
                            GameObject.Find("inapp").SendMessage("setBool");
                            yield return new WaitForSeconds(0.7f);
                            s_menu_scroll.pop_up_Flag = true;
                        }
                    }
                    else if (ShopDetails_Weapon.last_Screen == "EpisodInApp")
                    {
                        s_menu_scroll.pop_up_Flag = true;
                        GameObject labPass = null;

                        if (GameObject.Find("labPass_pop_up(Clone)") != null)
                        {
                            labPass = GameObject.Find("labPass_pop_up(Clone)");
                        }
                        else
                        {
                            labPass = (GameObject)Instantiate(Resources.Load("prefab/labPass_pop_up"));
                        }

                        s_touch_handler.openPopupTime = 0.3f;
                        Camera.main.SendMessage("OpenPopUps", labPass);
                        labPass = null;
                    }
                }
                else
                {
                    s_menu_scroll.pop_up_Flag = true;
                    // Reactivates the inapp panel and sends it OnBackPress with this pop-up as the
                    // argument.
                    GameObject.Find("otherScreen").transform.FindChild("inapp").active = true;
                    GameObject.Find("otherScreen").transform.FindChild("inapp").SendMessage("OnBackPress", transform.gameObject);
                }
            }
            else
            {
                s_menu_scroll.pop_up_Flag = true;
                GameObject.Find("otherScreen").transform.FindChild("inapp").active = true;
                GameObject.Find("otherScreen").transform.FindChild("inapp").SendMessage("OnBackPress", transform.gameObject);
            }
            // Reset on every path except dailySpinConnection, so the next error pop-up starts as a
            // connection error unless a new failure sets the flag.
            ShopDetails_Weapon.purchaseFailed = false;
        }
        else
        {
            s_touch_handler.closePopupTime = 0.5f;
            Camera.main.SendMessage("ClosePopUps", transform.gameObject);
            yield return new WaitForSeconds(0.5f);
            s_menu_scroll.do_click = 0;
            ShopDetails_Weapon.last_Screen = string.Empty;
        }
    }
}
