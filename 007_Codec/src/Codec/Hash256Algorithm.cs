/*
 * Configures a WideHash512 for a 256-bit digest with a 136-byte rate, and swallows any exception
 * from TripleStage.InitializeHash so construction still completes.
 */
using System;
using System.Security.Cryptography;
using System.Windows.Forms;
using nsoftware.ZenviRio;

namespace Codec
{
	internal sealed class Hash256Algorithm : WideHash512
	{
		internal sealed class Entry
		{
			internal string Label;

			internal long Length;

			internal Entry()
			{
			}
		}

		public Hash256Algorithm()
		{
			HashSizeValue = 256;
			rateBytes = 136;
			try
			{
				TripleStage.InitializeHash<HashAlgorithm>(this, '(', 56);
			}
			catch (Exception)
			{
			}
		}

		public override object CloneAlgorithm()
		{
			// The clone runs the full constructor first, then CopyStateTo overwrites its state
			// with this instance's.
			Hash256Algorithm clone = new Hash256Algorithm();
			CopyStateTo(clone);
			return clone;
		}

		static Hash256Algorithm()
		{
			EditUser.EnsureInitialized();
		}

		internal static void ApplyPadding<T0>(T0 control, Padding padding, short marker1, char marker2) where T0 : Control
		{
			control.Margin = padding;
		}
	}
}
