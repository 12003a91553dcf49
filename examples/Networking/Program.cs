using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using App.Networking;

namespace Networking
{
	/// <summary>
	/// Uses the component library as a caller would, for the groups built so far: hashes a buffer
	/// (SHA-256/512, CRC-32) and encrypts and decrypts it (AES, DES).
	/// Usage: Networking [file]   (without a file a fixed text is used)
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			byte[] data = args.Length > 0 ? File.ReadAllBytes(args[0]) : Encoding.UTF8.GetBytes("The quick brown fox jumps over the lazy dog");
			Console.WriteLine("bytes:   " + data.Length);
			Console.WriteLine("sha256:  " + Hex(new Sha256Hash().ComputeHash(data)));
			Console.WriteLine("sha512:  " + Hex(new Sha512Hash().ComputeHash(data)));
			var crc = new Crc32Hash();
			crc.UpdateBlock(data, 0, data.Length);
			Console.WriteLine("crc32:   " + crc.GetChecksum().ToString("x8"));

			using (SymmetricAlgorithm aes = new AesCore())
			{
				aes.GenerateKey();
				aes.GenerateIV();
				byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
				byte[] plain = aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length);
				Console.WriteLine("aes:     " + cipher.Length + " bytes encrypted, round trip " + (Hex(plain) == Hex(data) ? "ok" : "FAILED"));
				if (Hex(plain) != Hex(data)) return 1;
			}

			byte[] key = new byte[8], iv = new byte[8];
			RandomNumberGenerator.Create().GetBytes(key);
			RandomNumberGenerator.Create().GetBytes(iv);
			byte[] desCipher = new DesEncryptor(key, iv, CipherMode.CBC, PaddingMode.PKCS7, 64).TransformFinalBlock(data, 0, data.Length);
			byte[] desPlain = new DesDecryptor(key, iv, CipherMode.CBC, PaddingMode.PKCS7, 64).TransformFinalBlock(desCipher, 0, desCipher.Length);
			Console.WriteLine("des:     " + desCipher.Length + " bytes encrypted, round trip " + (Hex(desPlain) == Hex(data) ? "ok" : "FAILED"));
			return Hex(desPlain) == Hex(data) ? 0 : 1;
		}

		private static string Hex(byte[] data)
		{
			return BitConverter.ToString(data).Replace("-", "").ToLowerInvariant();
		}
	}
}
