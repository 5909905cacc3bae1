using UnityEngine;
using System.Collections;

/// <summary>
/// Trigger weapon of a level.
/// </summary>
public class scr_trigger_collider : MonoBehaviour {
}
