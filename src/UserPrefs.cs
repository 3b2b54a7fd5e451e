/*
 * Two static helpers around PlayerPrefs. Security turns numbers and strings into Base64 of their
 * UTF-8 text and back, with empty input decoding to 0 or an empty string; it also offers MD5 hex
 * hashing and lenient object-to-value conversion. Its timer, score and coin properties hold their
 * values only in that encoded form. UserPrefs stores every value as such an encoded string under a
 * key shifted by secKey, so an entry is found only through UserPrefs with the same key name.
 */
using UnityEngine;
using System.Collections;

public class Security{
	
	private static string _timer = string.Empty;
	/// <summary>
	/// Unset properties read as 0 because their backing strings start empty.
	/// </summary>
	public static float timer{
		
		get{return unSecFloat(_timer);}
		set{_timer=secFloat(value);}
	}
	
	private static string _score = string.Empty;
	public static int score{
		
		get{return unSecInt(_score);}
		set{_score=secInt(value);}
	}
	
	private static string _coin = string.Empty;
	public static int coin{
		
		get{return unSecInt(_coin);}
		set{_coin=secInt(value);}
	}
	
	/// <summary>
	/// Example: 42 becomes the UTF-8 bytes of "42", then their Base64 text "NDI=".
	/// </summary>
	public static string secLong( long val)	{
		
		byte[] mybyte = System.Text.Encoding.UTF8.GetBytes (val.ToString());
		string response = System.Convert.ToBase64String (mybyte);
		return response;
	}
	public static string secInt( int val)	{
		
		byte[] mybyte = System.Text.Encoding.UTF8.GetBytes (val.ToString());
		string response = System.Convert.ToBase64String (mybyte);
		return response;
	}
	
	public static string secFloat( float val)	{
		
		byte[] mybyte = System.Text.Encoding.UTF8.GetBytes (val.ToString());
		string response = System.Convert.ToBase64String (mybyte);
		return response;
	}
	
	public static string secString( string val)	{
		
		byte[] mybyte = System.Text.Encoding.UTF8.GetBytes (val);
		string response = System.Convert.ToBase64String (mybyte);
		return response;
	}
	// get security
	public static long unSecLong( string sec)	{
		
		if(sec!=string.Empty)	{
			
			byte[] mybyte = System.Convert.FromBase64String (sec);
			string response = System.Text.Encoding.UTF8.GetString(mybyte);
			
			return long.Parse(response);
		}
		
		return 0;
	}
	/// <summary>
	/// Non-empty input that is not Base64, or not an integer once decoded, throws from the parse
	/// step rather than returning 0.
	/// </summary>
	public static int unSecInt( string sec)	{
		
		if(sec!=string.Empty)	{
			
			byte[] mybyte = System.Convert.FromBase64String (sec);
			string response = System.Text.Encoding.UTF8.GetString(mybyte);
			
			return int.Parse(response);
		}
		
		return 0;
	}
	
	public static float unSecFloat( string sec)	{
		
		if(sec!=string.Empty)	{
			
			byte[] mybyte = System.Convert.FromBase64String (sec);
			string response = System.Text.Encoding.UTF8.GetString(mybyte);
			
			return float.Parse(response);
		}
		
		return 0;
	}
	
	public static string unSecString( string sec)	{
		
		if(sec!=string.Empty)	{
			
			byte[] mybyte = System.Convert.FromBase64String (sec);
			string response = System.Text.Encoding.UTF8.GetString(mybyte);
			
			return response;
		}
		
		return "";
	}
	public static string Md5Sum(string strToEncrypt)
	{
		System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
		byte[] bytes = ue.GetBytes(strToEncrypt);
	
		// hash bytes
		System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);
	
		// Convert the hash bytes to a string (base 16)
		string hashString = "";
	
		for (int i = 0; i < hashBytes.Length; i++)
		{
			// ToString with base 16 drops a leading zero, so PadLeft keeps two digits per byte;
			// the 16 MD5 bytes give 32 hex characters.
			hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
	
		return hashString.PadLeft(32, '0');
	}
	
	public static string getString(object val){
		
		if(val!=null){
			
			return val.ToString();
			
		}else return string.Empty;
		
	}
	
	/// <summary>
	/// Null and empty text read as 0; any other text goes through int.Parse, which throws on
	/// non-numeric input.
	/// </summary>
	public static int getInt(object val){
		
		if(val!=null){
			
			if(val.ToString()!=string.Empty){
			
				return int.Parse(val.ToString());
			
			}else return 0;
			
		}else return 0;
		
	}
	
	public static float getFloat(object val){
		
		if(val!=null){
			
			if(val.ToString()!=string.Empty){
			
				return float.Parse(val.ToString());
			
			}else return 0;
			
		}else return 0;
		
	}
	
	public static bool getBool(object val){
		
		if(val!=null){
			
			if(val.ToString()!=string.Empty){
			
				// Matches the exact text bool.ToString gives for true; any other text, including
				// "true", reads as false.
				return val.ToString()=="True"?true:false;
			
			}else return false;
			
		}else return false;
		
	}
	
	/// <summary>
	/// Null yields a new empty list; any other value that is not an ArrayList fails the cast with
	/// InvalidCastException.
	/// </summary>
	public static System.Collections.ArrayList getArray(object val){

		if(val!=null){
			
			return (System.Collections.ArrayList)val;
			
		}else return new System.Collections.ArrayList();
		
	}
}

public class UserPrefs {
	
	/// <summary>
	/// Cycled position by position over key names by secKey and unsecKey.
	/// </summary>
	private const string encrypt = @"ENCRYPTION_KEY_PLACEHOLDER";
	//encrypt key
	
	// set data
	public static void SetLong( string key, long val)	{
		
		PlayerPrefs.SetString( secKey(key), Security.secLong(val));
	}
	
	public static void SetInt( string key, int val)	{
		
		PlayerPrefs.SetString( secKey(key), Security.secInt(val));
	}
	
	public static void SetFloat( string key, float val)	{
		
		PlayerPrefs.SetString( secKey(key), Security.secFloat(val));
	}
	
	public static void SetString( string key, string val)	{
		
		PlayerPrefs.SetString( secKey(key), Security.secString(val));
	}
	
	public static void SetBool( string key, bool val)	{
		
		// Bools are kept as an encoded 1 or 0, and GetBool treats only a decoded 1 as true.
		PlayerPrefs.SetString( secKey(key), Security.secInt(val?1:0));
	}
	
	
	// get data
	
	public static long GetLong( string key, long def)	{
		
		// The default is returned only when the key is absent; a present key is always decoded, so
		// a stored 0 wins over def.
		if(PlayerPrefs.HasKey( secKey(key)))	{
		
			return Security.unSecLong(PlayerPrefs.GetString( secKey(key)));
		}
		
		return def;
	}
	public static long GetLong( string key)	{
		
		if(PlayerPrefs.HasKey( secKey(key)))	{
		
			return Security.unSecLong(PlayerPrefs.GetString( secKey(key)));
		}
		
		return 0;
	}
	
	public static int GetInt( string key, int def)	{
		
		if(PlayerPrefs.HasKey( secKey(key)))	{
		
			return Security.unSecInt(PlayerPrefs.GetString( secKey(key)));
		}
		
		return def;
	}
	public static int GetInt( string key)	{
		
		if(PlayerPrefs.HasKey( secKey(key)))	{
		
			return Security.unSecInt(PlayerPrefs.GetString( secKey(key)));
		}
		
		return 0;
	}
	
	public static float GetFloat( string key, float def)	{
		
		if(PlayerPrefs.HasKey( secKey(key)))	{
		
			return Security.unSecFloat(PlayerPrefs.GetString( secKey(key)));
		}
		
		return def;
	}
	public static float GetFloat( string key)	{
		
		if(PlayerPrefs.HasKey( secKey(key)))	{
		
			return Security.unSecFloat(PlayerPrefs.GetString( secKey(key)));
		}
		
		return 0;
	}
	
	public static string GetString( string key, string def)	{
		
		if(PlayerPrefs.HasKey( secKey(key)))	{
		
			return Security.unSecString(PlayerPrefs.GetString( secKey(key)));
		}
		
		return def;
	}
	public static string GetString( string key)	{
		
		if(PlayerPrefs.HasKey( secKey(key)))	{
		
			return Security.unSecString(PlayerPrefs.GetString( secKey(key)));
		}
		
		return string.Empty;
	}
	
	public static bool GetBool( string key, bool def)	{
		
		if(PlayerPrefs.HasKey( secKey(key)))	{
		
			return Security.unSecInt(PlayerPrefs.GetString( secKey(key)))==1?true:false;
		}
		
		return def;
	}
	public static bool GetBool( string key)	{
		
		if(PlayerPrefs.HasKey( secKey(key)))	{
		
			return Security.unSecInt(PlayerPrefs.GetString( secKey(key)))==1?true:false;
		}
		
		return false;
	}
	// delete
	public static void DeleteKey( string key)	{
		
		if(PlayerPrefs.HasKey( secKey(key)))	{
		
			PlayerPrefs.DeleteKey( secKey(key));
		}
	}
	
	public static void DeleteAll(){
		
		// Clears every PlayerPrefs entry, including ones not written through this class.
		PlayerPrefs.DeleteAll();
	}
	
	public static bool HasKey( string key){
		
		// Looks up the shifted key, so plain names match only entries written through UserPrefs.
		return PlayerPrefs.HasKey( secKey(key));
	}
	// encrypt/decrypt
	public static string secKey( string key){
		
		string result = string.Empty;
		int eID = 0;
		
		// Each character code is added to the key character at the same position, cycling through
		// the key, modulo 255: for example, 200 plus 100 gives 300 % 255 = 45. The result has the
		// same length as the input.
		for(int n=0; n<key.Length; n++){
						
			result+=System.Convert.ToChar((System.Convert.ToInt32(key[n]) + System.Convert.ToInt32(encrypt[eID]))%255);
			
			eID++;
			
			if(eID==encrypt.Length){eID=0;}
		}
		
		return result;
	}
	public static string unsecKey(string encKey){
		
		string result=string.Empty;
		int subInt=0, ceaID=0;
		
		for(int m=0; m<encKey.Length; m++){
					
			subInt = System.Convert.ToInt32(encKey[m])-System.Convert.ToInt32(encrypt[ceaID]);
			
			// Undoes secKey by subtracting the same cycled key code and raising non-positive
			// results by 255: 45 - 100 = -55, and -55 + 255 gives 200.
			if(subInt<=0){subInt += 255;}
			
			result+=System.Convert.ToChar(subInt);
			
			ceaID++;
			
			if(ceaID==encrypt.Length){ceaID=0;}
		}
		
		return result;
	}
}
