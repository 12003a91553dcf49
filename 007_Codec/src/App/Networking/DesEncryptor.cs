namespace App.Networking
{
using System.Security.Cryptography;

/// <summary>
/// DES encryption <see cref="System.Security.Cryptography.ICryptoTransform"/>
/// backed by the <see cref="DesCore"/> implementation.
/// </summary>
internal sealed class DesEncryptor : EncryptorBase
{
	private uint[] keySchedule = new uint[32];

	protected override void EncryptBlock()
	{
		DesCore.o((ChainBuffer), keySchedule);
	}

	internal DesEncryptor(byte[] key, byte[] iv, CipherMode cm, PaddingMode pm,
			int feedbackSize) : base(iv, 8, 8, cm, pm, feedbackSize)
	{
		DesCore.O(key, 0, keySchedule);
		ReuseAllowed = true;
		MultiBlockAllowed = true;
	}

	internal sealed class CipherNames
	{
		internal string CipherName;
		internal string ModeName;

		internal CipherNames()
		{
		}
	}
}
}
