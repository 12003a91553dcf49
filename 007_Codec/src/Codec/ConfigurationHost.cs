/*
 * Wraps a certificate form whose descriptor is a DataRecord. The constructor passes true to the
 * base form and stores the record through AttachSettings, and Descriptor reads it back. Static
 * generic helpers return a symmetric algorithm's KeySize or a certificate's GetPublicKey result,
 * or set a ToolStripItem's Size. Nested CallState and Slot only hold fields for callers.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using nsoftware.core;
namespace Codec
{
	internal sealed class ConfigurationHost : CertificateForm
	{
		public ConfigurationHost(DataRecord e) : base(true)
		{
			this.AttachSettings(e);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public DataRecord Descriptor()
		{
			ISelfDescriptor self = this.GetDescriptor();
			// The as cast gives null instead of throwing when the stored descriptor is some other
			// ISelfDescriptor.
			DataRecord result = self as DataRecord;
			return result;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void AttachSettings(DataRecord e)
		{
			this.SetDescriptor(e);
		}

		internal static int GetKeySize<T0>(T0 algorithm, char marker, short seed) where T0 : SymmetricAlgorithm
		{
			return algorithm.KeySize;
		}

		internal static byte[] GetPublicKeyBytes<T0>(T0 certificate, char marker, short seed) where T0 : X509Certificate
		{
			return certificate.GetPublicKey();
		}

		internal static void SetItemSize<T0>(T0 item, Size size, int marker, short seed) where T0 : ToolStripItem
		{
			item.Size = size;
		}

		internal sealed class CallState
		{
			internal ConnectionContext Context;

			internal object Payload;

			internal string Message;

			internal int Code;

			internal string[] Names;

			internal EventHandler Changed;
		}

		[StructLayout(LayoutKind.Auto)]
		internal struct Slot
		{
			internal int Value;
		}
	}
}
