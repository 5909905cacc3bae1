using UnityEngine;
using System.Collections;

/// <summary>
/// Instruction popup of a level, added to a pooled 0_energy_popup by ReadFullLevel.
/// </summary>
public class scr_Instructions : MonoBehaviour {
}
