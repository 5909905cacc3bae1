using UnityEngine;
using System.Collections;

/// <summary>
/// Instruction popup of a level, added to a pooled 0_energy_popup by ReadFullLevel: it shows the
/// step's text where the step places it, and a tap on it lets the cannon fire.
/// </summary>
public class scr_Instructions : MonoBehaviour {
	
	// False while the pause is over the popup (s_mainCamera sends setBoolFalse, s_pause setBool).
	private bool allowClick = false;
	
	void getDataList (Instructions step)
	{
		transform.position = step._Position;
		Transform sprite = transform.GetChild(0);
		tk2dTextMesh message_text = sprite.FindChild("message_text").GetComponent<tk2dTextMesh>();
		message_text.text = step._objectDis;
		message_text.Commit();
		Transform redArrow = sprite.FindChild("redArrow");
		redArrow.position = step._arrowPosition;
		redArrow.localEulerAngles = new Vector3(0, 0, step._arrowRotation);
		transform.FindChild("hand").position = step._handPosition;
		// The aim tutorial marks where to aim; the landmine removes the mark when it is hit.
		if (step._levelno == 28) {
			GameObject guideAim = new GameObject("GuideAim");
			guideAim.transform.position = step._handPosition;
		}
		allowClick = true;
	}
	
	void setBool ()
	{
		allowClick = true;
	}
	
	void setBoolFalse ()
	{
		allowClick = false;
	}
	
	void Update ()
	{
		if (!allowClick || Input.touchCount == 0) {
			return;
		}
		Touch touch = Input.GetTouch(0);
		RaycastHit hit;
		if (touch.phase == TouchPhase.Ended && Physics.Raycast(Camera.main.ScreenPointToRay(touch.position), out hit) && hit.transform.IsChildOf(transform)) {
			allowClick = false;
			scr_CannonMove.allowTouch = 1;
			Camera.main.SendMessage("StopBlinking");
			Object.Destroy(gameObject);
		}
	}
}
