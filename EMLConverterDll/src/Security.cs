/*
 * Adds string extension methods that AES-encrypt text with a key derived from a password through
 * Rfc2898DeriveBytes, and decrypt it again. Encrypt returns the ciphertext and the random IV from
 * Aes.Create, both in Base64 and joined by a colon; Decrypt splits at the first colon and reverses
 * the steps. CreateKey reads its salt and iteration count from ResourceReader at fixed offsets, so
 * both directions depend on that embedded data.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using EmbeddedResources;

namespace EMLConverter
{
	public static class Security
	{
		public static string Encrypt(this string clearValue, string encryptionKey)
		{
			Aes aes = Aes.Create();
			try
			{
				// The derived key's byte length comes from the embedded data and must be one that
				// AES accepts: 16, 24 or 32.
				aes.Key = CreateKey(encryptionKey, ResourceReader.ReadInt32(6216));
				return Convert.ToBase64String(AesEncryptStringToBytes(clearValue, aes.Key, aes.IV))
					+ ":"
					+ Convert.ToBase64String(aes.IV);
			}
			finally
			{
				if (aes != null)
				{
					((IDisposable)aes).Dispose();
				}
			}
		}

		public static byte[] AesEncryptStringToBytes(string plainText, byte[] key, byte[] iv)
		{
			// Empty text is rejected too, with ArgumentNullException.
			if (plainText == null || plainText.Length <= 0)
			{
				throw new ArgumentNullException("plainText");
			}
			if (key == null || key.Length == 0)
			{
				throw new ArgumentNullException("key");
			}
			if (iv == null || iv.Length == 0)
			{
				throw new ArgumentNullException("iv");
			}
			using (Aes aes = Aes.Create())
			{
				aes.Key = key;
				aes.IV = iv;
				using (MemoryStream memoryStream = new MemoryStream())
				{
					using (ICryptoTransform transform = aes.CreateEncryptor())
					{
						using (CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write))
						{
							// The text is written as UTF-8 without a BOM. Disposing the writer
							// finishes the CryptoStream, so the final padded block reaches
							// memoryStream; ToArray still works after the stream is closed.
							using (StreamWriter streamWriter = new StreamWriter(cryptoStream))
							{
								streamWriter.Write(plainText);
							}
						}
					}
					return memoryStream.ToArray();
				}
			}
		}

		public static byte[] CreateKey(string password, int keyBytes = 32)
		{
			// The salt size is read first and the bytes are copied from a length-prefixed block. A
			// shorter block leaves the tail zero, and a salt under eight bytes makes
			// Rfc2898DeriveBytes throw.
			byte[] array = new byte[ResourceReader.ReadInt32(6228)];
			ResourceReader.CopyResourceBlock(array, 6232);
			byte[] salt = array;
			int iterations = ResourceReader.ReadInt32(6241);
			return new Rfc2898DeriveBytes(password, salt, iterations).GetBytes(keyBytes);
		}

		public static string Decrypt(this string encryptedValue, string encryptionKey)
		{
			// With no colon, IndexOf returns -1, so s takes the whole string and the Substring on
			// the next line throws.
			string s = encryptedValue.Substring(encryptedValue.IndexOf(":") + 1, encryptedValue.Length - encryptedValue.IndexOf(":") - 1);
			encryptedValue = encryptedValue.Substring(0, encryptedValue.IndexOf(":"));
			return AesDecryptStringFromBytes(Convert.FromBase64String(encryptedValue), CreateKey(encryptionKey), Convert.FromBase64String(s));
		}

		public static string AesDecryptStringFromBytes(byte[] cipherText, byte[] key, byte[] iv)
		{
			if (cipherText == null || cipherText.Length == 0)
			{
				throw new ArgumentNullException("cipherText");
			}
			if (key == null || key.Length == 0)
			{
				throw new ArgumentNullException("key");
			}
			if (iv == null || iv.Length == 0)
			{
				throw new ArgumentNullException("iv");
			}
			string result = null;
			using (Aes aes = Aes.Create())
			{
				aes.Key = key;
				aes.IV = iv;
				using (MemoryStream stream = new MemoryStream(cipherText))
				{
					using (ICryptoTransform transform = aes.CreateDecryptor())
					{
						using (CryptoStream stream2 = new CryptoStream(stream, transform, CryptoStreamMode.Read))
						{
							using (StreamReader streamReader = new StreamReader(stream2))
							{
								// StreamReader reads UTF-8 unless it finds a BOM, which matches
								// the encrypt side. A wrong key usually fails the padding check
								// with a CryptographicException.
								result = streamReader.ReadToEnd();
							}
						}
					}
				}
			}
			return result;
		}
	}
}
