/*
 * Computes a static x-scale factor from the landscape aspect ratio relative to 1.5, which
 * PixelSetter reads in its Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PixelManager : MonoBehaviour {
    private float DefaultAspect = 15f;
    private float CurrentAspect = 15f;

    public static float PixelMultiplier = 1f;

    // Use this for initialization
    void Start () {
        StartCoroutine(initPixelManager());
    }

    IEnumerator initPixelManager () {
        if (Screen.width > Screen.height) {
            CurrentAspect = (float)Screen.width / Screen.height * 10f;
            // At 1920x1080, CurrentAspect is 17.78 and PixelMultiplier is 1.185.
            PixelMultiplier = CurrentAspect / DefaultAspect;

        } else {
            // Portrait screens are forced to landscape; if the screen is still portrait after 0.1
            // s, the multiplier keeps its previous value.
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            yield return new WaitForSeconds(0.1f);
            if (Screen.width > Screen.height) {
                CurrentAspect = (float)Screen.width / Screen.height * 10f;
                PixelMultiplier = CurrentAspect / DefaultAspect;
            }

        } 
    }

}
