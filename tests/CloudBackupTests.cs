using UnityEngine;
using Xunit;

public class CloudBackupTests
{
	[Fact]
	public void CoinsSurviveTheBackupEncoding ()
	{
		// CloudDataController stores PlayerPrefs' TotalCoins as FileEncryptor.Encrypt(float.ToString())
		// and reads it back with float.Parse(FileEncryptor.Decrypt(...)).
		string stored = FileEncryptor.Encrypt (1234.5f.ToString ());
		Assert.NotEqual ("1234.5", stored);
		Assert.Equal (1234.5f, float.Parse (FileEncryptor.Decrypt (stored)));
	}
}
