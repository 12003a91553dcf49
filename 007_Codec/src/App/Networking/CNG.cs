/*
 * Wraps Windows CNG (bcrypt.dll) AES for authenticated GCM encryption and decryption, and adds a
 * separate AES transform built on AesCipher2. BCryptNative holds the P/Invoke declarations,
 * two-call property reads and the unmanaged authenticated-mode info struct. CngSymmetricBase opens
 * the AES provider and imports each key given to SetKey as a key-data blob. It hands out encryptor
 * and decryptor wrappers that both delegate to a CngCipherTransform. That transform copies nonce,
 * associated data and tag into unmanaged memory and, unless IsReady is set, feeds whole blocks to
 * BCrypt with the chaining flag on. It clears the flag on the final call so the tag is produced or
 * checked.
 */
#region Using directives
using System;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
#endregion

namespace App.Networking
{
	/// <summary>
	/// Thin managed layer over bcrypt.dll: P/Invoke signatures, helpers that turn a non-zero status
	/// into CryptoException, and the property, mode and blob names passed to CNG.
	/// </summary>
	internal sealed class BCryptNative
	{
		/// <summary>
		/// Output is allocated at the input's length, which fits modes that add no padding such as
		/// GCM. info is passed by ref so BCrypt can update it between chained calls, and a non-zero
		/// status raises CryptoException 1005. If BCrypt reports fewer bytes written, the result is
		/// trimmed to that count: 32 allocated and 16 written returns 16 bytes.
		/// </summary>
		internal static byte[] EncryptData(IntPtr key, byte[] input, byte[] iv, ref BCryptNative.AuthCipherModeInfo info)
		{
			byte[] output = new byte[input != null ? input.Length : 0];
			int written = 0;
			int status = BCryptEncrypt(key, input, input != null ? input.Length : 0, ref info, iv, iv != null ? iv.Length : 0, output, output.Length, out written, 0);
			if (status != 0)
			{
				throw new CryptoException(1005, string.Concat("Encrypt error:", status));
			}
			if (written != output.Length)
			{
				byte[] trimmed = new byte[written];
				Buffer.BlockCopy(output, 0, trimmed, 0, trimmed.Length);
				output = trimmed;
			}
			return output;
		}
		/// <summary>
		/// Mirror of EncryptData using BCryptDecrypt. A non-zero status, which includes a tag
		/// mismatch on the final authenticated call, raises CryptoException 2001.
		/// </summary>
		internal static byte[] DecryptData(IntPtr key, byte[] input, byte[] iv, ref BCryptNative.AuthCipherModeInfo info)
		{
			byte[] output = new byte[input != null ? input.Length : 0];
			int written = 0;
			int status = BCryptDecrypt(key, input, input != null ? input.Length : 0, ref info, iv, iv != null ? iv.Length : 0, output, output.Length, out written, 0);
			if (status != 0)
			{
				throw new CryptoException(2001, string.Concat("Cannot decrypt. error code:", status));
			}
			if (written != output.Length)
			{
				byte[] trimmed = new byte[written];
				Buffer.BlockCopy(output, 0, trimmed, 0, trimmed.Length);
				output = trimmed;
			}
			return output;
		}
		/// <summary>
		/// The overloads taking AuthCipherModeInfo by ref marshal the struct for authenticated
		/// modes; the IntPtr overloads below let a caller pass IntPtr.Zero when no padding info is
		/// needed.
		/// </summary>
		[DllImport("bcrypt.dll", EntryPoint = "BCryptEncrypt")]
		public static extern int BCryptEncrypt(IntPtr key, [In][MarshalAs(UnmanagedType.LPArray)] byte[] input, int inputLength, ref BCryptNative.AuthCipherModeInfo paddingInfo, [In][Out][MarshalAs(UnmanagedType.LPArray)] byte[] iv, int ivLength, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] output, int outputLength, out int result, int flags);
		[DllImport("bcrypt.dll", EntryPoint = "BCryptDecrypt")]
		public static extern int BCryptDecrypt(IntPtr key, [In][MarshalAs(UnmanagedType.LPArray)] byte[] input, int inputLength, ref BCryptNative.AuthCipherModeInfo paddingInfo, [In][Out][MarshalAs(UnmanagedType.LPArray)] byte[] iv, int ivLength, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] output, int outputLength, out int result, int flags);
		[DllImport("bcrypt.dll", EntryPoint = "BCryptEncrypt")]
		public static extern int BCryptEncrypt(IntPtr key, [In][MarshalAs(UnmanagedType.LPArray)] byte[] input, int inputLength, IntPtr paddingInfo, [In][Out][MarshalAs(UnmanagedType.LPArray)] byte[] iv, int ivLength, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] output, int outputLength, out int result, int flags);
		[DllImport("bcrypt.dll", EntryPoint = "BCryptDecrypt")]
		public static extern int BCryptDecrypt(IntPtr key, [In][MarshalAs(UnmanagedType.LPArray)] byte[] input, int inputLength, IntPtr paddingInfo, [In][Out][MarshalAs(UnmanagedType.LPArray)] byte[] iv, int ivLength, [Out][MarshalAs(UnmanagedType.LPArray)] byte[] output, int outputLength, out int result, int flags);
		[DllImport("bcrypt.dll", EntryPoint = "BCryptCloseAlgorithmProvider")]
		public static extern int BCryptCloseAlgorithmProvider(IntPtr algorithm, int flags);
		/// <summary>
		/// Uses the CNG two-call pattern. The first call, with a null buffer, only fills size; a
		/// buffer of that size is then allocated and filled. Either non-zero status raises
		/// CryptoException 1005, and the second message names the property.
		/// </summary>
		public static byte[] GetPropertyBytes(IntPtr handle, string property)
		{
			int size = 0;
			uint status = BCryptGetProperty(handle, property, null, 0, ref size, 0u);
			if (status != 0u)
			{
				throw new CryptoException(1005, string.Format("Cannot get size, ret_code code:{0}", status));
			}
			byte[] value = new byte[size];
			status = BCryptGetProperty(handle, property, value, value.Length, ref size, 0u);
			if (status != 0u)
			{
				throw new CryptoException(1005, string.Format("Cannot get property:{0}, ret_code code:{1}", property, status));
			}
			return value;
		}
		/// <summary>
		/// Returns the raw status so the caller decides what a failure means; value must be
		/// non-null because its Length is read.
		/// </summary>
		public static int SetPropertyWithFlags(IntPtr handle, string property, byte[] value, int flags)
		{
			return BCryptSetProperty(handle, property, value, value.Length, flags);
		}
		/// <summary>
		/// Throwing variant with flags 0, used where a failed property set must stop construction,
		/// as in CngGcmAlgorithm.
		/// </summary>
		public static void SetPropertyOrThrow(IntPtr handle, string property, byte[] value)
		{
			int status = SetPropertyWithFlags(handle, property, value, 0);
			if (status != 0)
			{
				throw new CryptoException(1005, "Cannot set property:" + property);
			}
		}
		/// <summary>
		/// CharSet.Unicode marshals algorithmId and implementation as UTF-16, as the wide-character
		/// CNG entry point expects.
		/// </summary>
		[DllImport("bcrypt.dll", EntryPoint = "BCryptOpenAlgorithmProvider", CharSet = CharSet.Unicode)]
		public static extern int BCryptOpenAlgorithmProvider(out IntPtr algorithm, string algorithmId, string implementation, int flags);
		[DllImport("bcrypt.dll", EntryPoint = "BCryptSetProperty")]
		public static extern int BCryptSetProperty(IntPtr handle, [MarshalAs(UnmanagedType.LPWStr)] string property, [In][MarshalAs(UnmanagedType.LPArray)] byte[] input, int inputLength, int flags);
		[DllImport("bcrypt.dll", EntryPoint = "BCryptDestroyKey")]
		public static extern int BCryptDestroyKey(IntPtr key);
		/// <summary>
		/// ImportKey passes IntPtr.Zero as importKey for a plain blob; keyObject is caller-owned
		/// unmanaged memory that has to outlive the returned key handle.
		/// </summary>
		[DllImport("bcrypt.dll", EntryPoint = "BCryptImportKey")]
		public static extern uint BCryptImportKey(IntPtr algorithm, IntPtr importKey, [MarshalAs(UnmanagedType.LPWStr)] string blobType, out IntPtr key, IntPtr keyObject, int keyObjectLength, byte[] input, int inputLength, uint flags);
		[DllImport("bcrypt.dll", EntryPoint = "BCryptGetProperty")]
		public static extern uint BCryptGetProperty(IntPtr handle, [MarshalAs(UnmanagedType.LPWStr)] string property, byte[] output, int outputLength, ref int result, uint flags);
		/// <summary>
		/// Written into AuthCipherModeInfo.InfoVersion; CNG checks it together with SizeOfStruct.
		/// </summary>
		public static int StructVersion = 1;
		/// <summary>
		/// CNG chaining-mode names. CngGcmAlgorithm sets the GCM one on the provider, and
		/// IsNotCcmMode compares against the CCM one.
		/// </summary>
		public static string ChainingModeCbc = "ChainingModeCBC";
		public static string ChainingModeCcm = "ChainingModeCCM";
		public static string ChainingModeCfb = "ChainingModeCFB";
		public static string ChainingModeEcb = "ChainingModeECB";
		public static string ChainingModeGcm = "ChainingModeGCM";
		/// <summary>
		/// CNG property names read through GetPropertyBytes or set through SetPropertyOrThrow.
		/// </summary>
		public static string AuthTagLength = "AuthTagLength";
		public static string BlockLength = "BlockLength";
		public static string ChainingMode = "ChainingMode";
		public static string InitVector = "IV";
		public static string KeyLength = "KeyLength";
		public static string ObjectLength = "ObjectLength";
		public static string MessageBlockLength = "MessageBlockLength";
		/// <summary>
		/// Four-byte blob magic values; of these, ImportKey uses KeyMagicKdbm as the header of its
		/// key-data blob.
		/// </summary>
		public static byte[] KeyMagicRsa1 = new byte[] {
			82,
			83,
			65,
			49
		};
		public static byte[] KeyMagicRsa2 = new byte[] {
			82,
			83,
			65,
			50
		};
		public static byte[] KeyMagicKdbm = new byte[] {
			75,
			68,
			66,
			77
		};
		/// <summary>
		/// Blob type names for BCryptImportKey; ImportKey passes KeyDataBlobName.
		/// </summary>
		public static string KeyDataBlobName = "KeyDataBlob";
		public static string RsaFullPrivateBlobName = "RSAFULLPRIVATEBLOB";
		public static string RsaPrivateBlobName = "RSAPRIVATEBLOB";
		public static string RsaPublicBlobName = "RSAPUBLICBLOB";
		/// <summary>
		/// Managed layout of CNG's authenticated cipher mode info, marshalled by ref into
		/// BCryptEncrypt and BCryptDecrypt. Field order must match the native struct, because
		/// SizeOfStruct is measured from this layout. The buffers behind the pointer fields are
		/// owned by the struct and freed by Dispose. Because it is a struct, copies share the same
		/// pointers, so disposing one copy frees the buffers of all.
		/// </summary>
		public struct AuthCipherModeInfo : IDisposable
		{
			public int SizeOfStruct;
			public int InfoVersion;
			public IntPtr NoncePointer;
			public int NonceLength;
			public IntPtr AuthDataPointer;
			public int AuthDataLength;
			public IntPtr TagPointer;
			public int TagLength;
			public IntPtr MacContextPointer;
			public int MacContextLength;
			public int AadLength;
			public long DataLength;
			/// <summary>
			/// CngCipherTransform.Prepare sets FlagBufferTail here for chained calls, and
			/// TransformFinalBlock clears it before the last call.
			/// </summary>
			public int Flags;
			public AuthCipherModeInfo(byte[] nonce, byte[] authData, byte[] tag, int macContextLength)
			{
				// Zeroing the whole struct first leaves every pointer at IntPtr.Zero, which
				// Dispose and SetTag rely on to skip blocks that were never allocated.
				this = default(BCryptNative.AuthCipherModeInfo);
				InfoVersion = BCryptNative.StructVersion;
				SizeOfStruct = Marshal.SizeOf(typeof(BCryptNative.AuthCipherModeInfo));
				// Each non-null array is copied into its own HGlobal block, so later changes to
				// the managed array do not reach BCrypt.
				if (nonce != null)
				{
					this.NonceLength = nonce.Length;
					NoncePointer = Marshal.AllocHGlobal(this.NonceLength);
					Marshal.Copy(nonce, 0, NoncePointer, this.NonceLength);
				}
				if (authData != null)
				{
					this.AuthDataLength = authData.Length;
					AuthDataPointer = Marshal.AllocHGlobal(this.AuthDataLength);
					Marshal.Copy(authData, 0, AuthDataPointer, this.AuthDataLength);
				}
				if (tag != null)
				{
					this.TagLength = tag.Length;
					TagPointer = Marshal.AllocHGlobal(this.TagLength);
					Marshal.Copy(tag, 0, TagPointer, this.TagLength);
					// The MAC context block is allocated only together with a tag, at the size the
					// caller gives; CngCipherTransform passes the provider's maximum tag length.
					MacContextLength = macContextLength;
					MacContextPointer = Marshal.AllocHGlobal(MacContextLength);
				}
			}
			/// <summary>
			/// Frees the old tag block before copying the new tag in, so repeated calls do not
			/// leak; the MAC context is left as it is.
			/// </summary>
			public void SetTag(byte[] tag)
			{
				if (TagPointer != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(TagPointer);
					TagPointer = IntPtr.Zero;
				}
				if (tag != null)
				{
					this.TagLength = tag.Length;
					TagPointer = Marshal.AllocHGlobal(this.TagLength);
					Marshal.Copy(tag, 0, TagPointer, this.TagLength);
				}
			}
			/// <summary>
			/// Frees each allocated block and zeroes its pointer, so a second Dispose does nothing.
			/// </summary>
			public void Dispose()
			{
				if (NoncePointer != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(NoncePointer);
					NoncePointer = IntPtr.Zero;
				}
				if (TagPointer != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(TagPointer);
					TagPointer = IntPtr.Zero;
				}
				if (AuthDataPointer != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(AuthDataPointer);
					AuthDataPointer = IntPtr.Zero;
				}
				if (MacContextPointer != IntPtr.Zero)
				{
					Marshal.FreeHGlobal(MacContextPointer);
					MacContextPointer = IntPtr.Zero;
				}
			}
		}
	}
	/// <summary>
	/// AES on a CNG provider handle opened in the constructor. Each key passed to SetKey becomes a
	/// native key object. Transforms created here read IV, associated data, tag and tag size from
	/// this instance when they are built.
	/// </summary>
	internal abstract class CngSymmetricBase : AuthenticatedCipherBase
	{
		/// <summary>
		/// Provider handle from BCryptOpenAlgorithmProvider. Keys are imported against it, and
		/// Dispose closes it only after the key is destroyed.
		/// </summary>
		protected IntPtr AlgorithmHandle;
		/// <summary>
		/// Holds the chaining-mode name in T; the constructor sets GCM, and the transforms test it
		/// to choose CCM or GCM behaviour.
		/// </summary>
		private Envelope.EdKeyState modeState;
		/// <summary>
		/// Hides the base member with new. Through a CngSymmetricBase reference this returns the
		/// isLocked flag; a cast to AuthenticatedCipherBase, as in CngCipherTransform, reaches the
		/// base method instead.
		/// </summary>
		public new bool GetAssociatedData()
		{
			return base.isLocked;
		}
		/// <summary>
		/// Sets the flag the wrappers copy into the inner transform's IsReady; it only affects
		/// transforms created after the call.
		/// </summary>
		public void SetEncrypting(bool value)
		{
			base.isLocked = value;
		}
		public CngSymmetricBase()
		{
			this.modeState = new Envelope.EdKeyState();
			this.AlgorithmHandle = IntPtr.Zero;
			this.nativeHandle = IntPtr.Zero;
			this.nativeLength = IntPtr.Zero;
			this.modeState.T = BCryptNative.ChainingModeGcm;
			base.isLocked = false;
			// Block size is fixed at 128 bits. Keys may be 128, 192 or 256 bits (step 64), and
			// tags 96 to 128 bits in 8-bit steps.
			this.LegalBlockSizesValue = new System.Security.Cryptography.KeySizes[] {
				new System.Security.Cryptography.KeySizes(128, 128, 0)
			};
			this.LegalKeySizesValue = new System.Security.Cryptography.KeySizes[] {
				new System.Security.Cryptography.KeySizes(128, 256, 64)
			};
			this.legalTagSizes = new System.Security.Cryptography.KeySizes[] {
				new System.Security.Cryptography.KeySizes(96, 128, 8)
			};
			this.BlockSizeValue = 128;
			this.KeySizeValue = 128;
			this.FeedbackSizeValue = 128;
			// A CryptographicException from SetTagSize is swallowed so construction still reaches
			// the provider open below.
			try
			{
				SetTagSize(128);
			}
			catch (System.Security.Cryptography.CryptographicException)
			{
			}
			// Opens AES under ProviderName, and failure raises CryptoException 1003. The chaining
			// mode is set afterwards by the derived class.
			int status = BCryptNative.BCryptOpenAlgorithmProvider(out this.AlgorithmHandle, "AES", CngSymmetricBase.ProviderName, 0);
			if (status != 0)
			{
				throw new CryptoException(1003, "Cannot open AES algorithm provider.");
			}
		}
		/// <summary>
		/// With the GCM name set in the constructor this is true, which enables block processing
		/// and the chaining flag in CngCipherTransform.
		/// </summary>
		public bool IsNotCcmMode()
		{
			return this.modeState.T != BCryptNative.ChainingModeCcm;
		}
		/// <summary>
		/// Returns an encrypting wrapper whose inner transform is prepared from this instance's IV,
		/// associated data and tag size at construction.
		/// </summary>
		public override CipherTransform CreateEncryptorCore(byte[] key, byte[] iv, byte[] associatedData)
		{
			return new CngSymmetricBase.CngCbcTransform(this);
		}
		/// <summary>
		/// Returns a decrypting wrapper that reads the expected tag from GetTag when it is built; a
		/// tag can also be supplied later through Initialize or SetTag.
		/// </summary>
		public override CipherTransform CreateDecryptorCore(byte[] key, byte[] iv, byte[] associatedData, byte[] tag)
		{
			return new CngSymmetricBase.CngStreamTransform(this);
		}
		/// <summary>
		/// KeySizeValue is in bits, so the default 128 gives 16 random bytes, which SetKey then
		/// imports.
		/// </summary>
		public override void GenerateKey()
		{
			this.SetKey(CryptoHelpers.GenerateRandomBytes(this.KeySizeValue / 8));
		}
		/// <summary>
		/// The base call must come first so that Key holds the new bytes when ImportKey builds the
		/// blob from them.
		/// </summary>
		public override void SetKey(byte[] key)
		{
			base.SetKey(key);
			this.ImportKey();
		}
		/// <summary>
		/// Destroys the key handle before freeing the key-object memory that backs it, and zeroes
		/// both so ImportKey or Dispose can call this again.
		/// </summary>
		private void ReleaseKey()
		{
			if (this.nativeHandle != IntPtr.Zero)
			{
				BCryptNative.BCryptDestroyKey(this.nativeHandle);
				this.nativeHandle = IntPtr.Zero;
			}
			if (this.nativeLength != IntPtr.Zero)
			{
				Marshal.FreeHGlobal(this.nativeLength);
				this.nativeLength = IntPtr.Zero;
			}
		}
		~CngSymmetricBase()
		{
			this.Dispose(false);
		}
		/// <summary>
		/// The key is released before the provider it was imported against is closed. Both steps
		/// check for zero handles, so repeated calls and the finalizer path do nothing extra.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			this.ReleaseKey();
			if (this.AlgorithmHandle != System.IntPtr.Zero)
			{
				BCryptNative.BCryptCloseAlgorithmProvider(this.AlgorithmHandle, 0);
				this.AlgorithmHandle = IntPtr.Zero;
			}
		}
		/// <summary>
		/// Builds a CNG key-data blob and imports it. The old key is released only after
		/// ObjectLength is read, and then a key-object buffer of that size is allocated. For a
		/// 16-byte key the blob is 28 bytes: magic at 0-3, version 1 at byte 4 with 5-7 left zero
		/// so the little-endian word reads 1, key length 16 at 8-11, and key bytes at 12-27. A
		/// non-zero status raises CryptoException 1004.
		/// </summary>
		private void ImportKey()
		{
			byte[] objectLength = BCryptNative.GetPropertyBytes(AlgorithmHandle, BCryptNative.ObjectLength);
			// The property comes back as a 4-byte integer.
			int objectSize = BitConverter.ToInt32(objectLength, 0);
			this.ReleaseKey();
			this.nativeLength = Marshal.AllocHGlobal(objectSize);
			int versionSize = 4;
			int lengthSize = 4;
			byte[] keyBlob = new byte[BCryptNative.KeyMagicKdbm.Length + versionSize + lengthSize + this.Key.Length];
			int offset = 0;
			NetworkHelpers.CopyBytes(BCryptNative.KeyMagicKdbm, 0, keyBlob, offset, BCryptNative.KeyMagicKdbm.Length);
			offset += BCryptNative.KeyMagicKdbm.Length;
			keyBlob[offset] = 1;
			offset += versionSize;
			byte[] keyLength = BitConverter.GetBytes(this.Key.Length);
			NetworkHelpers.CopyBytes(keyLength, 0, keyBlob, offset, lengthSize);
			offset += lengthSize;
			NetworkHelpers.CopyBytes(this.Key, 0, keyBlob, offset, this.Key.Length);
			uint status = BCryptNative.BCryptImportKey(this.AlgorithmHandle, System.IntPtr.Zero, BCryptNative.KeyDataBlobName, out this.nativeHandle, this.nativeLength, objectSize, keyBlob, keyBlob.Length, 0u);
			if (status != 0u)
			{
				throw new CryptoException(1004, string.Format("Cannot import key, status code:{0}", status));
			}
		}
		/// <summary>
		/// Bits for AuthCipherModeInfo.Flags. FlagBufferTail is bit 1, CNG's chain-calls flag,
		/// which keeps authentication state across calls until a call without it completes the tag.
		/// </summary>
		internal static int FlagNone = 0;
		internal static int FlagBufferTail = 1;
		internal static int FlagReserved = 2;
		/// <summary>
		/// Provider name passed to BCryptOpenAlgorithmProvider.
		/// </summary>
		public static string ProviderName = "Microsoft Primitive Provider";
		/// <summary>
		/// Does the CNG work for both wrappers. state.IsDirty selects encryption; state.IsReady,
		/// copied from the owner, controls pending-byte buffering and the chaining flag; and
		/// state.IsFinal stops a second final call. pendingBytes holds an incomplete block carried
		/// over to the next call.
		/// </summary>
		private sealed class CngCipherTransform : CipherTransform, ICryptoTransform, IDisposable
		{
			private BCryptNative.AuthCipherModeInfo cipherInfo;
			private byte[] pendingBytes;
			private CipherTransformBase.CipherState state;
			public void SetEncryptMode(bool value)
			{
				this.state.IsReady = value;
			}
			/// <summary>
			/// encrypting is stored in IsDirty. For encryption an empty tag is passed, so Prepare
			/// creates a zeroed buffer that CNG fills with the computed tag. For decryption the
			/// owner's current tag is the one to verify.
			/// </summary>
			public CngCipherTransform(CngSymmetricBase owner, bool encrypting)
			{
				this.state = new CipherTransformBase.CipherState();
				this.pendingBytes = null;
				this.state.IsReady = false;
				this.state.IsFinal = false;
				this.state.Owner = owner;
				this.state.IsDirty = encrypting;
				if (encrypting)
				{
					// Prepare runs here while IsReady is still false, so the chaining flag is set
					// at this point even if the wrapper later sets IsReady through SetEncryptMode.
					this.Prepare(owner.IV, ((AuthenticatedCipherBase)owner).GetAssociatedData(), SecurityProvider.EmptyBytes, owner.GetTagSize());
				}
				else
				{
					this.Prepare(owner.IV, ((AuthenticatedCipherBase)owner).GetAssociatedData(), owner.GetTag(), owner.GetTagSize());
				}
			}
			/// <summary>
			/// AuthTagLength returns three 32-bit values (minimum, maximum, increment); bytes 4-7
			/// are the maximum. That maximum sizes state.Buffer, which Process passes to CNG as the
			/// iv argument, and the MAC context. With no tag, a zeroed tag of tagSize/8 bytes is
			/// made (128 gives 16). Disposing the old cipherInfo frees its buffers and does nothing
			/// on a default struct. On any failure the transform disposes itself and rethrows.
			/// </summary>
			private void Prepare(byte[] nonce, byte[] authData, byte[] tag, int tagSize)
			{
				try
				{
					byte[] tagLengths = BCryptNative.GetPropertyBytes(this.state.Owner.AlgorithmHandle, BCryptNative.AuthTagLength);
					byte[] maxLength = new byte[4];
					maxLength[0] = tagLengths[4];
					maxLength[1] = tagLengths[5];
					maxLength[2] = tagLengths[6];
					maxLength[3] = tagLengths[7];
					int maxTagLength = BitConverter.ToInt32(maxLength, 0);
					this.state.Buffer = new byte[maxTagLength];
					if (tag == null || tag.Length == 0)
					{
						tag = new byte[tagSize / 8];
					}
					this.cipherInfo.Dispose();
					this.cipherInfo = new BCryptNative.AuthCipherModeInfo(nonce, authData, tag, maxTagLength);
					// Chaining is enabled only outside CCM mode and while IsReady is false. It
					// lets TransformBlock calls continue one message until TransformFinalBlock
					// clears the flag.
					if (this.state.Owner.IsNotCcmMode() && !this.state.IsReady)
					{
						this.cipherInfo.Flags = this.cipherInfo.Flags | CngSymmetricBase.FlagBufferTail;
					}
				}
				catch
				{
					this.Dispose();
					throw;
				}
			}
			/// <summary>
			/// Copies the unmanaged tag; after a final encryption call it holds the tag CNG
			/// computed.
			/// </summary>
			public byte[] GetTag()
			{
				byte[] tag = new byte[this.cipherInfo.TagLength];
				Marshal.Copy(this.cipherInfo.TagPointer, tag, 0, this.cipherInfo.TagLength);
				return tag;
			}
			public void SetTag(byte[] tag)
			{
				this.cipherInfo.SetTag(tag);
			}
			public bool CanReuseTransform
			{
				get
				{
					return false;
				}
			}
			public bool CanTransformMultipleBlocks
			{
				get
				{
					return true;
				}
			}
			public int InputBlockSize
			{
				get
				{
					return this.state.Owner.BlockSize;
				}
			}
			public int OutputBlockSize
			{
				get
				{
					return this.state.Owner.BlockSize;
				}
			}
			/// <summary>
			/// In CCM mode nothing is processed and 0 is returned. Otherwise Process's output is
			/// copied, and it may be shorter than inputCount when a partial block is held back.
			/// </summary>
			public int TransformBlock(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
			{
				if (this.state.Owner.IsNotCcmMode())
				{
					byte[] result = this.Process(input, inputOffset, inputCount);
					Array.Copy(result, 0, output, outputOffset, result.Length);
					return result.Length;
				}
				return 0;
			}
			/// <summary>
			/// A second call returns an empty array without calling CNG. For GCM decryption the tag
			/// must be exactly GetTagSize()/8 bytes (16 for 128), otherwise CryptoException 2001 is
			/// thrown before decrypting. Clearing the chaining flag makes this the call on which
			/// CNG finishes and writes or checks the tag.
			/// </summary>
			public byte[] TransformFinalBlock(byte[] input, int inputOffset, int inputCount)
			{
				if (this.state.IsFinal)
				{
					return SecurityProvider.EmptyBytes;
				}
				this.state.IsFinal = true;
				if (!this.state.IsDirty && this.state.Owner.modeState.T == BCryptNative.ChainingModeGcm)
				{
					string message = "Failed to decrypt: invalid cipher/tag.";
					if (this.state.Owner.GetTagSize() / 8 != this.GetTag().Length)
					{
						throw new CryptoException(2001, message);
					}
				}
				this.cipherInfo.Flags = this.cipherInfo.Flags & ~CngSymmetricBase.FlagBufferTail;
				return this.Process(input, inputOffset, inputCount);
			}
			/// <summary>
			/// Without IsReady, bytes held back earlier are prepended: 5 pending plus 20 new gives
			/// 25. While chaining, only whole blocks go to CNG; with a 128-bit block, 25 % 16 = 9,
			/// so 16 bytes are processed and 9 are kept for the next call. On the final call the
			/// flag is clear, so the whole input, partial block included, is processed.
			/// </summary>
			private byte[] Process(byte[] input, int offset, int count)
			{
				if (!this.state.IsReady && this.pendingBytes != null && this.pendingBytes.Length > 0)
				{
					byte[] combined = new byte[this.pendingBytes.Length + count];
					NetworkHelpers.CopyBytes(this.pendingBytes, 0, combined, 0, this.pendingBytes.Length);
					NetworkHelpers.CopyBytes(input, offset, combined, this.pendingBytes.Length, count);
					this.pendingBytes = null;
					input = combined;
					offset = 0;
					count = input.Length;
				}
				byte[] data = null;
				byte[] result = null;
				try
				{
					data = input;
					if ((this.cipherInfo.Flags & CngSymmetricBase.FlagBufferTail) == CngSymmetricBase.FlagBufferTail)
					{
						int remainder = count % (this.state.Owner.BlockSize / 8);
						if (remainder > 0)
						{
							count -= remainder;
							this.pendingBytes = ByteUtil.CopyRange(data, offset + count, remainder);
						}
					}
					// A sub-range is copied into its own array because the BCrypt helpers always
					// work on a whole array.
					if (offset > 0 || count != input.Length)
					{
						data = new byte[count];
						Array.Copy(input, offset, data, 0, data.Length);
					}
					// With IsReady set, an empty slice returns an empty result without a native
					// call.
					if (this.state.IsReady && count == 0)
					{
						result = SecurityProvider.EmptyBytes;
					}
					else
					{
						if (this.state.IsDirty)
						{
							result = BCryptNative.EncryptData(this.state.Owner.nativeHandle, data, this.state.Buffer, ref this.cipherInfo);
						}
						else
						{
							result = BCryptNative.DecryptData(this.state.Owner.nativeHandle, data, this.state.Buffer, ref this.cipherInfo);
						}
					}
				}
				finally
				{
					// The sub-range copy made above is zeroed after use.
					if (data != input)
					{
						Array.Clear(data, 0, data.Length);
					}
				}
				return result;
			}
			~CngCipherTransform()
			{
				this.Dispose(false);
			}
			/// <summary>
			/// Frees the unmanaged buffers in cipherInfo; the finalizer does the same if Dispose is
			/// never called.
			/// </summary>
			public void Dispose()
			{
				this.Dispose(true);
				System.GC.SuppressFinalize(this);
			}
			private void Dispose(bool disposing)
			{
				this.cipherInfo.Dispose();
			}
			/// <summary>
			/// Starts a new message on the same transform. It resets IsFinal, rebuilds cipherInfo
			/// with the new nonce, associated data and tag, then records tagSize on the owner so
			/// the final tag-length check uses it.
			/// </summary>
			public void StartTransform(byte[] nonce, byte[] authData, byte[] tag, int tagSize)
			{
				this.state.IsFinal = false;
				this.Prepare(nonce, authData, tag, tagSize);
				this.state.Owner.SetTagSize(tagSize);
			}
		}
		/// <summary>
		/// Encrypting wrapper. The base receives the owner's IV and block sizes with CBC and no
		/// padding, while all cipher work goes to an encrypting CngCipherTransform.
		/// </summary>
		private sealed class CngCbcTransform : EncryptorBase, CipherTransform, ICryptoTransform, IDisposable
		{
			/// <summary>
			/// The inner transform's IsReady is set from the owner's flag only after the inner
			/// transform has been prepared.
			/// </summary>
			public CngCbcTransform(CngSymmetricBase owner) : base(owner.IV, owner.BlockSize, owner.BlockSize, System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.None, owner.FeedbackSize)
			{
				this.transform = new CngCipherTransform(owner, true);
				this.IsFinalPending = true;
				this.transform.SetEncryptMode(owner.GetAssociatedData());
			}
			/// <summary>
			/// Re-prepares the inner transform for a new nonce and associated data; the empty tag
			/// makes Prepare allocate a zeroed tag buffer.
			/// </summary>
			public override void Initialize(byte[] nonce, byte[] authData, int tagSize)
			{
				this.transform.StartTransform(nonce, authData, SecurityProvider.EmptyBytes, tagSize);
			}
			/// <summary>
			/// Transforms ChainBuffer in place; the inner transform copies its result back into the
			/// same array.
			/// </summary>
			protected override void EncryptBlock()
			{
				this.transform.TransformBlock(this.ChainBuffer, 0, this.ChainBuffer.Length, this.ChainBuffer, 0);
			}
			public override byte[] TransformFinalBlock(byte[] input, int inputOffset, int inputCount)
			{
				return this.transform.TransformFinalBlock(input, inputOffset, inputCount);
			}
			/// <summary>
			/// Meaningful after TransformFinalBlock, once CNG has written the tag.
			/// </summary>
			public byte[] GetTag()
			{
				return this.transform.GetTag();
			}
			public void SetTag(byte[] tag)
			{
			}
			private CngSymmetricBase.CngCipherTransform transform = null;
		}
		/// <summary>
		/// Decrypting counterpart with the same base setup. The tag to check comes from the owner
		/// at construction, or from Initialize or SetTag.
		/// </summary>
		private sealed class CngStreamTransform : DecryptorBase, CipherTransform, ICryptoTransform, IDisposable
		{
			public CngStreamTransform(CngSymmetricBase owner) : base(owner.IV, owner.BlockSize, owner.BlockSize, System.Security.Cryptography.CipherMode.CBC, System.Security.Cryptography.PaddingMode.None, owner.FeedbackSize)
			{
				this.transform = new CngCipherTransform(owner, false);
				this.IsFinalPending = true;
				this.transform.SetEncryptMode(owner.GetAssociatedData());
			}
			public override void Initialize(byte[] nonce, byte[] authData, byte[] tag, int tagSize)
			{
				this.transform.StartTransform(nonce, authData, tag, tagSize);
			}
			protected override void DecryptBlock()
			{
				this.transform.TransformBlock(this.ChainBuffer, 0, this.ChainBuffer.Length, this.ChainBuffer, 0);
			}
			public override byte[] TransformFinalBlock(byte[] input, int inputOffset, int inputCount)
			{
				return this.transform.TransformFinalBlock(input, inputOffset, inputCount);
			}
			/// <summary>
			/// Replacing the tag before the final block makes CNG check against this one.
			/// </summary>
			public void SetTag(byte[] tag)
			{
				this.transform.SetTag(tag);
			}
			public byte[] GetTag()
			{
				return this.transform.GetTag();
			}
			private CngSymmetricBase.CngCipherTransform transform = null;
		}
	}
	/// <summary>
	/// After the base constructor opens the provider, this constructor sets its chaining mode to
	/// GCM and fails with CryptoException 1005 if CNG rejects it.
	/// </summary>
	internal sealed class CngGcmAlgorithm : CngSymmetricBase
	{
		public CngGcmAlgorithm()
		{
			// CNG property values are wide strings, so the mode name is encoded as UTF-16.
			byte[] mode = Encoding.Unicode.GetBytes(BCryptNative.ChainingModeGcm);
			BCryptNative.SetPropertyOrThrow(this.AlgorithmHandle, BCryptNative.ChainingMode, mode);
		}
		public override void GenerateIV()
		{
			// 12 random bytes give the 96-bit nonce length that GCM uses directly.
			this.SetInitializationVector(CryptoHelpers.GenerateRandomBytes(12));
		}
		internal sealed class WorkItemState
		{
			internal WorkItemState()
			{
			}
			internal string Name;
			internal string Description;
			internal bool IsCompleted;
			internal IntPtr Handle;
			internal int Status;
			internal byte[] Payload;
			internal int Retries;
			internal System.Threading.Thread Worker;
			internal DataBuffer Owner;
		}
	}
	/// <summary>
	/// AES whose transforms run on AesCipher2 rather than a CNG handle; the defaults are CBC, no
	/// padding, a 256-bit key and a 128-bit block.
	/// </summary>
	internal sealed class CngAesCbcAlgorithm : CipherAlgorithmBase
	{
		/// <summary>
		/// Both factories pass the current mode, padding and feedback size, so these must be set
		/// before the transform is created.
		/// </summary>
		public override System.Security.Cryptography.ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
		{
			return new CngAesCbcAlgorithm.AesTransform(key, iv, false, this.ModeValue, this.PaddingValue, this.FeedbackSize);
		}
		public override System.Security.Cryptography.ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
		{
			return new CngAesCbcAlgorithm.AesTransform(key, iv, true, this.ModeValue, this.PaddingValue, this.FeedbackSize);
		}
		public override void GenerateIV()
		{
			// BlockSizeValue is 128 bits, giving a 16-byte IV.
			this.SetInitializationVector(CryptoHelpers.GenerateRandomBytes(this.BlockSizeValue / 8));
		}
		public override void GenerateKey()
		{
			this.SetKey(CryptoHelpers.GenerateRandomBytes(this.KeySizeValue / 8));
		}
		public CngAesCbcAlgorithm()
		{
			this.LegalKeySizesValue = new System.Security.Cryptography.KeySizes[] {
				new System.Security.Cryptography.KeySizes(128, 256, 64)
			};
			this.LegalBlockSizesValue = new System.Security.Cryptography.KeySizes[]
			{
				new System.Security.Cryptography.KeySizes(128, 128, 0)
			};
			this.BlockSizeValue = 128;
			this.FeedbackSizeValue = 128;
			this.KeySizeValue = 256;
			this.ModeValue = System.Security.Cryptography.CipherMode.CBC;
			this.PaddingValue = System.Security.Cryptography.PaddingMode.None;
		}
		/// <summary>
		/// ICryptoTransform over one AesCipher2 instance held in holder.Owner, which carries any
		/// chaining state between calls.
		/// </summary>
		private sealed class AesTransform : ICryptoTransform, IDisposable
		{
			public int InputBlockSize
			{
				get
				{
					return 128;
				}
			}
			public int OutputBlockSize
			{
				get
				{
					return 128;
				}
			}
			public bool CanTransformMultipleBlocks
			{
				get
				{
					return true;
				}
			}
			public bool CanReuseTransform
			{
				get
				{
					return true;
				}
			}
			public AesTransform(byte[] key, byte[] iv, bool encrypting, System.Security.Cryptography.CipherMode mode, System.Security.Cryptography.PaddingMode padding, int feedbackSize)
			{
				this.holder = new XmlAttribute.ValueHolder();
				this.holder.Owner = new AesCipher2();
				this.encrypting = encrypting;
				this.holder.Owner.Initialize(key, iv, encrypting, mode, padding, feedbackSize);
			}
			/// <summary>
			/// Passes false as the last argument for non-final blocks and returns AesCipher2's byte
			/// count.
			/// </summary>
			public int TransformBlock(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
			{
				if (this.encrypting)
				{
					return this.holder.Owner.Encrypt(input, inputOffset, inputCount, output, outputOffset, false);
				}
				else
				{
					return this.holder.Owner.Decrypt(input, inputOffset, inputCount, output, outputOffset, false);
				}
			}
			/// <summary>
			/// CFB without padding may end on a partial block. The input is zero-filled up to a
			/// whole block, transformed as final and cut back to inputCount. If GetBlockSize
			/// returns 16, 20 bytes become a 32-byte buffer ((20/16+1)*16) and 20 bytes come back.
			/// </summary>
			public byte[] TransformFinalBlock(byte[] input, int inputOffset, int inputCount)
			{
				int written = 0;
				if (this.holder.Owner.GetMode() == System.Security.Cryptography.CipherMode.CFB && this.holder.Owner.GetPadding() == System.Security.Cryptography.PaddingMode.None)
				{
					int blockSize = this.holder.Owner.GetBlockSize();
					if (inputCount % blockSize != 0)
					{
						byte[] padded = new byte[(inputCount / blockSize + 1) * blockSize];
						Array.Copy(input, inputOffset, padded, 0, inputCount);
						byte[] transformed = new byte[padded.Length];
						if (this.encrypting)
						{
							written = this.holder.Owner.Encrypt(padded, 0, padded.Length, transformed, 0, true);
						}
						else
						{
							written = this.holder.Owner.Decrypt(padded, 0, padded.Length, transformed, 0, true);
						}
						var result = new byte[inputCount];
						Array.Copy(transformed, 0, result, 0, inputCount);
						return result;
					}
				}
				// Other final encryption gets one extra 16-byte block of room for padding, and the
				// result is trimmed to what AesCipher2 wrote.
				if (this.encrypting)
				{
					var encrypted = new byte[inputCount + 16];
					written = this.holder.Owner.Encrypt(input, inputOffset, inputCount, encrypted, 0, true);
					var result = new byte[written];
					Array.Copy(encrypted, 0, result, 0, written);
					return result;
				}
				else
				{
					// Decryption never yields more bytes than it reads, so inputCount is enough;
					// the result is trimmed to written, which is shorter when padding is removed.
					var decrypted = new byte[inputCount];
					written = this.holder.Owner.Decrypt(input, inputOffset, inputCount, decrypted, 0, true);
					var result = new byte[written];
					Array.Copy(decrypted, 0, result, 0, written);
					return result;
				}
			}
			public void Dispose()
			{
				this.holder.Owner.Dispose();
				GC.SuppressFinalize(this);
			}
			private bool encrypting;
			private XmlAttribute.ValueHolder holder;
		}
		internal sealed class FormatterContext
		{
			internal FormatterContext()
			{
			}
			internal EcCurve Context;
			internal BigNumber Formatter;
		}
		internal sealed class Diagnostics2
		{
			internal Diagnostics2()
			{
			}
			internal PacketWriter Mode;
			internal object Value;
			internal int Index;
			internal CryptoException Error;
			internal String Label;
			internal String Tag;
			internal String Name;
			internal bool[] Flags;
		}
	}
}
