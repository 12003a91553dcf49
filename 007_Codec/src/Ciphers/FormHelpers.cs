using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace Ciphers
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal sealed class FormHelpers
	{
		internal sealed class HandleHolder
		{
			internal IEntryAccessor Accessor;
		}

		[StructLayout(LayoutKind.Auto)]
		internal struct HandleValue
		{
			internal IntPtr Pointer;
		}

		/// <summary>
		/// Layout is suspended only when key XOR check is 28, so a matching ResumeLayout must use
		/// the same condition.
		/// </summary>
		internal static void SuspendControlLayout<TControl>(TControl control, char key, short check) where TControl : Control
		{
			if ((key ^ check) - 28 == 0)
			{
				control.SuspendLayout();
			}
		}

		/// <summary>
		/// Returns null rather than the algorithm name unless key XOR check is 108.
		/// </summary>
		internal static string GetKeyAlgorithmName<TCertificate>(TCertificate certificate, short key, short check) where TCertificate : X509Certificate
		{
			if ((key ^ check) - 108 != 0)
			{
				return null;
			}
			return certificate.GetKeyAlgorithm();
		}
	}
}
