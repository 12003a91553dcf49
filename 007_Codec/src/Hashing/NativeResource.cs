/*
 * Wraps a provider handle and a key handle obtained through NativeBindings. ReportWithFlags
 * releases any held handles, maps the provider name to a numeric type with ParseCode, and opens
 * the provider handle, retrying once with an extra flag. SendCommandWithArg and WriteBytes then
 * work on that provider handle and fill the shared key handle. Release, which the finalizer also
 * calls, frees both handles.
 */
using System;

namespace Hashing
{
	internal sealed class NativeResource
	{
		[System.Security.SecuritySafeCritical]
		static NativeResource()
		{
			// Runs once, before the first instance or static member of the class is used.
			ControlPropertySetters.HookResourceResolve();
		}

		internal NativeResource()
		{
			this.providerHandle = IntPtr.Zero;
			this.keyHandle.Handle = IntPtr.Zero;
		}

		~NativeResource()
		{
			this.Release();
		}

		internal IntPtr GetHandle()
		{
			return this.providerHandle;
		}

		internal void Release()
		{
			this.ReleaseProvider();
			this.ReleaseKey();
		}

		private void ReleaseProvider()
		{
			// Zeroing the field after Lock keeps the same handle from being passed to it again
			// when Release runs twice.
			if (InteropHelpers.ComparePointers(this.providerHandle, IntPtr.Zero, 'ƥ', 386))
			{
				NativeBindings.Lock(this.providerHandle, 0U);
				this.providerHandle = IntPtr.Zero;
			}
		}

		private void ReleaseKey()
		{
			if (InteropHelpers.ComparePointers(this.keyHandle.Handle, IntPtr.Zero, '˸', 735))
			{
				NativeBindings.Query(this.keyHandle.Handle);
				this.keyHandle.Handle = IntPtr.Zero;
			}
		}

		/// <summary>
		/// Returns a type code and may shorten providerName. Empty input gives 1. "name:5" gives 5
		/// and leaves "name". A suffix that fails to parse gives 3. A colon at index 0 skips this
		/// path. Otherwise the name is compared, ignoring case, with a fixed set of decoded names,
		/// and an unmatched name gives 1.
		/// </summary>
		public static uint ParseCode(ref string providerName)
		{
			if (Transcoder.IsEmpty(providerName))
			{
				return 1U;
			}
			int separator = providerName.IndexOf(':');
			if (separator > 0)
			{
				try
				{
					uint code = Reader.ParseUInt32(InteropHelpers.GetSubstring(providerName, separator + 1, '`', 71), 'ʓ', 'ʞ');
					providerName = CbcCipher.ExtractSubstring(providerName, 0, separator, '˸', 751);
					return code;
				}
				catch (Exception)
				{
					return 3U;
				}
			}
			if (BlockCipher.CompareStrings(providerName, ErrorMessages.Decode(null, 92631505, 6), true, 761, 640) == 0)
			{
				return 13U;
			}
			if (BlockCipher.CompareStrings(providerName, ByteStringFactory.Decode(null, 1, null, 755722968), true, 431, 470) == 0)
			{
				return 3U;
			}
			if (BlockCipher.CompareStrings(providerName, ArgumentHelper.Decode(null, 6, 1027068383), true, 960, 953) == 0)
			{
				return 18U;
			}
			if (BlockCipher.CompareStrings(providerName, ExceptionText.Decode(typeof(ControlTextApplier), 0L, 2089790934, 2), true, 242, 139) == 0)
			{
				return 13U;
			}
			if (BlockCipher.CompareStrings(providerName, StringTable.DecodeString(8, null, 730697210), true, 759, 654) == 0)
			{
				return 24U;
			}
			if (string.Compare(providerName, ErrorMessages.Decode(null, 92631445, 3), true) == 0)
			{
				return 12U;
			}
			return 1U;
		}

		internal void Report(string providerName, string containerName)
		{
			this.ReportWithFlags(providerName, containerName, 0U);
		}

		internal void ReportWithFlags(string providerName, string containerName, uint flags)
		{
			// Handles from any earlier open are freed first, so each call leaves at most one
			// provider handle.
			this.Release();
			if (providerName != null && ChunkWriter.ComputeKey(providerName, 'í', 235) == 0)
			{
				providerName = null;
			}
			uint providerType = NativeResource.ParseCode(ref providerName);
			bool flag = NativeBindings.Flush(ref this.providerHandle, containerName, providerName, providerType, flags);
			if (flag)
			{
				return;
			}
			// With bit 16 set, a failed open returns without throwing and leaves the handle unset.
			if ((flags & 16U) == 16U)
			{
				return;
			}
			// Only this one session code leads to the retry with bit 8 added. Any other failure
			// throws at once.
			if (SessionHelpers.ReadSessionCode() != -2146893802)
			{
				throw new AppException(221, LocalizedResources.FormatMessage(CbcCipher.DecodeString(8, 'u', 1103844939), SessionHelpers.ReadSessionName(), 'ȼ', 'ɰ'));
			}
			flag = NativeBindings.Flush(ref this.providerHandle, containerName, providerName, providerType, 8U | flags);
			if (!flag)
			{
				throw new AppException(221, LocalizedResources.FormatMessage(ErrorMessages.Decode(null, 92631282, 2), SessionHelpers.ReadSessionName(), 'ʣ', '˯'));
			}
		}

		internal void SendCommand(int algorithm, uint keySize)
		{
			this.SendCommandWithArg(algorithm, keySize, 1);
		}

		internal void SendCommandWithArg(int algorithm, uint keySize, int options)
		{
			// The key size goes in the upper 16 bits and the options in the lower bits. For
			// example, keySize 1024 with options 1 gives 0x04000001.
			bool flag = NativeBindings.Unlock(this.providerHandle, algorithm, keySize << 16 | (uint)options, ref this.keyHandle.Handle);
			if (!flag)
			{
				throw new AppException(222, ErrorMessages.Decode(null, 92631255, 4));
			}
		}

		internal void WriteBytes(byte[] data, uint options)
		{
			// The key handle is passed by ref, so a successful call may replace it. A null data
			// array throws when its Length is read.
			bool flag = NativeBindings.Stop(this.providerHandle, data, data.Length, IntPtr.Zero, options, ref this.keyHandle.Handle);
			if (!flag)
			{
				throw new ConfigurationException(SessionHelpers.ReadSessionCode(), CbcCipher.DecodeString(2, 'f', 1103845000));
			}
		}

		private IntPtr providerHandle;

		private ControlHelper.HandleHolder keyHandle = new ControlHelper.HandleHolder();
	}
}
