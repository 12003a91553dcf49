namespace App.Networking
{
using System.Security.Cryptography;

/// <summary>
/// DES decryption <see cref="System.Security.Cryptography.ICryptoTransform"/>
/// backed by the <see cref="DesCore"/> implementation.
/// </summary>
internal sealed class DesDecryptor : DecryptorBase
{
	protected override void DecryptBlock()
	{
		if (BlockMode == CipherMode.CFB || BlockMode == CipherMode.OFB)
		{
			DesCore.o((ChainBuffer), Subkeys);
		}
		else
		{
			DesCore.s((ChainBuffer), Subkeys);
		}
	}

	internal DesDecryptor(byte[] key, byte[] iv, CipherMode cm, PaddingMode pm,
			int feedbackSize) : base(iv, 8, 8, cm, pm, feedbackSize)
	{
		Subkeys = new uint[32];
		DesCore.O(key, 0, Subkeys);
		ReuseAllowed = true;
		MultiBlockAllowed = true;
	}

	internal sealed class BlockState
	{
		internal int BlockIndex;
		internal int ByteCount;
		internal BufferStream Cipher;

		internal BlockState()
		{
		}
	}
}
}
