using UnityEngine;
using System.Collections;

/// <summary>
/// Stick weapon of a level.
/// </summary>
public class scr_Stick : MonoBehaviour {
}
