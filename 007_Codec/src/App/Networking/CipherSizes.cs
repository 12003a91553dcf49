/*
 * Maps SSH cipher and MAC algorithm names to sizes in bytes: cipher block size, key length and MAC
 * output length. Each lookup is a stateless chain of string tests, and any name not matched raises
 * CryptoException with code 1005 rather than returning a default.
 */
#pragma warning disable 1591

namespace App.Networking
{
	internal sealed class CipherSizes
	{
		/// <summary>
		/// Matching is exact and case-sensitive, so "AES128-CBC" throws. A null name throws
		/// NullReferenceException at the first Equals call.
		/// </summary>
		public static int GetBlockSize(string algorithm)
		{
			if (algorithm.Equals("aes256-cbc") || algorithm.Equals("aes256-ctr") || algorithm.Equals("aes192-cbc") || algorithm.Equals("aes192-ctr") || algorithm.Equals("aes128-cbc") || algorithm.Equals("aes128-ctr"))
			{
				return 16;
			}
			if (algorithm.Equals("3des-cbc") || algorithm.Equals("3des-ctr"))
			{
				return 8;
			}
			if (algorithm.Equals("cast128-cbc"))
			{
				return 8;
			}
			if (algorithm.Equals("blowfish-cbc"))
			{
				return 8;
			}
			// These stream ciphers report a block size of 0.
			if (algorithm.Equals("arcfour") || algorithm.Equals("arcfour128") || algorithm.Equals("arcfour256"))
			{
				return 0;
			}
			if (algorithm.Equals("aes128-gcm@openssh.com") || algorithm.Equals("aes256-gcm@openssh.com"))
			{
				return 12;
			}
			if (algorithm.Equals("chacha20-poly1305@openssh.com"))
			{
				return 8;
			}
			throw new CryptoException(1005, "Cipher algorithm \"" + algorithm + "\" not supported.");
		}

		/// <summary>
		/// Returns the key length. For example, aes192-ctr and 3des-cbc both give 24, arcfour and
		/// arcfour128 give 16, and arcfour256 gives 32.
		/// </summary>
		public static int GetKeySize(string algorithm)
		{
			if (algorithm.Equals("aes256-cbc") || algorithm.Equals("aes256-ctr") || algorithm.Equals("aes256-gcm@openssh.com"))
			{
				return 32;
			}
			if (algorithm.Equals("aes192-cbc") || algorithm.Equals("aes192-ctr"))
			{
				return 24;
			}
			if (algorithm.Equals("aes128-cbc") || algorithm.Equals("aes128-ctr") || algorithm.Equals("aes128-gcm@openssh.com"))
			{
				return 16;
			}
			if (algorithm.Equals("3des-cbc") || algorithm.Equals("3des-ctr"))
			{
				return 24;
			}
			if (algorithm.Equals("cast128-cbc"))
			{
				return 16;
			}
			if (algorithm.Equals("blowfish-cbc"))
			{
				return 16;
			}
			if (algorithm.Equals("arcfour") || algorithm.Equals("arcfour128"))
			{
				return 16;
			}
			if (algorithm.Equals("arcfour256"))
			{
				return 32;
			}
			if (algorithm.Equals("chacha20-poly1305@openssh.com"))
			{
				return 64;
			}
			throw new CryptoException(1005, "Cipher algorithm \"" + algorithm + "\" not supported.");
		}

		public static int GetMacSize(string algorithm, bool truncated)
		{
			if (algorithm.StartsWith("hmac-sha1"))
			{
				return truncated ? 16 : 20;
			}
			if (algorithm.StartsWith("hmac-md5"))
			{
				return 16;
			}
			if (algorithm.StartsWith("hmac-sha2-256"))
			{
				return 32;
			}
			if (algorithm.StartsWith("hmac-sha2-512"))
			{
				return 64;
			}
			if (algorithm.StartsWith("hmac-ripemd160"))
			{
				return 20;
			}
			throw new CryptoException(1005, "HMAC algorithm \"" + algorithm + "\" not supported.");
		}
	}
}
