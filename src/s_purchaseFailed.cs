/*
 * Turns this popup into a "Purchase Failed" dialog. Start stops any tweens on it and closes the
 * in-app store's open child popup if the store is showing. After 0.3 s it restyles the icon,
 * background, texts and OK button, then slides the dialog to x = 0. Tapping OK or pressing back
 * starts OnClose once, guarded by alllow_click. OnClose either hands this dialog to the in-app
 * screen's OnBackPress, or, when the last screen was dailySpinConnection, closes it through the
 * camera and resets the menu click flag and last_Screen.
 */
using UnityEngine;
using System.Collections;

public class s_purchaseFailed : MonoBehaviour {
	bool alllow_click=true;
	// Use this for initialization
	IEnumerator Start () {

        // Stopping tweens first prevents an earlier animation from fighting the MoveTo at the end
        // of Start.
        iTween.Stop(gameObject);

		// The store's first child popup is closed only while the inapp screen is active. The 0.3 s
		// wait below matches closePopupTime.
		if(GameObject.Find("otherScreen").transform.FindChild("inapp").gameObject.activeSelf){
			s_touch_handler.closePopupTime=0.3f;
			if(GameObject.Find("inapp")!=null && GameObject.Find("inapp").transform.childCount>0){
				Camera.main.SendMessage("ClosePopUps", GameObject.Find("inapp").transform.GetChild(0).gameObject);
			}
		}
		
		yield return new WaitForSeconds(0.3f);

		transform.FindChild("icon").gameObject.SetActive(false);
		tk2dSprite text_bg=transform.FindChild("textBg").GetComponent<tk2dSprite>();
		text_bg.transform.localPosition=new Vector3(0,0,-0.3f);
		text_bg.spriteId = text_bg.GetSpriteIdByName("1-bg");
		
		tk2dTextMesh title_text = transform.FindChild("title_text").GetComponent<tk2dTextMesh>();
		title_text.text="Purchase Failed!";
		title_text.Commit();
		
		tk2dTextMesh message_text = text_bg.transform.FindChild("message_text").GetComponent<tk2dTextMesh>();
		message_text.text="Please Try Again Later.";
		message_text.LineSpacing=0.3f;
		message_text.Spacing=0.03f;
		message_text.Commit();
		
		tk2dSprite btn_ok = transform.FindChild("btn_ok").GetComponent<tk2dSprite>();
		btn_ok.spriteId = btn_ok.GetSpriteIdByName("buy-btn");
		
		tk2dTextMesh btn_text = btn_ok.transform.GetChild(0).GetComponent<tk2dTextMesh>();
		btn_text.text="OK";
		btn_text.Commit();
		btn_ok.transform.localPosition=new Vector3(0,-2.9f,-0.3f);
		btn_ok=null;
		btn_text=null;
		text_bg=null;
		title_text=null;
		message_text=null;

		iTween.MoveTo(gameObject,iTween.Hash("x",0,"time",0.3f,"easeType","linear"));
	}
	
	// Update is called once per frame
	void Update () {
	    // touch handler
        if (Input.touchCount > 0) {

            Touch touch = Input.GetTouch(0);
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(touch.position);
            // Any touch phase over a GUI button starts the handler, so it may start on several
            // frames. Only the first call while alllow_click is set acts.
            if (Physics.Raycast(ray, out hit) && hit.transform.tag == "GUI_Button") {
                StartCoroutine(touch_handler(hit.transform.gameObject));
            }
        }

        if (Input.GetKeyUp(KeyCode.Escape) && alllow_click && s_touch_handler.allow_backPress) {
            alllow_click = false;
            StartCoroutine(OnClose());
        }
	}

    //// To handle the touch events
    IEnumerator touch_handler(GameObject Btn) {

        // The flag is cleared before the 0.5 s wait, so repeated taps cannot start a second close.
        if (Btn.name == "btn_ok" && alllow_click) {
            alllow_click = false;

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
        s_touch_handler.closePopupTime = 0.5f;
        // For every source except dailySpinConnection, the inapp screen is reactivated and closes
        // this dialog through its OnBackPress handler.
        if(ShopDetails_Weapon.last_Screen != "dailySpinConnection"){
			GameObject.Find("otherScreen").transform.FindChild("inapp").active=true;
			GameObject.Find("otherScreen").transform.FindChild("inapp").SendMessage("OnBackPress",transform.gameObject);
		}
		else{
			s_touch_handler.closePopupTime=0.5f;
    		Camera.main.SendMessage("ClosePopUps", transform.gameObject);
			// The 0.5 s wait matches closePopupTime before the menu click flag and last_Screen are
			// reset.
			yield return new WaitForSeconds(0.5f);
			s_menu_scroll.do_click=0;
			ShopDetails_Weapon.last_Screen = string.Empty;
		}
    }
}
