using UnityEngine;
using System.Collections;

/// <summary>
/// Popup asking the Facebook player to authorize the session again.
/// </summary>
public class s_authorize_popup : MonoBehaviour {
}
