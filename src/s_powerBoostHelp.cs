/*
 * Shows a help popup that lists the power boosts the player has unlocked. On start it reads the
 * power unlock flags from PlayerPrefs, picks a tier from the first flag that is set, and shows
 * that many powerInfo_ children. A tap on btn_close or the back key starts OnClose. OnClose asks
 * the main camera to close this popup and then reopen either the parent object or the menu's
 * power_screen. allow_click is cleared on the first close request so a second tap or back press
 * cannot start another close.
 */
using UnityEngine;
using System.Collections;

public class s_powerBoostHelp : MonoBehaviour {
    private int InfoToShow;
    private bool allow_click=true;
    // Use this for initialization
    void Start() {

        // The flags are checked in a fixed priority order and the first one set wins. For example,
        // with power_5 and power_2 both unlocked, InfoToShow becomes 5.
        if (PlayerPrefs.GetInt("power_5_unlocked", 0) > 0) {
            InfoToShow = 5;
        }
        else if (PlayerPrefs.GetInt("power_4_unlocked", 0) > 0) {
            InfoToShow = 4;
        }
        else if (PlayerPrefs.GetInt("power_6_unlocked", 0) > 0) {
            // The power_6 flag maps to a tier of 3 panels.
            InfoToShow = 3;
        }
        else if (PlayerPrefs.GetInt("power_2_unlocked", 0) > 0) {
            InfoToShow = 2;
        }
        else if (PlayerPrefs.GetInt("power_1_unlocked", 0) > 0) {
            InfoToShow = 1;
        }
        else {
            InfoToShow = 0;
        }

        // When no flag is set, InfoToShow stays 0 and the powerInfo_ children keep the active
        // state the scene gave them.
        if (InfoToShow != 0) {
            for (int i = 1; i<= 5; i++) {
                // Panels numbered up to InfoToShow are shown and the rest hidden. For example, a
                // tier of 2 shows powerInfo_1 and powerInfo_2 and hides 3 to 5.
                if (i <= InfoToShow) {
                    transform.FindChild("powerInfo_"+i).gameObject.SetActive(true);
                }
                else {
                    transform.FindChild("powerInfo_" + i).gameObject.SetActive(false);
                }
            }
        }
	}

	
	// Update is called once per frame
	void Update () {
		
        // touch handler
        if (Input.touchCount > 0) {

            Touch touch = Input.GetTouch(0);

            // Only a released or cancelled touch counts, so holding a finger down does not repeat
            // the action.
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(touch.position);
                if (Physics.Raycast(ray, out hit) && hit.transform.tag == "GUI_Button") {
                    StartCoroutine(touch_handler(hit.transform.gameObject));
                }
            }
        }

        if (Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress) {
            allow_click = false;
            StartCoroutine(OnClose());
        }
	}

    //// To handle the touch events
    IEnumerator touch_handler(GameObject Btn) {

        // The flag is cleared before the 0.5 s wait, so taps made during the button animation
        // cannot start a second close.
        if (Btn.name == "btn_close" && allow_click) {
            allow_click = false;

            // anim on btn
            iTween.PunchScale(Btn, iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f));

            // play btn sfx
            if (s_SettingScreen.sound_status == 1) {
                audio.Play();
            }

            yield return new WaitForSeconds(0.5f);
            StartCoroutine(OnClose());
        
        }
    }

    IEnumerator OnClose() {
        // open parent up

        s_touch_handler.closePopupTime = 0.3f;
        // closePopupTime is set before the message so the camera's close uses 0.3 s. The matching
        // wait keeps the next popup from opening until this one is gone.
        Camera.main.SendMessage("ClosePopUps", gameObject);
        yield return new WaitForSeconds(0.3f);

        s_touch_handler.openPopupTime = 0.3f;
        // With no parent, the power_screen under "menu" is reopened. Otherwise the parent is
        // reopened and this object is deactivated.
        if (transform.parent == null) {
            GameObject powerScreen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
            Camera.main.SendMessage("OpenPopUps", powerScreen);
            powerScreen = null;
        }
        else {

            Camera.main.SendMessage("OpenPopUps", transform.parent.gameObject);
            transform.gameObject.SetActive(false);
        }
    }

}
