using UnityEngine;
using System.Collections;

/// <summary>
/// Input of the level-select page (on level_select); the screens switch it on and off.
/// </summary>
public class s_level : MonoBehaviour {
}
