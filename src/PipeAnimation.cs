/*
 * Reveals ten children named 1 to 10, one every 0.1 s after a 0.3 s delay, in ascending order when
 * the local y rotation is exactly 0 and descending otherwise, then removes this component.
 */
using UnityEngine;
using System.Collections;

public class PipeAnimation : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if(transform.localEulerAngles.y == 0f) {
			StartCoroutine("pipeAnimation1");
		} else {
			StartCoroutine("pipeAnimation2");
		}
	}
	
	IEnumerator pipeAnimation1() {
		yield return new WaitForSeconds(0.3f);
		
		for(int i = 1; i < 11; i++) {
			transform.FindChild(i.ToString()).gameObject.SetActive(true);
			yield return new WaitForSeconds(0.1f);
		}
		
		Destroy(GetComponent<PipeAnimation>());
	}
	
	IEnumerator pipeAnimation2() {
		yield return new WaitForSeconds(0.3f);
		
		for(int i = 10; i > 0; i--) {
			transform.FindChild(i.ToString()).gameObject.SetActive(true);
			// Descending runs also move each child 0.2 along local z.
			transform.FindChild(i.ToString()).localPosition += new Vector3(0,0,0.2f);
			yield return new WaitForSeconds(0.1f);
		}
		
		Destroy(GetComponent<PipeAnimation>());
	}
}
