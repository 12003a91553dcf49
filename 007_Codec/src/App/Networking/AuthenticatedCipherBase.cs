/*
 * Holds what authenticated ciphers share: associated data, expected tag and tag size. It routes
 * the standard CreateEncryptor and CreateDecryptor calls to two abstract factory methods that a
 * derived cipher implements. The stored associated data and tag are passed into each transform as
 * it is created, so they must be set before creation.
 */
using System;
using System.Security.Cryptography;
namespace App.Networking
{
	internal abstract class AuthenticatedCipherBase : CipherAlgorithmBase 
	{
		public static string AesGcmAlgorithmName="AES-GCM";

		public static string ChaCha20Poly1305AlgorithmName="CHACHA20-POLY1305";

		public static string InvalidAlgorithmName="Invalid";

		/* The authentication tag. */
		protected byte[] tag;

		/* The legal tag sizes of the cipher. */
		protected KeySizes[] legalTagSizes;

		/* The tag size in bits. */
		private WindowUpdateFrame.ErrorInfo tagSizeInfo;

		internal bool isReady;

		internal IntPtr nativeHandle;

		internal IntPtr nativeLength;

		internal bool isLocked;

		/* Public functions. */
		public virtual void SetAssociatedData(byte[] data)
		{
			// The associated data lives in KeyBytes as a clone, so the caller may reuse its array;
			// GetAssociatedData returns the stored array itself.
			KeyBytes=(byte[])(data.Clone());
			return;
		}

		public virtual byte[] GetAssociatedData()
		{
			return KeyBytes;
		}

		public virtual void SetTag(byte[] value)
		{
			tag=value;
			return;
		}

		public virtual byte[] GetTag()
		{
			return tag;
		}

		public virtual int GetTagSize()
		{
			return tagSizeInfo.Code;
		}

		public virtual void SetTagSize(int size)
		{
			// 0 is accepted besides the legal sizes. legalTagSizes must already be set, since the
			// check reads it.
			if (!(size == 0 || IsValidTagSize(size)))
			throw new CryptographicException("Tag length is not valid.");
			tagSizeInfo.Code=size;
			return;
		}

		public override void SetInitializationVector(byte[] iv)
		{
			IVValue=(byte[])(iv.Clone());
			return;
		}

		public virtual bool TrySetIV(byte[] iv)
		{
			// The IV length is checked in bits; the base accepts every size unless a derived class
			// overrides IsValidIVSize.
			if (IsValidIVSize(iv.Length*8))
			{
				IVValue=(byte[])(iv.Clone());
				return true;
			};
			return false;
		}

		public override ICryptoTransform CreateEncryptor()
		{
			// Only the parameterless encryptor generates a missing key; CreateDecryptor passes
			// KeyValue as it is.
			if (KeyValue == null)
			GenerateKey();
			ICryptoTransform transform;
			transform=this.CreateGcmEncryptor(KeyValue, IVValue, KeyBytes);
			return transform;
		}

		public override ICryptoTransform CreateDecryptor()
		{
			object transform;
			transform=this.CreateGcmDecryptor(KeyValue, IVValue, KeyBytes);
			return transform as ICryptoTransform;
		}

		public override ICryptoTransform CreateEncryptor(byte[] key, byte[] iv)
		{
			object transform;
			transform=CreateEncryptorCore(key, iv, KeyBytes);
			return (ICryptoTransform)transform;
		}

		public override ICryptoTransform CreateDecryptor(byte[] key, byte[] iv)
		{
			object transform;
			// The expected tag is whatever SetTag last stored.
			transform=CreateDecryptorCore(key, iv, KeyBytes, tag);
			return (ICryptoTransform)transform;
		}

		public CipherTransform CreateGcmEncryptor(byte[] key, byte[] iv, byte[] associatedData)
		{
			CipherTransform transform;
			transform=CreateEncryptorCore(key, iv, associatedData);
			return transform;
		}

		public CipherTransform CreateGcmDecryptor(byte[] key, byte[] iv, byte[] associatedData)
		{
			CipherTransform transform;
			transform=CreateDecryptorCore(key, iv, associatedData, tag);
			return transform;
		}

		/* Private functions. */
		private bool IsValidTagSize(int size)
		{
			int index, candidate;
			index=0;
			// Walks each range from MinSize to MaxSize by SkipSize. With 96..128 step 8, the sizes
			// 96, 104, 112, 120 and 128 pass, and 100 fails.
			while(index < legalTagSizes.Length)
			{
				candidate=legalTagSizes[index].MinSize;
				while(candidate <= legalTagSizes[index].MaxSize)
				{
					if ((candidate == size))
					return true;
					// With SkipSize 0 only MinSize is checked.
					if (legalTagSizes[index].SkipSize == 0)
					break;
					candidate+=legalTagSizes[index].SkipSize;
				};
				index++;
			};
			return false;
		}

		protected virtual bool IsValidIVSize(int size)
		{
			return true;
		}

		protected AuthenticatedCipherBase()
		: base()
		{
			tagSizeInfo=new WindowUpdateFrame.ErrorInfo();
			tag=new byte[0];
			KeyBytes=new byte[0];
			legalTagSizes=null;
			return;
		}

		public abstract CipherTransform CreateEncryptorCore(byte[] key, byte[] iv, byte[] associatedData);

		public abstract CipherTransform CreateDecryptorCore(byte[] key, byte[] iv, byte[] associatedData, byte[] expectedTag);
	} // class 
} // namespace 
