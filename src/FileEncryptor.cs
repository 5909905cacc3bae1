using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public class FileEncryptor : MonoBehaviour {
    public static string Encrypt(string toEncrypt)
    {
        byte[] keyArray;
        byte[] toEncryptArray;

        try {
            keyArray = Encoding.UTF8.GetBytes("YOUR_32_CHARACTER_ENCRYPTION_KEY");
            toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);
            var tdes = new RijndaelManaged();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateEncryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            cTransform.Dispose();
            tdes.Clear();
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
            toDecryptArray = Convert.FromBase64String(toDecrypt);
            var tdes = new RijndaelManaged();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateDecryptor();
            byte[] resultArray = cTransform.TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
            cTransform.Dispose();
            tdes.Clear();
            return Encoding.UTF8.GetString(resultArray);
        } catch(FormatException fe) {
            return toDecrypt;
        }
    }
}
