/*
 * Static helpers for Rijndael (AES) encryption of strings and bytes. Encrypt/Decrypt and
 * EncryptByte/DecryptByte share one setup: the UTF-8 bytes of the key string as the key, CBC mode,
 * PKCS7 padding and a fixed IV. The string pair also converts text to UTF-8 and returns Base64
 * ciphertext. Encrypt128/Decrypt128 instead derive key and IV through PasswordDeriveBytes and
 * encode text as UTF-16, so neither family can read the other's output.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System;
using IAPSDK.SimpleJSON;

public class AES : System.Object
{
	/// <summary>
	/// Key for GetDecryptedJson. Like every key string here except those given to
	/// Encrypt128/Decrypt128, its UTF-8 form must be 16, 24 or 32 bytes, or setting Key throws.
	/// </summary>
	public static string myKey = "YOUR_32_CHARACTER_AES_KEY_HERE__";
	
	/// <summary>
	/// Decrypts each member value of the parsed object with myKey and adds the results to
	/// resultJSON. If any value fails to decrypt, the exception ends the loop.
	/// </summary>
	public static void GetDecryptedJson(string jsonStr) {
		JSONClass json = JSONNode.Parse(jsonStr).AsObject;
		JSONClass resultJSON = new JSONClass ();
		foreach (KeyValuePair<string, JSONNode> pair in json) {
			string value = Decrypt(pair.Value.ToString(), myKey);
			resultJSON.Add (pair.Key, value);
		}
	}
	
	/// <summary>
	/// Pads the UTF-8 bytes of Input to whole 16-byte blocks and returns the ciphertext as Base64.
	/// For example, a 5-byte input becomes one block, which is 24 Base64 characters. A 16-byte
	/// input gains a full padding block, giving 32 bytes or 44 characters.
	/// </summary>
	public static string Encrypt(string Input, string key)
	{
		System.Security.Cryptography.RijndaelManaged aes = new System.Security.Cryptography.RijndaelManaged();
		aes.KeySize = 256;
		aes.BlockSize = 128;
		aes.Mode = System.Security.Cryptography.CipherMode.CBC;
		aes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
		// Assigning Key resets KeySize to the length of the given bytes, so the 256 set above only
		// holds for a 32-byte key.
		aes.Key = System.Text.Encoding.UTF8.GetBytes(key);
		aes.IV = new byte[16];	
		System.Security.Cryptography.ICryptoTransform encrypt = aes.CreateEncryptor(aes.Key, aes.IV);
		byte[] enc;
		using (System.IO.MemoryStream msEncrypt = new System.IO.MemoryStream())
		{
			// Disposing this stream writes the final padded block into msEncrypt, which is why
			// ToArray is called only after the using block ends.
			using (System.Security.Cryptography.CryptoStream csEncrypt =
				new System.Security.Cryptography.CryptoStream(msEncrypt, encrypt, System.Security.Cryptography.CryptoStreamMode.Write))
			{
				byte[] txt = System.Text.Encoding.UTF8.GetBytes(Input);
				csEncrypt.Write(txt, 0, txt.Length);
			}
			enc = msEncrypt.ToArray();
		}
		string result = Convert.ToBase64String(enc);
		return result;
	}

	/// <summary>
	/// Wraps Decrypt so that malformed Base64, a padding error or a null input gives false and an
	/// empty string instead of an exception.
	/// </summary>
	public static bool TryDecrypt(string content, string key, out string result) {
		try {
			result = Decrypt(content, key);
			return true;
		} catch {
			result = string.Empty;
			return false;
		}
	}

	public static string Decrypt(string Input, string key)
	{
		System.Security.Cryptography.RijndaelManaged aes = new System.Security.Cryptography.RijndaelManaged();
		aes.KeySize = 256;
		aes.BlockSize = 128;
		aes.Mode = System.Security.Cryptography.CipherMode.CBC;
		aes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
		aes.Key = System.Text.Encoding.UTF8.GetBytes(key);
		aes.IV = new byte[16];	
		System.Security.Cryptography.ICryptoTransform decrypt = aes.CreateDecryptor();
		byte[] dec;
		using (System.IO.MemoryStream msDecrypt = new System.IO.MemoryStream())
		{
			// Padding is checked and stripped when this stream is disposed, so a wrong key usually
			// throws here rather than at Write.
			using (System.Security.Cryptography.CryptoStream csDecrypt =
				new System.Security.Cryptography.CryptoStream(msDecrypt, decrypt, System.Security.Cryptography.CryptoStreamMode.Write))
			{
				char[] chars = Input.ToCharArray();
				byte[] txt = Convert.FromBase64CharArray(chars, 0, chars.Length);
				csDecrypt.Write(txt, 0, txt.Length);
			}
			dec = msDecrypt.ToArray();
		}
		string result = System.Text.Encoding.UTF8.GetString(dec);
		return result;
	}
	
	/// <summary>
	/// Same as Encrypt but without the text and Base64 steps. The output length rounds up past the
	/// next multiple of 16: 20 bytes give 32, and 32 give 48.
	/// </summary>
	public static byte[] EncryptByte(byte[] input, string key) {
		System.Security.Cryptography.RijndaelManaged aes = new System.Security.Cryptography.RijndaelManaged();
		aes.KeySize = 256;
		aes.BlockSize = 128;
		aes.Mode = System.Security.Cryptography.CipherMode.CBC;
		aes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
		aes.Key = System.Text.Encoding.UTF8.GetBytes(key);
		aes.IV = new byte[16];	
		System.Security.Cryptography.ICryptoTransform encrypt = aes.CreateEncryptor(aes.Key, aes.IV);
		
		byte[] enc;
		using (System.IO.MemoryStream msEncrypt = new System.IO.MemoryStream())
		{
			using (System.Security.Cryptography.CryptoStream csEncrypt =
			       new System.Security.Cryptography.CryptoStream(msEncrypt, encrypt, System.Security.Cryptography.CryptoStreamMode.Write))
			{
				byte[] txt = input;
				csEncrypt.Write(txt, 0, txt.Length);
			}
			enc = msEncrypt.ToArray();
		}
		
		return enc;
	}
	
	public static byte[] DecryptByte(byte[] input, string key) {
		System.Security.Cryptography.RijndaelManaged aes = new System.Security.Cryptography.RijndaelManaged();
		aes.KeySize = 256;
		aes.BlockSize = 128;
		aes.Mode = System.Security.Cryptography.CipherMode.CBC;
		aes.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
		aes.Key = System.Text.Encoding.UTF8.GetBytes(key);
		aes.IV = new byte[16];
		System.Security.Cryptography.ICryptoTransform decrypt = aes.CreateDecryptor();
		byte[] dec;
		using (System.IO.MemoryStream msDecrypt = new System.IO.MemoryStream())
		{
			using (System.Security.Cryptography.CryptoStream csDecrypt =
			       new System.Security.Cryptography.CryptoStream(msDecrypt, decrypt, System.Security.Cryptography.CryptoStreamMode.Write))
			{
				byte[] txt = input;
				csDecrypt.Write(txt, 0, txt.Length);
			}
			dec = msDecrypt.ToArray();
		}
		return dec;
	}

	/// <summary>
	/// The salt is the ASCII digits of the key's length, for example "10" for a 10-character key.
	/// The first 32 derived bytes become the key and the next 16 the IV, and Decrypt128 must draw
	/// them in the same order. Text is encoded as UTF-16, so "abc" is 6 bytes and pads to one
	/// block.
	/// </summary>
	public static string Encrypt128(string Input, string key)
	{
		RijndaelManaged RijndaelCipher = new RijndaelManaged();			
		byte[] PlainText = System.Text.Encoding.Unicode.GetBytes(Input);			
		byte[] Salt = Encoding.ASCII.GetBytes(key.Length.ToString());			
		PasswordDeriveBytes SecretKey = new PasswordDeriveBytes(key, Salt);
		ICryptoTransform Encryptor = RijndaelCipher.CreateEncryptor(SecretKey.GetBytes(32), SecretKey.GetBytes(16));			
		MemoryStream memoryStream = new MemoryStream();			
		CryptoStream cryptoStream = new CryptoStream(memoryStream, Encryptor, CryptoStreamMode.Write);			
		cryptoStream.Write(PlainText, 0, PlainText.Length);			
		cryptoStream.FlushFinalBlock();			
		byte[] CipherBytes = memoryStream.ToArray();			
		memoryStream.Close();			
		cryptoStream.Close();			
		string EncryptedData = Convert.ToBase64String(CipherBytes);
		return EncryptedData;
	}
	/// <summary>
	/// The plaintext buffer is sized to the ciphertext, which is never too small because padding
	/// only adds bytes. DecryptedCount limits the UTF-16 decode to the real plaintext.
	/// </summary>
	public static string Decrypt128(string Input, string key)
	{			
		RijndaelManaged RijndaelCipher = new RijndaelManaged();			
		byte[] EncryptedData = Convert.FromBase64String(Input);			
		byte[] Salt = Encoding.ASCII.GetBytes(key.Length.ToString());			
		PasswordDeriveBytes SecretKey = new PasswordDeriveBytes(key, Salt);			
		ICryptoTransform Decryptor = RijndaelCipher.CreateDecryptor(SecretKey.GetBytes(32), SecretKey.GetBytes(16));			
		MemoryStream memoryStream = new MemoryStream(EncryptedData);			
		CryptoStream cryptoStream = new CryptoStream(memoryStream, Decryptor, CryptoStreamMode.Read);			
		byte[] PlainText = new byte[EncryptedData.Length];			
		int DecryptedCount = cryptoStream.Read(PlainText, 0, PlainText.Length);			
		memoryStream.Close();			
		cryptoStream.Close();			
		string DecryptedData = Encoding.Unicode.GetString(PlainText, 0, DecryptedCount);
		return DecryptedData;
	}
}
