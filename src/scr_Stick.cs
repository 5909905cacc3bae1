using UnityEngine;
using System.Collections;

/// <summary>
/// Stick weapon of a level: kills, counts and scores as the saw does.
/// </summary>
public class scr_Stick : scr_Saw {
}
