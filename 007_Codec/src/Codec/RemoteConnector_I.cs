/*
 * Defines an abstract block read/write contract with one concrete implementation that passes each
 * call straight to ByteCopier. It also holds small static helpers that act on Windows Forms
 * objects or certificates only when two integer arguments XOR to a fixed value; otherwise they do
 * nothing or return a fallback.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Resources;
using System.Security.Cryptography.X509Certificates;


namespace Codec {
	internal abstract class BlockTransform {
		public abstract void WriteBlock(long position, byte[] buffer, int offset, int count);
		public abstract long ReadBlock(byte[] buffer, int offset, int count);
		protected BlockTransform() {
		}
		internal static void EnableStyles(int keyA, int keyB) {
			// Visual styles are enabled only when the XOR is 2, for example keyA 5 with keyB 7;
			// any other pair leaves application styling unchanged.
			if ((keyA ^ keyB) == 2) {
				System.Windows.Forms.Application.EnableVisualStyles();
			}
		}
		internal static void ConfigureLabel<TLabel>(TLabel label, bool useMnemonic, short keyA, char keyB) where TLabel : System.Windows.Forms.Label {
			if ((keyB ^ keyA) == 9) {
				label.UseMnemonic = useMnemonic;
			}
		}
		internal sealed class ClientState {
			internal TextPair Reader;
			internal int Position;
			internal char Delimiter;
			internal char Quote;
			internal TextBuilder HeaderBuffer;
			internal TextBuilder BodyBuffer;
			internal TextBuilder TrailerBuffer;
			internal string ServerName;
			internal string Prefix;
			internal bool IsSecure;
			internal bool IsConnected;
			internal bool IsClosed;
			internal string Message;
			internal bool IsEnabled;
			internal bool IsReady;
			internal int Timeout;
			internal nsoftware.core.IXmlpEvents Events;
			internal bool IsDisposed;
			internal ClientState() {
			}
		}
	}
	internal sealed class DataTransform : BlockTransform {
		public override void WriteBlock(long position, byte[] buffer, int offset, int count) {
			ByteCopier.Write(position, buffer, offset, count);
		}
		public override long ReadBlock(byte[] buffer, int offset, int count) {
			long read = ByteCopier.Read(buffer, offset, count);
			return read;
		}
		public DataTransform() {
		}
		/// <summary>
		/// The static constructor runs before the first instance or static member of DataTransform
		/// is used, so EditUser initialization always precedes any WriteBlock or ReadBlock call.
		/// </summary>
		static DataTransform() {
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}
		internal static int ComputeWordSize(char keyA, char keyB) {
			// Returns the platform pointer size, 4 or 8 bytes, only when the keys XOR to 87; every
			// other pair yields 1.
			if ((keyA ^ keyB) == 87) {
				return System.IntPtr.Size;
			}
			return 1;
		}
		internal static long ClampRange(long value, long limit, int keyA, int keyB) {
			// When the keys match, the result is the smaller of value and limit, so 120 with a
			// limit of 100 gives 100; otherwise limit is returned unchanged.
			if ((keyB ^ keyA) == 94) {
				return System.Math.Min(value, limit);
			}
			return limit;
		}
		internal static System.Security.Cryptography.X509Certificates.PublicKey ExtractPublicKey<TCertificate>(TCertificate certificate, int keyA, short keyB) where TCertificate : System.Security.Cryptography.X509Certificates.X509Certificate2 {
			if ((keyA ^ keyB) == 67) {
				return certificate.PublicKey;
			}
			return null;
		}
	}
}
