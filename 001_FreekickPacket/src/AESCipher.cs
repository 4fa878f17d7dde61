/*
 * Wraps one RijndaelManaged instance set to AES with 128-bit blocks, CBC mode and PKCS7 padding;
 * hex2Byte parses the key and IV from hex strings in the constructor. The byte methods encrypt a
 * whole array, or decrypt a slice, into a ref array. The string methods go through UTF-8 and
 * Base64, so Decrypt(string) reverses Encrypt(string). Every call builds a fresh encryptor or
 * decryptor from the same key and IV, so no chaining state carries over between calls.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public class AESCipher
{
	private UTF8Encoding utf8Encoding;
	private RijndaelManaged rijndael;
	
	public AESCipher(string key, string iv)
	{
		if (key == null || key == string.Empty)
		{
			throw new ArgumentException("The key is not null.", "key");
		}
		
		if (iv == null || iv == string.Empty)
		{
			throw new ArgumentException("The initial vector cis not null.", "initialVector");
		}
		
		this.utf8Encoding = new System.Text.UTF8Encoding();
		
		// Managed
		this.rijndael = new RijndaelManaged();
		this.rijndael.Mode = CipherMode.CBC;
		this.rijndael.Padding = PaddingMode.PKCS7;
		this.rijndael.KeySize = 128;
		this.rijndael.BlockSize = 128;
		this.rijndael.Key = hex2Byte(key);
		// The IV must parse to 16 bytes to match the 128-bit block size, so iv needs 32 hex digits
		// or this assignment throws.
		this.rijndael.IV = hex2Byte(iv);
	}
	
	/// <summary>
	/// Returns false only for a null src; a failed transform throws instead. The ciphertext reaches
	/// the caller through the ref dest.
	/// </summary>
	public bool Encrypt(ref byte[] dest, byte[] src)
	{
		ICryptoTransform converter = null;
		
		if(src == null)
		{
			UnityEngine.Debug.Log(string.Format("[AESCipher] Encrypt failed, src == null"));
			return false;
		}
		
		try
		{
			// Because dest is a ref, the caller's array is already replaced by an empty one if the
			// transform below throws.
			dest = new byte[0];
			converter = this.rijndael.CreateEncryptor();
			dest = converter.TransformFinalBlock(src, 0, src.Length);
		}
		catch
		{
			throw new ArgumentException("[AESCipher] Encrypt failed, invalid src", src.Length.ToString());
		}
		finally
		{
		}
		
		return true;
	}
	
	public void Decrypt(ref byte[] dest, byte[] src, int srcOffset, int len)
	{
		ICryptoTransform converter = null;
		
		if (src == null)
		{
			throw new ArgumentException("text is not null.");
		}
		
		try
		{
			converter = this.rijndael.CreateDecryptor();
			// len must cover whole 16-byte blocks with valid padding; otherwise the crypto error
			// is rethrown as an ArgumentException.
			dest = converter.TransformFinalBlock(src, srcOffset, len);
		}
		catch(Exception e)
		{
			UnityEngine.Debug.Log(string.Format("[AESCipher] Decrypt failed, destLen:" + dest.Length + " srcLen:" + src.Length + " srcOffset:" + srcOffset + " copylen:" + len));
			throw new ArgumentException(e.Message, "[AESCipher] Decrypt");
		}
		finally
		{
		}
	}
	
	public string Encrypt(string text)
	{
		byte[] encryptBytes = null;
		ICryptoTransform converter = null;

		// A null text is encrypted as empty. Empty input still yields one full padding block of 16
		// bytes, which is 24 Base64 characters.
		if (text == null)
			text = string.Empty;
		
		try
		{
			encryptBytes = new byte[0];
			converter = this.rijndael.CreateEncryptor();
			byte[] textBytes = this.utf8Encoding.GetBytes(text);
			encryptBytes = converter.TransformFinalBlock(textBytes, 0, textBytes.Length);
		}
		catch
		{
			throw new ArgumentException("text is not a valid string!(Encrypt)", "text");
		}
		finally
		{
		}
		
		return Convert.ToBase64String(encryptBytes);
	}

	public string Decrypt(string text)
	{
		byte[] decryptBytes = null;
		ICryptoTransform converter = null;
		
		if (text == null || text == string.Empty)
		{
			throw new ArgumentException("text is not null.");
		}
		
		try
		{
			decryptBytes = new byte[0];
			converter = this.rijndael.CreateDecryptor();
			// Bad Base64 and bad padding both end in the same ArgumentException below.
			byte[] encryptBytes = Convert.FromBase64String(text);
			decryptBytes = converter.TransformFinalBlock(encryptBytes, 0, encryptBytes.Length);
		}
		catch
		{
			throw new ArgumentException("text is not a valid string!(Decrypt)", "text");
		}
		finally
		{
		}

		return this.utf8Encoding.GetString(decryptBytes);
	}
	
	public byte[] hex2Byte(string hex)
	{
		// Two hex digits make one byte, and integer division drops an odd trailing digit. For
		// example, "0aF" gives the single byte 10.
		byte[] retval = new byte[hex.Length / 2];
		
		for(int i=0; i<retval.Length; ++i)
		{
			try
			{
				retval[i] = Convert.ToByte(hex.Substring(i*2, 2), 16);
			}
			catch
			{
				throw new ArgumentException("hex is not a valid hex number!", "hex");
			}
		}
		
		return retval;
	}
	
	/// <summary>
	/// Writes two uppercase hex digits per byte, so {10, 255} gives "0AFF". A null array gives an
	/// empty string.
	/// </summary>
	public string byte2Hex(byte[] bytes)
	{
		string hexArray = string.Empty;
		if(null != bytes)
		{
			for(int i=0; i<bytes.Length; ++i)
			{
				hexArray += bytes[i].ToString("X2");
			}
		}
		
		return hexArray;
	}
}
