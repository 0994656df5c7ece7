/*
 * Turns an encrypted A/B test file into ABObject entries. ParseABTestFile decrypts the bytes with
 * AES in CBC mode, using the shared static Key and InitialisationVector, and hands the text to
 * ParseUnencryptedABTestFile. EncryptABTest uses identical settings, so its output decrypts back
 * to the same text.
 */
using System.Security.Cryptography;
using System.Text;
using ABTesting;
using System;

/// <summary>
/// Static Class for parsing the encrypted files gotten from the CDN and Unity Assetbundles for the ab testing data and event data
/// </summary>
public static partial class ABFileParser
{
	public static byte[] Key = Encoding.UTF8.GetBytes ("KEY_PLACEHOLDER_");
	public static byte[] InitialisationVector = Encoding.UTF8.GetBytes ("IV_PLACEHOLDER__");

	public static string DecryptABTest (byte[] ciphertext)
	{
		string ret = null;
		using (AesManaged aesalg = new AesManaged()) 
		{
			// With a 128-bit block the IV must be 16 bytes and the key 16, 24 or 32 bytes, or the
			// assignment throws.
			aesalg.BlockSize = 128;
			aesalg.Key = Key;
			aesalg.IV = InitialisationVector;
			aesalg.Mode = CipherMode.CBC;
			// Zero padding is not stripped on decryption, so the returned string may end in '\0'
			// characters.
			aesalg.Padding = PaddingMode.Zeros;
			
			ICryptoTransform decryptor = aesalg.CreateDecryptor();
			
			ret = Encoding.UTF8.GetString(
				decryptor.TransformFinalBlock(ciphertext, 0, ciphertext.Length));
		}
		return ret;
	}

	public static byte[] EncryptABTest (string abtest)
	{
		byte[] ret = null;
		using (AesManaged aesalg = new AesManaged()) 
		{
			aesalg.BlockSize = 128;
			aesalg.Key = Key;
			aesalg.IV = InitialisationVector;
			aesalg.Mode = CipherMode.CBC;
			aesalg.Padding = PaddingMode.Zeros;
			
			ICryptoTransform encryptor = aesalg.CreateEncryptor();

			byte[] data = Encoding.UTF8.GetBytes(abtest);
			// Zero padding rounds the output up to a multiple of 16 bytes, so 20 bytes of UTF-8
			// give 32 bytes.
			ret = encryptor.TransformFinalBlock(data, 0, data.Length);
			
		}
		return ret;
	}

	public static ABObject[] ParseABTestFile (byte[] file)
	{
		// Null input, a length that is not a multiple of 16, or any parse failure gives null
		// instead of an exception.
		try
		{
			string decrypted = DecryptABTest(file);

			if (string.IsNullOrEmpty(decrypted))
				return null;
			
			return ParseUnencryptedABTestFile(decrypted);

		}
		catch (Exception)
		{
			return null;
		}

	}
}
