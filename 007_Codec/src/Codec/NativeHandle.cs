/*
 * Wraps a CryptoAPI provider context and one key handle. SendRequest disposes any held handles,
 * maps the provider string to a type through ParseErrorCode and then acquires the context.
 * SetOptionFlags or SendBuffer then generate or import a key into keyState with that context.
 * Dispose, also run by the finalizer, zeroes both handles, so calling it again does nothing.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace Codec
{
	internal sealed class NativeHandle
	{
		private IntPtr providerHandle = IntPtr.Zero;    // The handle to the CryptoAPI provider.
		private HandleState keyState;

		internal NativeHandle()
		{
			keyState.Handle = IntPtr.Zero;
		}

		// 
		//  The finalizer. 
		// 
		~NativeHandle()
		{
			Dispose();
		}

		internal IntPtr GetHandle()
		{
			return providerHandle;
		}

		// 
		//  Closes any CryptoAPI providers still open. 
		// 
		internal void Dispose()
		{
			ReleaseContext();
			DestroyKey();
		}

		// 
		//  Closes the CSP context if it is open. 
		// 
		private void ReleaseContext()
		{
			if (providerHandle != IntPtr.Zero)
			{
				NativeCallbacks.CryptReleaseContext(providerHandle, 0);
				providerHandle = IntPtr.Zero;
			}
		}

		// 
		//  Destroys the key handle if one is held. 
		// 
		private void DestroyKey()
		{
			if (keyState.Handle != IntPtr.Zero)
			{
				NativeCallbacks.CryptDestroyKey(keyState.Handle);
				keyState.Handle = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Returns a provider type and may shorten provider in place. If a colon sits after the
		/// first character, the text after it is parsed as the type and cut off, so "Name:24"
		/// yields 24 and leaves "Name". A parse failure keeps the string and goes on to the name
		/// checks.
		/// </summary>
		public static uint ParseErrorCode(ref string provider)
		{
			if (string.IsNullOrEmpty(provider))
			{
				return 1;
			}

			int n1 = EntryFactory.IndexOfChar<string>(provider, ':', '̛', 886);
			if (n1 > 0)
			{
				try
				{
					uint n2 = FileWriter.ParseUInt32<string>(Resources2.SubstringFrom<string>(provider, n1 + 1, 502, 'ǭ'), 965, 1021);
					provider = Resources2.SubstringRange<string>(provider, 0, n1, 460, 511);

					return n2;
				}
				catch (Exception)
				{
				}
			}

			// Names are compared ignoring case, and no match yields 1, as null or empty input
			// does.
			if (string.Compare(provider, LoginInfo.DecodeString(1162232580, 6, '\u009A'), true) == 0)
				return 13;
			if (string.Compare(provider, NativeStrings.DecodeString(0, 818729178, typeof(nsoftware.core.LoadCertificateForm)), true) == 0)
				return 3;
			if (string.Compare(provider, StringDecoder.DecryptString(null, 5, 1527738981), true) == 0)
				return 18;
			if (string.Compare(provider, TripleDesTransform.DecodeString(null, 424077208, 7, typeof(StringTables)), true) == 0)
				return 13;
			if (string.Compare(provider, CertificateTransform.DecodeString(699238293, null, 4, 0), true) == 0)
				return 24;
			if (string.Compare(provider, LoginInfo.DecodeString(1162233038, 3, '7'), true) == 0)
				return 12;

			return 1;
		}

		// 
		//  Opens the provider, setting it in the provider property. 
		// 
		internal void Send(string provider, string container)
		{
			SendRequest(provider, container, 0);
		}

		// 
		//  Opens the provider, setting it in the provider property. 
		// 
		internal void SendRequest(string provider, string container, uint dwFlags)
		{
			// Releases any context and key already held before a new context replaces them.
			Dispose();

			// An empty provider is passed on as null.
			if (provider != null && TextFileWriter.MeasureLength<string>(provider, 877, 816) == 0)
				provider = null;

			uint dwProvType = ParseErrorCode(ref provider);
			bool result = NativeCallbacks.CryptAcquireContext(ref providerHandle, container, provider, dwProvType, dwFlags);
			if (result == false)
			{
				// With bit 16 set in dwFlags, a failure returns without throwing.
				if ((dwFlags & 16u) == 16u)
					return;

				// Only error value 0x80090016 earns one retry with flag 8 added. Any other error,
				// or a failed retry, throws code 221.
				if (unchecked((int) 0x80090016) != NativeStrings.ReadConfigInt())
				{
					throw new CodedException(221, StringTables.DecodeString(1L, 1978553717, 0, 6) + NativeStrings.ReadConfigString());
				}

				result = NativeCallbacks.CryptAcquireContext(ref providerHandle, container, provider, dwProvType, 8u | dwFlags);
				if (result == false)
				{
					throw new CodedException(221, LoginInfo.DecodeString(1162233145, 4, '\u008E') + NativeStrings.ReadConfigString());
				}
			}
		}

		internal void SetOption(int dwFlags, uint blobSize)
		{
			SetOptionFlags(dwFlags, blobSize, 1);
		}

		internal void SetOptionFlags(int dwFlags, uint blobSize, int reserved)
		{
			// blobSize fills the upper 16 bits and reserved the lower, so 1024 and 1 give
			// 0x04000001.
			bool result = NativeCallbacks.CryptGenKey(providerHandle, dwFlags, (blobSize << 16) | (uint) reserved, ref keyState.Handle);
			if (result == false)
			{
				throw new CodedException(222, StringTables.DecodeString(1L, 1978553676, 2, 2));
			}
		}

		internal void SendBuffer(byte[] buffer, uint dwFlags)
		{
			// A null buffer throws at buffer.Length before the native call.
			bool result = NativeCallbacks.CryptImportKey(providerHandle, buffer, buffer.Length, IntPtr.Zero, dwFlags, ref keyState.Handle);
			if (result == false)
			{
				throw new ConnectionException(NativeStrings.ReadConfigInt(), CertificateSaveDialog.DecodeString(0, 1902181375, 1));
			}
		}

		internal static Type ResolveType<T0>(T0 typeName, int check1, char check2) where T0 : class
		{
			// Loads by name only when check2 XOR check1 is 118.
			if (((check2 ^ check1) - 118) == 0)
				return Type.GetType((string) (object) typeName);

			return typeof(TypeMarker);
		}

		internal static void ClearList<T0>(T0 list, short check1, int check2) where T0 : ArrayList
		{
			// Clears only when check1 XOR check2 is 18.
			if (((check1 ^ check2) - 18) == 0)
				list.Clear();
		}
	}
}
