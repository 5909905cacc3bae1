using UnityEngine;
using System.Collections;

/// <summary>
/// Saw weapon of a level.
/// </summary>
public class scr_Saw : MonoBehaviour {
}
