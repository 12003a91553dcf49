/*
 * Sets a 224-bit digest and a 144-byte rate on a WideHash512, then runs TripleStage.InitializeHash
 * and drops any exception it throws, so that call never makes construction fail.
 */
using System;
using System.Security.Cryptography;
using nsoftware.ZenviRio;

namespace Codec
{
	internal sealed class Hash224Algorithm : WideHash512
	{
		public Hash224Algorithm()
		{
			HashSizeValue = 224;
			rateBytes = 144;
			try
			{
				TripleStage.InitializeHash<HashAlgorithm>(this, '\u03dd', 973);
			}
			catch (Exception)
			{
			}
		}

		public override object CloneAlgorithm()
		{
			Hash224Algorithm clone = new Hash224Algorithm();
			CopyStateTo(clone);
			return clone;
		}

		static Hash224Algorithm()
		{
			EditUser.EnsureInitialized();
		}
	}
}
