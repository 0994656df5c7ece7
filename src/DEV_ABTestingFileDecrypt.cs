/*
 * Wraps ABFileParser.DecryptABTest as a component method, returning its decrypted string.
 */
using UnityEngine;

public class DEV_ABTestingFileDecrypt : MonoBehaviour 
{
	public string Decrypt(byte[] dataToDecrypt)
	{
		return ABFileParser.DecryptABTest(dataToDecrypt);   
	}
}
