using UnityEngine;
using System.Collections;

/// <summary>
/// Alert popup shown when the Facebook login fails.
/// </summary>
public class s_loginFailed : MonoBehaviour {
}
