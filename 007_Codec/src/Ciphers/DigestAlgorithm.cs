/*
 * Sets up a sponge-based hash with 256-bit output and a 136-byte rate, and lets it be cloned
 * partway through a computation.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Ciphers
{
	internal sealed class DigestAlgorithm : SpongeHashAlgorithm
	{
		public DigestAlgorithm()
		{
			HashSizeValue = 256;
			RateInBytes = 136;
			try
			{
				GenericInvoker.Initialize<HashAlgorithm>(this, 153, '\u0095');
			}
			catch (Exception)
			{
			}
		}

		public override object CloneHash()
		{
			// The constructor gives the fresh instance the same sizes, then CopyStateTo carries
			// over the running state so the clone can be finished separately.
			DigestAlgorithm result = new DigestAlgorithm();
			CopyStateTo(result);
			return result;
		}

		internal static int IndexOfItem<T0, T1>(T1 list, T0 item, char seedA, char seedB) where T1 : ArrayList
		{
			// ArrayList.IndexOf returns -1 when the item is absent.
			return list.IndexOf(item);
		}

		internal static void SetItemText<T0, T1>(T0 item, T1 text, short seedA, short seedB) where T0 : ToolStripItem where T1 : class
		{
			// text must be a string or null; any other type throws InvalidCastException.
			item.Text = (string)(object)text;
		}
	}
}
