using UnityEngine;
using System.Collections;

/// <summary>
/// Alert popup shown when the zombie shop cannot open or a zombie purchase fails.
/// </summary>
public class s_closeZombieShop : MonoBehaviour {
}
