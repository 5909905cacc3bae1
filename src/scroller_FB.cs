using UnityEngine;
using System.Collections;

/// <summary>
/// Scrolls the Facebook friends list (added to FBMoveContainer by h_FBLoadData) and passes a tap
/// on a friend's row (FB_SendContainer_&lt;i&gt;) to the menu's Facebook_Touch, which sends that
/// friend energy.
/// </summary>
public class scroller_FB : MonoBehaviour {
	
	/// <summary>
	/// False while a Facebook loading overlay is up, true again when it closes; the list takes
	/// touches from the start.
	/// </summary>
	public static bool startTouch = true;
	public bool allow_scroll;
	
	// The lowest y the list's window on the dialog shows.
	private const float viewBottom = -3.5f;
	private float pos1;
	private float startY;
	private Vector2 startPos;
	
	void Start () {
		startY = transform.localPosition.y;
	}
	
	/// <summary>
	/// Sets the scroll bound, one line below the last line of the list.
	/// </summary>
	public void setPos1(float y) {
		pos1 = y;
	}
	
	void Update () {
		if(Input.touchCount > 0 && startTouch)
		{
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Began)
			{
				startPos = touch.position;
			}
			else if(touch.phase == TouchPhase.Moved && allow_scroll)
			{
				// The list follows the finger, from its rest position up to where its bound
				// reaches the bottom of the window.
				float y = transform.localPosition.y + touch.deltaPosition.y * 2 * Camera.main.orthographicSize / Screen.height;
				y = Mathf.Clamp(y, startY, startY + viewBottom - pos1);
				transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z);
			}
			else if(touch.phase == TouchPhase.Ended && Mathf.Abs(startPos.y - touch.position.y) <= 20)
			{
				// A touch that moved 20 pixels or less up or down is a tap.
				Ray ray = Camera.main.ScreenPointToRay(touch.position);
				RaycastHit hit;
				if(Physics.Raycast(ray, out hit) && hit.transform.name.Contains("FB_SendContainer_"))
				{
					GameObject.Find("menu").SendMessage("Facebook_Touch", hit.transform.name);
				}
			}
		}
	}
}
