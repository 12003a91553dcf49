/*
 * Defines the 384-bit variant of the Keccak512Hash base with block size 104 (200 - 2 * 48),
 * registering each instance and copying its state in CreateCopy. It adds a code-gated
 * block-transform helper and a nested holder class.
 */
using System;
using System.Collections;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security;

namespace Codec
{
	internal sealed class Hash384Algorithm2 : Keccak512Hash
	{
		public Hash384Algorithm2()
		{
			this.HashSizeValue = 384;
			this.BlockSize = 104;
			try
			{
				// A failed registration is caught below, so the object is still usable.
				CryptoHelper2.Register<HashAlgorithm>(this, '=', 70);
				return;
			}
			catch (Exception)
			{
			}
		}

		public override object CreateCopy()
		{
			object obj = new Hash384Algorithm2();
			this.CopyStateTo((Hash384Algorithm2)obj);
			return obj as Hash384Algorithm2;
		}

		static Hash384Algorithm2()
		{
			StaticInitializer.Initialize();
		}

		internal static int ProcessBlock<T0>(T0 algorithm, byte[] inputBuffer, int inputOffset, int inputCount, byte[] outputBuffer, int outputOffset, int code1, char code2)
			where T0 : HashAlgorithm
		{
			// When code1 ^ code2 isn't 120, nothing is hashed and inputOffset is returned in place
			// of the byte count TransformBlock would give.
			if (((code1 ^ code2) - 120) != 0)
			{
				return inputOffset;
			}
			return algorithm.TransformBlock(inputBuffer, inputOffset, inputCount, outputBuffer, outputOffset);
		}

		/// <summary>
		/// A plain field holder with no behaviour; nothing in this file fills it.
		/// </summary>
		internal sealed class ResourceCache
		{
			internal ResourceCache()
			{
			}

			internal DataRecord Context;

			internal ArrayList Entries;

			internal ArrayList Pending;

			internal bool IsDirty;

			internal ResourceManager Resources;
		}
	}
}
