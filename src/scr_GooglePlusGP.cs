/*
 * Shows a popup offering Google Play sign-in. A released touch that hits a collider, or the Escape
 * key, triggers one action: either starting authentication or closing the popup and opening the
 * power screen. An earlier sign-in removes the reward badge and recentres the g+ icon.
 */
using UnityEngine;
using System.Collections;

public class scr_GooglePlusGP : MonoBehaviour
{
	/// <summary>
	/// Set to 0 by the first action. Nothing here sets it back to 1, so later taps and Escape
	/// presses are ignored.
	/// </summary>
	int allowClick = 1;
	private Ray ray;
	private RaycastHit hit;
	
    private void Start ()
    {
        if (PlayerPrefs.GetInt("GoogleSignInGP", 0) == 1)
        {
            Destroy(transform.FindChild("reward").gameObject);
			transform.FindChild("g+").localPosition = new Vector3(0,-0.55f,-0.2f);
		}
	}
	
    private void Update ()
    {
        if (Input.touchCount > 0)
        {
            Touch finger = Input.GetTouch(0);

            if (finger.phase == TouchPhase.Ended || finger.phase == TouchPhase.Canceled)
            {
                ray = Camera.main.ScreenPointToRay(finger.position);
                // The hit is stored in a field that buttonClick reads. Any collider hit starts it,
                // and names other than the two buttons do nothing and leave clicks allowed.
                if (Physics.Raycast(ray, out hit))
                {
                    if (allowClick == 1)
                    {
                        StartCoroutine(buttonClick());
                    }
                }
            }
        }

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (allowClick == 1)
            {
                allowClick = 0;
                StartCoroutine(onNoClick());
            }
        }
    }
	
    private IEnumerator buttonClick()
    {
        if (hit.transform.name == "btnLogin")
        {
            if (s_SettingScreen.sound_status == 1)
            {
                audio.volume = 1;
                audio.Play();
            }

            allowClick = 0;
            iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "easeType", "linear", "time", 0.5f));
            yield return new WaitForSeconds(0.6f);

            // last_Screen records this popup before authentication starts.
            ShopDetails_Weapon.last_Screen = "GoogleSignInGP";
            PlayGameServices.authenticate();
        }
        else if (hit.transform.name == "btnClose")
        {
            if (s_SettingScreen.sound_status == 1)
            {
                audio.volume = 1;
                audio.Play();
            }

            allowClick = 0;
            iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "easeType", "linear", "time", 0.5f));
            yield return new WaitForSeconds(0.6f);
            StartCoroutine(onNoClick());
        }
    }
	
    private IEnumerator onNoClick()
    {
        // The popup closes over 0.3 s, and the wait lets that finish before the power screen under
        // "menu" is activated, checks unlocks and opens.
        s_touch_handler.closePopupTime = 0.3f;
        Camera.main.SendMessage("ClosePopUps", transform.gameObject);
        yield return new WaitForSeconds(0.3f);
		
        GameObject power_screen = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
        power_screen.SetActiveRecursively(true);
        power_screen.SendMessage("checkForPowerUnlock");

        s_touch_handler.openPopupTime = 0.3f;
        Camera.main.SendMessage("OpenPopUps", power_screen);
		power_screen = null;
    }
}
