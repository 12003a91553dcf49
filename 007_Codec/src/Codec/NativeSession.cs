/*
 * Holds a native provider handle and key handle in one shared Handles object. Configure, and
 * Initialize through it, frees any handles it already holds, turns the container string into a
 * number with ParseCodePage and then opens the provider. SetMode, WriteBlock and WriteBytes write
 * a key handle into KeyHandle through NativeInterop. Release frees the provider first and then the
 * key, and the finalizer calls Release.
 */
using nsoftware.core;

using System;
using System.Security;
using System.Security.Cryptography;



namespace Codec
{
	internal sealed class NativeSession

	{



        #region Public Methods


		/// <summary>
		/// Both handles start at IntPtr.Zero, so Release has only these zero values to test before
		/// anything is opened.
		/// </summary>
		internal NativeSession()
		{
			this.handles.ProviderHandle = IntPtr.Zero;
			this.handles.KeyHandle = IntPtr.Zero;
		}

		~NativeSession()
		{
			this.Release();
		}

		/// <summary>
		/// Only the provider handle is returned; the key handle never leaves the class.
		/// </summary>
		internal IntPtr GetHandle()
		{
			IntPtr hProv = this.handles.ProviderHandle;
			return hProv;
		}

		internal void Release()
		{
			this.ReleaseProvider();
			this.DestroyKey();
        }


        /// <summary>
        /// Returns 1 when ByteEncoder.ႰႼ is true for the input or when no rule matches. A separator
        /// position above zero makes the text after it parse as the result, and cipher keeps only
        /// the part before it. Otherwise fixed names are compared, and two of them both map to 13.
        /// </summary>
        public static uint ParseCodePage(ref string cipher)
        {
            if (ByteEncoder.ႰႼ(cipher))
            {
                return 1u;
            }

            int num = PacketDecoder.Ⴐ<string>(cipher, ':', 782, 769);
            if (num > 0)
            {
                // cipher is reassigned only after the parse succeeds, so a bad suffix leaves it
                // unchanged for the name checks below.
                try
                {
                    uint num2 = CertificateManager.ParseUInt32<string>(TextHelper2.TakeSuffix<string>(cipher, num + 1, 80, 41), 194, '\u00A0');
                    cipher = LoadCertificateForm.Ⴓ<string>(cipher, 0, num, 222, 232);
                    return num2;
                }
                catch (Exception)
                {
                }
            }

            if (FileWriterStream.CompareNames<string, string>(cipher, ResourceLoader.DecryptString(3, null, 8, 813307217), true, 37, 33) == 0)
            {
                return 13u;
            }
            if (FileWriterStream.CompareNames<string, string>(cipher, ChunkWriter.Ⴃ(6L, 85629849, 1, 0), true, 313, 317) == 0)
            {
                return 3u;
            }
            if (FileWriterStream.CompareNames<string, string>(cipher, ArgumentErrors.Ⴍ(null, 1, 1955131769, 'ì'), true, 307, 311) == 0)
            {
                return 18u;
            }
            if (FileWriterStream.CompareNames<string, string>(cipher, StringHelper.Ⴗ(695704527, 1, '±', 5), true, 400, 404) == 0)
            {
                return 13u;
            }
            if (FileWriterStream.CompareNames<string, string>(cipher, ResourceLookup.Ⴀ(1476010457, null, 7), true, 913, 917) == 0)
            {
                return 24u;
            }
            if (string.Compare(cipher, ResourceLoader.DecryptString(2, null, 5, 813307153), true) == 0)
            {
                return 12u;
            }

            return 1u;
        }




        #endregion



        #region Internal Methods




		internal void SetMode(int flags, uint cbData)
		{
			// The third argument is fixed at 1, so it lands in the low 16 bits packed by
			// WriteBlock.
			this.WriteBlock(flags, cbData, 1);
		}

		internal void WriteBlock(int flags, uint cbData, int hash)
		{
			// cbData fills the upper 16 bits and hash the lower, e.g. cbData 128 and hash 1 give
			// 0x00800001. Bits of cbData above 0xFFFF are shifted out.
			bool flag = !NativeInterop.hy(this.handles.ProviderHandle, flags, cbData << 0x10 | (uint)hash, ref this.handles.KeyHandle);
			if (flag)
			{
				throw new WrappedException(222, StringFactory.Ⴀ(1, 766305014, null));
			}
		}

		internal void WriteBytes(byte[] pbData, uint cbData)
		{
			// pbData.Length is read before the call, so a null array throws before any native
			// work.
			bool flag = !NativeInterop.id(this.handles.ProviderHandle, pbData, pbData.Length, IntPtr.Zero, cbData, ref this.handles.KeyHandle);
			if (flag)
			{
				throw new CodedException(ComboAccessor.ႳႳ(), ArgumentErrors.Ⴍ(null, 2, 1955131594, '\u0004'));
			}
		}


		internal void Initialize(string data, string cspName)
		{
			// A keyLength of 0 leaves bits 8 and 16 clear, so the retry below stays possible.
			this.Configure(data, cspName, 0U);
		}

		internal void Configure(string data, string cspName, uint keyLength)
		{
			// Frees handles from an earlier call before ProviderHandle is overwritten by ref.
			this.Release();
			if (data != null && ParameterKeyImporter.MeasureText<string>(data, 'ƕ', 384) == 0)
			{
				data = null;
			}
			// ParseCodePage may cut a suffix off data before data is passed to the native call.
			uint cbData = ParseCodePage(ref data);
			bool flag = NativeInterop.hw(ref this.handles.ProviderHandle, cspName, data, cbData, keyLength);
			if (flag)
			{
				return;
			}
			bool flag2 = (keyLength & 16U) == 16U;
			// No retry takes place if bit 16 is set or the last error is anything other than
			// BadKeysetError.
			if (flag2 || ComboAccessor.ႳႳ() != BadKeysetError)
			{
				object message = TextFormatter.FormatText<object, string>(PacketSerializer.LookupString('\u0014', 1, 60405980, 27), ComboAccessor.ႳႭ(), 150, 'á');
				throw new WrappedException(221, message as string);
			}
			// One retry only, with bit 8 added to keyLength; a second failure throws code 221.
			bool flag4 = NativeInterop.hw(ref this.handles.ProviderHandle, cspName, data, cbData, keyLength | 8U);
			if (!flag4)
			{
				object message = TextFormatter.FormatText<object, string>(ErrorMessages.Ⴅ('á', 2, 2043367350, 4), ComboAccessor.ႳႭ(), 160, '×');
				throw new WrappedException(221, message as string);
			}
		}



		#endregion

        /// <summary>
        /// The fields are passed by ref, so native calls store new handles straight into this
        /// object.
        /// </summary>
        internal sealed class Handles
        {
            internal IntPtr ProviderHandle;

            internal IntPtr KeyHandle;
        }
        #region Private Methods


		private void ReleaseProvider()
		{
			// The native release runs only when HandleNative.Ⴗ returns true, and the field is then
			// set back to zero.
			bool flag = !HandleNative.Ⴗ(this.handles.ProviderHandle, IntPtr.Zero, 0, 'B');
			bool flag2 = !flag;
			if (flag2)
			{
				NativeInterop.hx(this.handles.ProviderHandle, 0u);
				this.handles.ProviderHandle = IntPtr.Zero;
			}
        }




		private void DestroyKey()
		{
			bool flag = !HandleNative.Ⴗ(this.handles.KeyHandle, IntPtr.Zero, 722, 'ʐ');
			bool flag2 = !flag;
            if (flag2)
            {
                NativeInterop.hz(this.handles.KeyHandle);
                this.handles.KeyHandle = IntPtr.Zero;
            }
        }




		#endregion


		#region CSP Private Variables
		private const int BadKeysetError = -2146893802;

		private NativeSession.Handles handles = new NativeSession.Handles();

		[SecuritySafeCritical]
		static NativeSession()
		{
            ResourceDecoder.RegisterResourceResolver();
        }

		/// <summary>
		/// FeedbackSize changes only when P_3 XOR P_2 equals 42, e.g. P_2 '\0' with P_3 42; any
		/// other pair does nothing.
		/// </summary>
		[SecuritySafeCritical]
		internal static void ConfigureCipher<T0>(T0 P_0, int P_1, char P_2, int P_3) where T0 : SymmetricAlgorithm
		{
			if ((P_3 ^ P_2) - 42 == 0)
			{
				P_0.FeedbackSize = P_1;
			}
		}

		#endregion
	}
}
