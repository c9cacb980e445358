/*
 * Wraps PlayerPrefs so every stored int, float or string gets two companion entries. key+"_c"
 * holds an MD5 hex hash built from the key, its type, a private key, one of the public keys,
 * optionally the device identifier, and the value; key+"_k" holds the index of the public key
 * used. Setters write the raw value and then the companions. Getters read the raw value, rebuild
 * the hash and return the caller's default when it differs from the stored one, so a value changed
 * outside this class reads back as the default.
 */
using UnityEngine;
using System;

public class EncryptedPlayerPrefs : MonoBehaviour, IMonoSingleton
{
	/// <summary>
	/// The type name is part of the hash, so the same key and text stored as an int and as a string
	/// produce different hashes.
	/// </summary>
	public enum DataType
	{
		dataInt , 
		dataFloat , 
		dataString
	}
	
	/// <summary>
	/// deviceDependentEncryption adds the device identifier to the hash, so data moved to another
	/// device fails the check. A value must be read with the same level it was written with.
	/// </summary>
	public enum SecurityLevel
	{
		basicEncryption,
		deviceDependentEncryption
	}
	
	//you should make sure that these names are not used anywhere in your code
	public static readonly string tutorialStartCount = "tutorialStartCount";
	public static readonly string tutorialCompleteTime = "tutorialCompleteTime";
	public static readonly string tutorialCompleteCount = "tutorialCompleteCount";

	public static readonly string tileEmptyMarkedCount = "TileEmptyMarkedCount";
	public static readonly string tileFullMarkedCount = "TileFullMarkedCount";
	public static readonly string tileSuppEmptyMarkedCount = "TileSuppEmptyMarkedCount";
	public static readonly string tileSuppFullMarkedCount = "TileSuppFullMarkedCount";
	
	//these are used   devcies dependet hashing
	private static string deviceDependentValue;
	
	// used int basic encryption
	static string privateKey = "PRIVATE_KEY_PLACEHOLDER";
	/// <summary>
	/// The index of the chosen entry is stored under "_k". Changing or reordering these strings, or
	/// privateKey, makes every stored hash mismatch, so all values read back as defaults.
	/// </summary>
	static string [] keys = new string [] {"PUBLIC_KEY_1" , "PUBLIC_KEY_2" , "PUBLIC_KEY_3" , "PUBLIC_KEY_4" , "PUBLIC_KEY_5"};
	
	/// <summary>
	/// A missing key with no default given reads back as these values, such as -1 from GetInt(key).
	/// </summary>
	public static int defaultInt = -1;
	public static float defaultFloat = -1.0f;
	public static string defaultString = string.Empty ;
	
	//assign the device dependent hashing from the device info
	void Awake()
	{
		// deviceDependentValue is static and set only here, so device-dependent hashing needs one
		// instance of this component to have awoken first.
		deviceDependentValue = SystemInfo.deviceUniqueIdentifier;
	}

	#region set mehtod for different types of data

	public static void SetInt(string key , int value , SecurityLevel securityLevel)
	{
		PlayerPrefs.SetInt(key , value);
		
		SaveEncryption(key , DataType.dataInt , value.ToString() , securityLevel) ;
	}
	
	public static void SetFloat(string key , float value , SecurityLevel securityLevel)
	{
		PlayerPrefs.SetFloat(key , value);
		
		// Floats are hashed at three decimals: 2.5 becomes "2500", so values that differ by less
		// than 0.001 can share a hash.
		SaveEncryption(key , DataType.dataFloat , Mathf.Floor(value * 1000.0f).ToString() , securityLevel) ;
	}
	
	public static void SetString(string key , string value , SecurityLevel securityLevel)
	{
		PlayerPrefs.SetString(key , value);
		
		SaveEncryption(key , DataType.dataString , value , securityLevel) ;
	}
	
	/// <summary>
	/// The overloads without a level always use basicEncryption.
	/// </summary>
	public static void SetInt(string key , int value)
	{
		PlayerPrefs.SetInt(key , value);
		
		SaveEncryption(key , DataType.dataInt , value.ToString() , SecurityLevel.basicEncryption) ;
	}
	
	public static void SetFloat(string key , float value)
	{
		PlayerPrefs.SetFloat(key , value);
		
		SaveEncryption(key , DataType.dataFloat , Mathf.Floor(value * 1000.0f).ToString() , SecurityLevel.basicEncryption) ;
	}
	
	public static void SetString(string key , string value)
	{
		PlayerPrefs.SetString(key , value);
		
		SaveEncryption(key , DataType.dataString , value , SecurityLevel.basicEncryption) ;
	}
	#endregion
	
	#region get mehtod for different types of data
	public static int GetInt(string key , int defaultValue , SecurityLevel securityLevel)
	{
		int tempValue = PlayerPrefs.GetInt(key , defaultInt);
		
		// A missing "_c" entry or a hash mismatch returns defaultValue, and so does reading with a
		// different security level than the one used to write.
		if(!CheckEncryption(key , DataType.dataInt , tempValue.ToString() , securityLevel))
		{
			return defaultValue;
		}
		return tempValue;
	}
	
	public static float GetFloat(string key , float defaultValue , SecurityLevel securityLevel)
	{
		float tempValue = PlayerPrefs.GetFloat(key , defaultFloat);
		// The read float is floored to thousandths the same way SetFloat did, so an untouched
		// value rebuilds the same string.
		if(!CheckEncryption(key , DataType.dataFloat , Mathf.Floor(tempValue * 1000.0f).ToString() , securityLevel))
		{
			return defaultValue;
		}
		return tempValue;
	}
	
	public static string GetString(string key , string defaultValue , SecurityLevel securityLevel)
	{
		string tempValue = PlayerPrefs.GetString(key , defaultString);
		
		if(!CheckEncryption(key , DataType.dataString , tempValue , securityLevel))
		{
			return defaultValue ;
		}
		return tempValue;
	}
	
	public static int GetInt(string key , SecurityLevel securityLevel)
	{
		return GetInt(key , defaultInt , securityLevel);
	}
	
	public static float GetFloat(string key , SecurityLevel securityLevel)
	{
		return GetFloat(key , defaultFloat , securityLevel);
	}
	
	public static string GetString(string key , SecurityLevel securityLevel)
	{
		return GetString(key , defaultString , securityLevel);
	}
	
	public static int GetInt(string key)
	{
		return GetInt(key , defaultInt , SecurityLevel.basicEncryption);
	}
	
	public static float GetFloat(string key)
	{
		return GetFloat(key , defaultFloat , SecurityLevel.basicEncryption);
	}
	
	public static string GetString(string key)
	{
		return GetString(key , defaultString , SecurityLevel.basicEncryption);
	}
	#endregion
	#region other commands
	/// <summary>
	/// Checks only the raw entry, so a tampered value still reports true even though GetInt would
	/// return the default for it.
	/// </summary>
	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}
	
	/// <summary>
	/// Removes the value together with its hash and key-index entries, so no stale companions
	/// remain.
	/// </summary>
	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
		PlayerPrefs.DeleteKey(key + "_c");
		PlayerPrefs.DeleteKey(key + "_k");
	}
	#endregion
	#region encryption methods

	// Hash the given string.
	//Will be used by both encryption and decryption methods
	private static string Md5(string strToEncrypt)
	{
		System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);
		
		// encrypt bytes
		System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);
		
		// Convert the encrypted bytes back to a string (base 16)
		string hashString = "";
		
		for (int i = 0; i < hashBytes.Length; i++)
		{
			// Each byte becomes two hex digits, so the 16-byte hash gives 32 characters and the
			// final PadLeft leaves it unchanged.
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		
		return hashString.PadLeft(32, '0');
	}
	//save encryption for basic and device dependet secutiry level
	private static void SaveEncryption(string key , DataType type , string value , SecurityLevel securityLevel)
	{
		// Picks an index into keys and stores it under "_k" so a later check can rebuild the hash
		// with the same public key.
		int randomPublicKey = (int)Mathf.Floor(UnityEngine.Random.value * keys.Length);
		
		string publicKey = keys [randomPublicKey];
		
		string hashedValue = string.Empty ;
		
		switch (securityLevel) 
		{
		case SecurityLevel.basicEncryption : 
			// The field order and "_" separators must stay identical to the CheckEncryption
			// overloads, or every check fails.
			hashedValue = Md5(key + "_" + type.ToString() + "_" + privateKey + "_" + publicKey + "_" + value);
			break;
		case SecurityLevel.deviceDependentEncryption : 
			hashedValue = Md5(key + "_" + type.ToString() + "_" + privateKey + "_" + publicKey + "_" + deviceDependentValue + "_" + value);
			break;
		}
		
		PlayerPrefs.SetString(key + "_c" , hashedValue);
		PlayerPrefs.SetInt(key + "_k" , randomPublicKey);
	}
	//check encryption for basic and device dependet secutiry level
	public static bool CheckEncryption(string key , DataType type , SecurityLevel securityLevel)
	{
		//if the PlayerPrefs don't contain the keys that the encryption relays on
		//send false , because the key was maybe deleted or altered by a thrid party application
		
		if(!PlayerPrefs.HasKey(key + "_c") || !PlayerPrefs.HasKey(key + "_k")|| !PlayerPrefs.HasKey(key))
		{
			// This public overload requires all three entries and reads the value from PlayerPrefs
			// by type itself, while the private overload is handed the value.
			return false ;
		}

		string value = string.Empty ;

		switch (type) 
		{
		case DataType.dataInt : 
			value = PlayerPrefs.GetInt(key).ToString();
			break;
		case DataType.dataFloat : 
			value = Mathf.Floor(PlayerPrefs.GetFloat(key) * 1000.0f).ToString();
			break;
		case DataType.dataString : 
			value = PlayerPrefs.GetString(key).ToString();
			break;
		}

		int randomPublicKey = PlayerPrefs.GetInt(key + "_k");
		
		string publicKey = keys [randomPublicKey];
		
		string hashedValue = string.Empty ;
		
		switch (securityLevel) 
		{
		case SecurityLevel.basicEncryption : 
			hashedValue = Md5(key + "_" + type.ToString() + "_" + privateKey + "_" + publicKey + "_" + value);
			break;
		case SecurityLevel.deviceDependentEncryption : 
			hashedValue = Md5(key + "_" + type.ToString() + "_" + privateKey + "_" + publicKey + "_" + deviceDependentValue + "_" + value);
			break;
		}
		
		string storedHashedValue = PlayerPrefs.GetString (key + "_c");

		return ( storedHashedValue == hashedValue) ;
	}
	//check encryption for basic and device dependet secutiry level
	private static bool CheckEncryption(string key , DataType type , string value , SecurityLevel securityLevel)
	{
		//if the PlayerPrefs don't contain the keys that the encryption relays on
		//send false , because the key was maybe deleted or altered by a thrid party application
		if(!PlayerPrefs.HasKey(key + "_c"))
		{
			// Only "_c" is checked here; a missing "_k" reads as 0, so keys[0] is used.
			return false ;
		}
		
		int randomPublicKey = PlayerPrefs.GetInt(key + "_k");
		
		string publicKey = keys [randomPublicKey];
		
		string hashedValue = string.Empty ;
		
		switch (securityLevel) 
		{
		case SecurityLevel.basicEncryption : 
			hashedValue = Md5(key + "_" + type.ToString() + "_" + privateKey + "_" + publicKey + "_" + value);
			break;
		case SecurityLevel.deviceDependentEncryption : 
			hashedValue = Md5(key + "_" + type.ToString() + "_" + privateKey + "_" + publicKey + "_" + deviceDependentValue + "_" + value);
			break;
		}
		
		string storedHashedValue = PlayerPrefs.GetString (key + "_c");
		
		return (storedHashedValue == hashedValue ) ;
	}
	
	/// <summary>
	/// Checks a value, key index and hash supplied by the caller against the same hash format
	/// without reading PlayerPrefs.
	/// </summary>
	public static bool CheckEncryption(string key , string value , int k , string c , DataType type , SecurityLevel securityLevel)
	{
		int randomPublicKey = k;
		
		string publicKey = keys [randomPublicKey];
		
		string hashedValue = string.Empty ;
		switch (securityLevel) 
		{
		case SecurityLevel.basicEncryption : 
			hashedValue = Md5(key + "_" + type.ToString() + "_" + privateKey + "_" + publicKey + "_" + value);
			break;
		case SecurityLevel.deviceDependentEncryption : 
			hashedValue = Md5(key + "_" + type.ToString() + "_" + privateKey + "_" + publicKey + "_" + deviceDependentValue + "_" + value);
			break;
		}
		
		return (c == hashedValue ) ;
	}

	#endregion
}
