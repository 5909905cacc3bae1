using UnityEngine;
using System.Collections;

/// <summary>
/// Alert popup of the settings: with reset true it resets the game, with false it only informs.
/// </summary>
public class s_resetGame : MonoBehaviour {
	
	public bool reset;

}
