/*
 * Provides AES-GCM on the shared authenticated-cipher base: the algorithm class fixes the legal
 * sizes and creates encryptor or decryptor transforms. Each transform expands the key once into
 * its AesState using AesCore's forward schedule. It also keeps the IV, associated data and tag
 * size, and hands the data to GcmEngine in TransformFinalBlock. The encryptor computes the tag
 * after the data and exposes it through GetTag. The decryptor computes the tag the same way and
 * compares it with the expected tag before returning plaintext.
 */
using System;
using System.Security.Cryptography;
namespace App.Networking
{
	internal class AesGcmAlgorithm : AuthenticatedCipherBase 
	{
		public AesGcmAlgorithm()
		: base()
		{
			// legalTagSizes must be assigned before the SetTagSize call below, which validates
			// against it.
			LegalBlockSizesValue=new KeySizes[] { new KeySizes(128, 128, 0) };
			LegalKeySizesValue=new KeySizes[] { new KeySizes(128, 256, 8) };
			legalTagSizes=new KeySizes[] { new KeySizes(96, 128, 8) };
			KeySizeValue=256;
			BlockSizeValue=128;
			FeedbackSizeValue=128;
			try
			{
				// 96 lies in the 96–128 range, so this call passes; a rejected size would leave
				// the tag size unchanged.
				SetTagSize(96);
			}
			catch(CryptographicException)
			{
			};
			return;
		}

		public override void GenerateKey()
		{
			// KeySizeValue / 8 bytes, which is 32 with the default 256.
			SetKey(CryptoHelpers.GenerateRandomBytes(KeySizeValue/8));
			return;
		}

		public override void GenerateIV()
		{
			SetInitializationVector(CryptoHelpers.GenerateRandomBytes(12));
			return;
		}

		public override CipherTransform CreateEncryptorCore(byte[] key, byte[] iv, byte[] associatedData)
		{
			ICryptoTransform transform;
			transform=new AesGcmAlgorithm.GcmEncryptor(key, iv, associatedData, GetTagSize(), FeedbackSizeValue);
			return (CipherTransform)transform;
		}

		public override CipherTransform CreateDecryptorCore(byte[] key, byte[] iv, byte[] associatedData, byte[] expectedTag)
		{
			IDisposable transform;
			transform=new AesGcmAlgorithm.GcmDecryptor(key, iv, associatedData, expectedTag, GetTagSize(), FeedbackSizeValue);
			return (CipherTransform)transform;
		}
		internal sealed class GcmEncryptor : EncryptorBase, CipherTransform, ICryptoTransform, IDisposable 
		{
			private WindowUpdateFrame.ErrorInfo tagSizeInfo;

			internal GcmEncryptor(byte[] key, byte[] iv, byte[] associatedData, int tagSize, int feedbackSize)
			: base(iv, 16, 16, CipherMode.CBC, PaddingMode.None, feedbackSize)
			{
				tagSizeInfo=new WindowUpdateFrame.ErrorInfo();
				Workspace=new AesState();
				ScratchBlock=null;
				RawKey=null;
				tagSizeInfo.Code=96;
				ReuseAllowed=true;
				MultiBlockAllowed=true;
				IsFinalPending=true;
				Workspace.h=new uint[64];
				ScratchBlock=iv;
				RawKey=associatedData;
				tagSizeInfo.Code=tagSize;
				// Only the forward schedule is kept in Workspace.h; the inverse array is
				// discarded, and K stores the round count.
				Workspace.K=AesCore.ExpandKey(key, Workspace.h, new uint[64]);
				return;
			}

			/// <summary>
			/// Replaces the IV, associated data and tag size but keeps the expanded key, so the
			/// transform can be reused with a new nonce.
			/// </summary>
			public override void Initialize(byte[] iv, byte[] associatedData, int tagSize)
			{
				ScratchBlock=iv;
				RawKey=associatedData;
				tagSizeInfo.Code=tagSize;
				return;
			}

			protected override void EncryptBlock()
			{
				ChainBuffer=ProcessData(ChainBuffer);
			}

			protected byte[] ProcessData(byte[] input)
			{
				// Unless Workspace.Q already equals 2, the GcmEngine calls c, O and W run first,
				// in that order, with the IV and then the associated data.
				if ((Workspace.Q != 2))
				{
					GcmEngine.c(Workspace);
					GcmEngine.O(Workspace, ScratchBlock);
					GcmEngine.W(Workspace, RawKey);
				};
				byte[] output = new byte[input.Length];
				GcmEngine.x(this.Workspace, input, output, true);
				return output;
			}

			protected byte[] EncryptSegment(byte[] input, int offset, int count)
			{
				if ((offset + count) > input.Length)
				throw new Exception("Offset and length combination goes beyond bounds of array.");
				byte[] result;
				byte[] segment = new byte[count];
				Array.Copy(input, offset, segment, 0, count);
				result=ProcessData(segment);
				// The tag length in bytes is the tag size divided by 8, so 96 bits gives 12 bytes.
				// It is read after the data and stored for GetTag.
				byte[] computedTag = new byte[(tagSizeInfo.Code/8)];
				GcmEngine.d(this.Workspace, computedTag);
				this.Workspace.V=computedTag;
				return result;
			}

			public override byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
			{
				byte[] result = EncryptSegment(inputBuffer, inputOffset, inputCount);
				return result;
			}

			public byte[] GetTag()
			{
				return Workspace.V ;
			}

			/// <summary>
			/// The encryptor ignores a supplied tag; its tag comes only from TransformFinalBlock.
			/// </summary>
			public void SetTag(byte[] value)
			{
				return;
			}
		}

		internal sealed class GcmDecryptor : DecryptorBase, CipherTransform, ICryptoTransform, IDisposable 
		{
			private int tagSize;
			internal GcmDecryptor(byte[] key, byte[] iv, byte[] associatedData, byte[] expectedTag, int tagBits, int feedbackSize)
			: base(iv, 16, 16, CipherMode.CBC, PaddingMode.None, feedbackSize)
			{
				Workspace=new AesState();
				CipherBuffer2=null;
				SavedIv=null;
				ChainState=null;
				tagSize=96;
				ReuseAllowed=true;
				MultiBlockAllowed=true;
				IsFinalPending=true;
				Workspace.h=new uint[64];
				CipherBuffer2=iv;
				SavedIv=associatedData;
				ChainState=expectedTag;
				tagSize=tagBits;
				Workspace.K=AesCore.ExpandKey(key, Workspace.h, new uint[64]);
				return;
			}

			public override void Initialize(byte[] iv, byte[] associatedData, byte[] expectedTag, int tagBits)
			{
				CipherBuffer2=iv;
				SavedIv=associatedData;
				ChainState=expectedTag;
				tagSize=tagBits;
				return;
			}

			protected override void DecryptBlock()
			{
				ChainBuffer=ProcessData(ChainBuffer);
			}

			protected byte[] ProcessData(byte[] input)
			{
				if ((Workspace.Q != 2))
				{
					GcmEngine.c(Workspace);
					GcmEngine.O(Workspace, CipherBuffer2);
					GcmEngine.W(Workspace, SavedIv);
				};
				byte[] output = new byte[input.Length];
				// Here output comes before input, with false, which reverses the encryptor's
				// argument order; keep the two calls aligned.
				GcmEngine.x(this.Workspace, output, input, false);
				return output;
			}

			protected byte[] DecryptSegment(byte[] input, int offset, int count)
			{
				if ((offset + count) > input.Length)
				throw new System.Exception("Offset and length combination goes beyond bounds of array.");
				// Both checks run before any data is processed. The expected tag must be non-empty
				// when a tag size is set, and exactly tagSize / 8 bytes long: 12 bytes for 96.
				if ((ChainState.Length <= 0 && tagSize != 0))
				throw new CryptoException("Tag must be specified.");
				string failureMessage="Failed to decrypt: invalid cipher/tag.";
				if (((tagSize/8) != ChainState.Length))
				throw new CryptoException(2001, failureMessage);
				byte[] segment = new byte[count];
				Array.Copy(input, offset, segment, 0, count);
				byte[] plain = ProcessData(segment);
				byte[] computedTag = new byte[ChainState.Length];
				GcmEngine.d(Workspace, computedTag);
				int index, difference;
				index=0;
				difference=0;
				// OR-ing every byte difference scans the whole tag with no early exit, so the work
				// does not depend on where a mismatch lies.
				while(index < ChainState.Length)
				{
					difference|=computedTag[index] ^ ChainState[index];
					index++;
				};
				if ((difference != 0))
				throw new CryptoException(2001, failureMessage);
				return plain;
			}

			public override byte[] TransformFinalBlock(byte[] inputBuffer, int inputOffset, int inputCount)
			{
				byte[] result = DecryptSegment(inputBuffer, inputOffset, inputCount);
				return result;
			}

			public byte[] GetTag()
			{
				return ChainState;
			}

			public void SetTag(byte[] value)
			{
				ChainState=value;
			}

			internal sealed class KeyScheduleHolder 
			{
				internal uint[] roundKeys;
			} // class 
		}
	} // class 
} // namespace 
