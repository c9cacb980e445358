/*
 * Returns the MD5 hash of a string's UTF-8 bytes as 32 lowercase hex characters.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;

[NotRenamed]
[NotConverted]
public static class MD5Wrapper {
	[NotRenamed]
	public static string Md5Sum(string strToEncrypt) {
		UTF8Encoding ue = new UTF8Encoding ();
		byte[] bytes = ue.GetBytes (strToEncrypt);
		
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider ();
		byte[] hashBytes = md5.ComputeHash (bytes);

		string hashString = "";
		for (int i=0; i < hashBytes.Length; i++) {
			// Converting to base 16 gives lowercase digits, and PadLeft keeps a leading zero, so
			// 10 becomes 0a.
			hashString += Convert.ToString (hashBytes [i], 16).PadLeft (2, '0');
		}

		return hashString.PadLeft (32, '0');
	}
}
