/*
 * Configures a WideHash512 for a 384-bit digest with a 104-byte rate, and ignores any failure of
 * TripleStage.InitializeHash.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using nsoftware.ZenviRio;

namespace Codec
{
	internal sealed class Hash384Algorithm : WideHash512
	{
		public Hash384Algorithm()
		{
			HashSizeValue = 384;
			rateBytes = 104;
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
			Hash384Algorithm clone = new Hash384Algorithm();
			CopyStateTo(clone);
			return clone;
		}

		static Hash384Algorithm()
		{
			EditUser.EnsureInitialized();
		}

		internal static int IndexOfItem<T0, T1>(T0 list, T1 item, short marker1, short marker2) where T0 : ArrayList
		{
			// Matches by Equals and returns -1 when the item is absent; a value-type item is boxed
			// before the search.
			return list.IndexOf((object)item);
		}
	}
}
