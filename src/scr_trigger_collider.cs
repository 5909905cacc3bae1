using UnityEngine;
using System.Collections;

/// <summary>
/// Trigger weapon of a level (the acid of a beaker): kills, counts and scores as the saw does.
/// </summary>
public class scr_trigger_collider : scr_Saw {
}
