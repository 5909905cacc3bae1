/*
 * Builds a payload string from a digit-shifted timestamp followed by the Android device ID, saves
 * it in PlayerPrefs under InAppPayload and returns it.
 */
using System;
using System.Timers;
using UnityEngine;

public class Payload
{
    // Generates payload
    public static string generatePayload()
    {
        string payload = GetTimestamp() + GetDeviceId();
        PlayerPrefs.SetString("InAppPayload", payload);
        return payload;
    }

    private static string GetTimestamp()
    {
        int RandomNo = 0;
        int RandomBit = 1;
        System.Random rand = new System.Random();
        // Next's upper bound is exclusive, so each digit is shifted right by 1 to 4 bits, leaving
        // values from 0 to 4.
        RandomBit = rand.Next(1, 5);

        TimeSpan t = DateTime.UtcNow - new DateTime(1970, 1, 1);
        string TimeStamp = t.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);

        string[] sArray = new string[TimeStamp.Length];

        for (int i = 0; i < TimeStamp.Length; i++)
        {
            sArray[i] = TimeStamp[i].ToString();
            // A '.' keeps the previous shifted value and shifts it again; with shift 1, "17.5"
            // becomes "0312".
            if (!sArray[i].Equals("."))
            {
                RandomNo = int.Parse(sArray[i].ToString());
            }
            RandomNo = RandomNo >> RandomBit;
            sArray[i] = RandomNo.ToString();
        }

        TimeStamp = string.Join(string.Empty, sArray);

        return TimeStamp;
    }

    private static string GetDeviceId()
    {
        using (AndroidJavaObject jo = new AndroidJavaObject("com.lannolin.unityplugins.UnityAndroidDeviceIDGetter"))
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject context = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // Calls a static plugin method with the current activity; a null result falls
                    // through to an empty string.
                    var androidDeviceID = jo.CallStatic<string>("GetAndroidDeviceID", context);
                    if (androidDeviceID != null)
                        return androidDeviceID;
                }
            }
        }
        return string.Empty;
    }
}
