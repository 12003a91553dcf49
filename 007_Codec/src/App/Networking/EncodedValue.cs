/*
 * Carries one encoder's output bytes with the pending length that BerCodec.WriteEncoded and
 * BuildEncodedValue pass between codecs.
 */
using System;
using System.Runtime.InteropServices;

namespace App.Networking
{
	internal sealed class EncodedValue
	{
		[StructLayout(LayoutKind.Auto)]
		internal struct SequenceFrame
		{
			internal int[] Items;

			internal int Index;
		}

		internal byte[] Content;

		internal int PendingLength = 0;

		public EncodedValue()
		{
		}
	}
}
