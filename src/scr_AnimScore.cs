using UnityEngine;
using System.Collections;

/// <summary>
/// The score that pops up where a weapon or obstacle scored (pool prefab p_AnimScore): it shows
/// the points, rises and goes.
/// </summary>
public class scr_AnimScore : MonoBehaviour {
	
	void scoreAnimationStuff (string score)
	{
		tk2dTextMesh txtScore = GetComponent<tk2dTextMesh>();
		txtScore.text = score;
		txtScore.Commit();
		iTween.MoveBy(gameObject, iTween.Hash("y", 1, "time", 1.0f, "easetype", "easeOutBack"));
		Object.Destroy(gameObject, 1.5f);
	}
}
