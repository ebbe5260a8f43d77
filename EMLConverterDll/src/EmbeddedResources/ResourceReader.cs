/*
 * Loads two byte arrays from manifest resources of the executing assembly the first time each
 * reader class is used, then returns typed values, length-prefixed byte blocks and strings from
 * them by byte offset. Each static constructor turns a Base64 literal into the resource name,
 * opens that stream and hands it to ResourceStreamDecoder. The decoder skips a header, reads a
 * flag byte, and may DES-decrypt and then inflate the rest. It writes into two shared
 * MemoryStreams, so the normal path holds a lock; if that call throws, the same stream is decoded
 * once more without it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;

namespace EmbeddedResources
{
	internal class ResourceReader
	{
		/// <summary>
		/// Filled once by the static constructor; each reader below indexes into it, so an offset
		/// past its end throws.
		/// </summary>
		internal static readonly byte[] ResourceBytes;

		internal readonly int FirstValue;

		internal readonly int SecondValue;

		static ResourceReader()
		{
			if (ResourceBytes == null)
			{
				string propertyName = "bXNzdHIl";
				byte[] bytes = Convert.FromBase64String(propertyName);
				propertyName = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
				// GetManifestResourceStream returns null when no resource has that name;
				// DecodeStream then fails on its first ReadByte, and the exception escapes the
				// type initializer.
				Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(propertyName);
				ResourceBytes = ResourceStreamDecoder.ReadWithFallback(97L, manifestResourceStream);
			}
		}

		internal static int ReadInt32(int offset)
		{
			// BitConverter reads in the machine's byte order, so the stored values assume that
			// order.
			return BitConverter.ToInt32(ResourceBytes, offset);
		}

		internal static long ReadInt64(int offset)
		{
			return BitConverter.ToInt64(ResourceBytes, offset);
		}

		internal static float ReadSingle(int offset)
		{
			return BitConverter.ToSingle(ResourceBytes, offset);
		}

		internal static double ReadDouble(int offset)
		{
			return BitConverter.ToDouble(ResourceBytes, offset);
		}

		/// <summary>
		/// The width of the length prefix comes from the top bits of its first byte; that many
		/// following bytes are copied to the start of destination.
		/// </summary>
		internal static void CopyResourceBlock(Array destination, int offset)
		{
			int num = 0;
			// Top bit clear gives a one-byte length of 0 to 127; bits 10 give two big-endian bytes
			// with bit 7 cleared, e.g. 0x81 0x02 gives 0x0102 = 258; bits 11 give four bytes with
			// the top two bits cleared.
			if ((ResourceBytes[offset] & 0x80) == 0)
			{
				num = ResourceBytes[offset];
				offset++;
			}
			else if ((ResourceBytes[offset] & 0x40) == 0)
			{
				num = ((ResourceBytes[offset] & -129) << 8);
				num |= ResourceBytes[offset + 1];
				offset += 2;
			}
			else
			{
				num = ((ResourceBytes[offset] & -193) << 24);
				num |= ResourceBytes[offset + 1] << 16;
				num |= ResourceBytes[offset + 2] << 8;
				num |= ResourceBytes[offset + 3];
				offset += 4;
			}
			// A zero length leaves destination untouched.
			if (num < 1)
			{
				return;
			}
			// BlockCopy counts bytes, so destination must be a primitive array of at least num
			// bytes.
			Buffer.BlockCopy(ResourceBytes, offset, destination, 0, num);
		}
	}

	internal class StringResourceReader
	{
		internal static readonly byte[] StringBytes;

		internal readonly int Tag;

		static StringResourceReader()
		{
			if (StringBytes == null)
			{
				string propertyName = "bXNzdHIk";
				byte[] bytes = Convert.FromBase64String(propertyName);
				propertyName = System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
				Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(propertyName);
				StringBytes = ResourceStreamDecoder.ReadWithFallback(97L, manifestResourceStream);
			}
		}

		/// <summary>
		/// Uses the same length prefix as CopyResourceBlock. The length counts bytes of UTF-16
		/// little-endian text, not characters. Interning gives equal strings one shared instance.
		/// </summary>
		internal static string ReadString(int offset)
		{
			int num = 0;
			if ((StringBytes[offset] & 0x80) == 0)
			{
				num = StringBytes[offset];
				offset++;
			}
			else if ((StringBytes[offset] & 0x40) == 0)
			{
				num = ((StringBytes[offset] & -129) << 8);
				num |= StringBytes[offset + 1];
				offset += 2;
			}
			else
			{
				num = ((StringBytes[offset] & -193) << 24);
				num |= StringBytes[offset + 1] << 16;
				num |= StringBytes[offset + 2] << 8;
				num |= StringBytes[offset + 3];
				offset += 4;
			}
			if (num < 1)
			{
				return string.Empty;
			}
			string value = System.Text.Encoding.Unicode.GetString(StringBytes, offset, num);
			return string.Intern(value);
		}
	}

	internal class ResourceStreamDecoder
	{
		/// <summary>
		/// Taken only by ReadSynchronized; DecodeStream itself takes no lock.
		/// </summary>
		private static readonly object SyncRoot;

		private static readonly MemoryStream DecryptionBuffer;

		private static readonly MemoryStream InflateBuffer;

		static ResourceStreamDecoder()
		{
			DecryptionBuffer = new MemoryStream(0);
			InflateBuffer = new MemoryStream(0);
			SyncRoot = new object();
		}

		/// <summary>
		/// Parses the 16 hex digits after the token label into eight bytes in the order they are
		/// written, e.g. 0123456789abcdef gives 01 23 ... ef on a little-endian machine. It returns
		/// null for a token of null, a missing label or any parse error.
		/// </summary>
		private static byte[] GetPublicKeyToken(Assembly assembly)
		{
			try
			{
				string fullName = assembly.FullName;
				int num = fullName.IndexOf("PublicKeyToken=");
				if (num < 0)
				{
					num = fullName.IndexOf("publickeytoken=");
				}
				if (num < 0)
				{
					return null;
				}
				// 15 is the length of the label, so num moves to the first hex digit.
				num += 15;
				if (fullName[num] == 'n' || fullName[num] == 'N')
				{
					return null;
				}
				string s = fullName.Substring(num, 16);
				long num2 = long.Parse(s, System.Globalization.NumberStyles.HexNumber);
				byte[] bytes = BitConverter.GetBytes(num2);
				Array.Reverse(bytes);
				return bytes;
			}
			catch
			{
			}
			return null;
		}

		internal static byte[] ReadSynchronized(Stream stream)
		{
			object obj = SyncRoot;
			System.Threading.Monitor.Enter(obj);
			byte[] result;
			try
			{
				result = DecodeStream(97L, stream);
			}
			finally
			{
				System.Threading.Monitor.Exit(obj);
			}
			return result;
		}

		internal static byte[] ReadWithFallback(long tag, Stream stream)
		{
			try
			{
				return ReadSynchronized(stream);
			}
			catch
			{
				return DecodeStream(97L, stream);
			}
		}

		/// <summary>
		/// Skips three header bytes and inverts the fourth. Bit 1 of the result means DES
		/// decryption and bit 3 means inflation; when both are set, decryption runs first. For
		/// example, 0xF5 inverts to 0x0A, which sets both bits. With neither bit, the rest of the
		/// stream is returned as read.
		/// </summary>
		internal static byte[] DecodeStream(long tag, object source)
		{
			Stream stream = source as Stream;
			Stream stream2 = stream;
			MemoryStream memoryStream = null;
			for (int i = 1; i < 4; i++)
			{
				stream.ReadByte();
			}
			ushort num2 = (ushort)stream.ReadByte();
			num2 = (ushort)~num2;
			if ((num2 & 2) != 0)
			{
				DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
				byte[] array = new byte[8];
				// The header holds an eight-byte IV followed by an eight-byte key. If the key is
				// all zeros, the assembly's public key token replaces it, and a null token makes
				// the Key setter throw.
				stream.Read(array, 0, 8);
				dESCryptoServiceProvider.IV = array;
				byte[] array2 = new byte[8];
				stream.Read(array2, 0, 8);
				bool flag = true;
				byte[] array3 = array2;
				foreach (byte b in array3)
				{
					if (b != 0)
					{
						flag = false;
						break;
					}
				}
				if (flag)
				{
					array2 = GetPublicKeyToken(Assembly.GetExecutingAssembly());
				}
				dESCryptoServiceProvider.Key = array2;
				DecryptionBuffer.Position = 0L;
				ICryptoTransform cryptoTransform = dESCryptoServiceProvider.CreateDecryptor();
				int num5 = cryptoTransform.InputBlockSize;
				int num7 = (int)stream.Position;
				byte[] array4 = new byte[cryptoTransform.OutputBlockSize];
				byte[] array5 = new byte[cryptoTransform.InputBlockSize];
				int num9;
				// Full blocks go through TransformBlock while more than one block remains. The
				// tail of 1 to 8 bytes goes to TransformFinalBlock, which strips the padding.
				while (num7 + num5 < stream.Length)
				{
					stream.Read(array5, 0, num5);
					num9 = cryptoTransform.TransformBlock(array5, 0, num5, array4, 0);
					DecryptionBuffer.Write(array4, 0, num9);
					num7 += num5;
				}
				stream.Read(array5, 0, (int)(stream.Length - num7));
				byte[] array6 = cryptoTransform.TransformFinalBlock(array5, 0, (int)(stream.Length - num7));
				DecryptionBuffer.Write(array6, 0, array6.Length);
				stream2 = DecryptionBuffer;
				stream2.Position = 0L;
				memoryStream = DecryptionBuffer;
			}
			if ((num2 & 8) != 0)
			{
				InflateBuffer.Position = 0L;
				System.IO.Compression.DeflateStream deflateStream = new System.IO.Compression.DeflateStream(stream2, System.IO.Compression.CompressionMode.Decompress);
				int num11 = 1000;
				byte[] buffer = new byte[num11];
				int num12;
				// Reads 1000-byte chunks and stops after the first read that fills less than the
				// buffer.
				do
				{
					num12 = deflateStream.Read(buffer, 0, num11);
					if (num12 > 0)
					{
						InflateBuffer.Write(buffer, 0, num12);
					}
				}
				while (num12 >= num11);
				memoryStream = InflateBuffer;
			}
			// Holds whichever shared buffer was written last.
			if (memoryStream != null)
			{
				return memoryStream.ToArray();
			}
			byte[] array7 = new byte[stream.Length - stream.Position];
			stream.Read(array7, 0, array7.Length);
			return array7;
		}
	}
}
