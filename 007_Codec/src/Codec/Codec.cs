/*
 * LoaderBase chooses a concrete loader from a protocol string, and that loader resolves request
 * arguments into entries and handles. ChainedPair is one such argument and holds two numbers. The
 * static helpers make a socket or grid call only when two key characters match.
 */
namespace Codec
{
	using System;
	using System.Net.Sockets;
	using System.Windows.Forms;

	internal abstract class LoaderBase {
		public abstract IEntryInfo ResolveToken(IRequestArgs args);

		public abstract Handle ResolveHandle(IRequestArgs args);

		public static LoaderBase Load(string protocol)
		{
			return Create(protocol, null);
		}

		/// <summary>
		/// The two tests run in order, and the first one that succeeds picks MessageFactory or
		/// EntryFactory, passing it the identifier. If neither succeeds, an Exception is thrown
		/// with the identifier appended to its message; a null identifier, as from Load, appends
		/// nothing.
		/// </summary>
		public static LoaderBase Create(string protocol, string identifier)
		{
			if (nsoftware.core.AboutBox.Ⴓ(protocol, NativeStrings.DecodeString(2, 818730684, typeof(PayloadDecoder2)), '\u01BB', 433))
			{
				return new MessageFactory(identifier);
			}
			if (nsoftware.core.AboutBox.Ⴓ(protocol, CertificateSaveDialog.Ⴅ(30, 1902182068, 5), '\u03D7', 989))
			{
				return new EntryFactory(identifier);
			}
			throw new Exception(LoginInfo.DecodeString(1162232086, 0, '\u00C5') + identifier);
		}

		protected string Identifier = null;
		protected LoaderBase(string identifier)
		{
			Identifier = identifier;
		}

		static LoaderBase()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		/// <summary>
		/// Sets the option only when first XOR last is 73, for example 'I' (73) with '\0' (0). Any
		/// other pair leaves the socket unchanged.
		/// </summary>
		internal static void ApplySocketOption<TSocket>(TSocket socket, SocketOptionLevel level, SocketOptionName name, int value, char first, char last) where TSocket : Socket
		{
			if ((last ^ first) == 73)
			{
				socket.SetSocketOption(level, name, value);
			}
		}

		internal static DataGridViewColumnCollection GetColumns<TGrid>(TGrid grid, char first, char last) where TGrid : DataGridView
		{
			if ((first ^ last) == 91)
			{
				return grid.Columns;
			}
			return null;
		}

		internal sealed class KeyTable {
			internal uint[] Values;
		}
	}

	internal sealed class ChainedPair : IRequestArgs {
		private BigNumber first = null;
		private BigNumber second = null;

		public ChainedPair(BigNumber first, BigNumber second) {
			this.first = first;
			this.second = second;
		}
 
		public BigNumber GetFirst() {
			return first;
		}
 
		public BigNumber GetSecond() {
			return second;
		}
	}
}
