/*
 * Sets up the spin-purchase popup: the "instructions" sprite at a fixed spot, and a message made
 * of SpinbuySlot, " Spins For ", the saved dailySpinGems price (10 if unset) and " Gems".
 */
using UnityEngine;
using System.Collections;

public class s_0_spin_popup : MonoBehaviour 
{	
	
	// Use this for initialization
	IEnumerator  Start () 
	{
		tk2dSprite sprite=transform.FindChild("sprite").GetComponent<tk2dSprite>();
		sprite.spriteId=sprite.GetSpriteIdByName("instructions");
		transform.position = new Vector3(-3.24f,-2.69f,transform.position.z);
		
		tk2dTextMesh message = transform.GetChild(0).FindChild("message_text").GetComponent<tk2dTextMesh>();
		message.text=DailySpinHandler.SpinbuySlot+" Spins For "+ PlayerPrefs.GetInt("dailySpinGems",10)+" Gems";
		message.scale = new Vector3(0.55f,0.55f,1);
		message.Commit();
		GameObject redArrow = transform.GetChild(0).FindChild("redArrow").gameObject;
		redArrow.transform.localPosition = new Vector3(0,-1.8f,-0.5f);
		// After a 0.1 s pause, the red arrow moves 0.4 units up over 0.8 s and back, looping.
		yield return new WaitForSeconds(.1f);
		iTween.MoveBy(redArrow,iTween.Hash("y",0.4f,"time",0.8f,"looptype","pingpong","easeType","linear"));		
	}
}
