/*
 * Encrypts a string with Rijndael using a fixed key, ECB mode and PKCS7 padding, then returns the
 * ciphertext as Base64; Decrypt reverses each step, so both methods must keep the same key, mode
 * and padding for a round trip to work.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public class FileEncryptor : MonoBehaviour {
    /// <summary>
    /// A 5-byte UTF-8 string pads to one 16-byte block and comes back as 24 Base64 characters.
    /// </summary>
    public static string Encrypt(string toEncrypt)
    {
        byte[] keyArray;
        byte[] toEncryptArray;

        try {
            keyArray = Encoding.UTF8.GetBytes("YOUR_32_CHARACTER_ENCRYPTION_KEY");
            toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);
            var rijndael = new RijndaelManaged();
            rijndael.Key = keyArray;
            // ECB takes no IV, so only the key must match in Decrypt.
            rijndael.Mode = CipherMode.ECB;
            rijndael.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rijndael.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            cTransform.Dispose();
            rijndael.Clear();
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        } catch(FormatException fe) {
            return toEncrypt;
        }
    }

    public static string Decrypt(string toDecrypt)
    {
        byte[] keyArray;
        byte[] toDecryptArray;

        try {
            keyArray = Encoding.UTF8.GetBytes("YOUR_32_CHARACTER_ENCRYPTION_KEY");
            // Input that isn't valid Base64 throws FormatException here and is returned unchanged;
            // other exceptions are not caught.
            toDecryptArray = Convert.FromBase64String(toDecrypt);
            var rijndael = new RijndaelManaged();
            rijndael.Key = keyArray;
            rijndael.Mode = CipherMode.ECB;
            rijndael.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = rijndael.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
            cTransform.Dispose();
            rijndael.Clear();
            return Encoding.UTF8.GetString(resultArray);
        } catch(FormatException fe) {
            return toDecrypt;
        }
    }
}
