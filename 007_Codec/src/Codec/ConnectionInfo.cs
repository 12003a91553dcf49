using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Codec
{
	internal sealed class ConnectionInfo : DataItemBase {
		internal string Host;
		internal string UserName;
		internal string Password;
		internal string Domain;

		public ConnectionInfo(string host, string userName, string password, string domain) {
			Host = host;
			UserName = userName;
			Password = password;
			Domain = domain;
		}

		public ConnectionInfo() {
			Host = StringPool.Ⴅ(22, 1902181541, 8);
			UserName = StringPool.Ⴅ(11, 1902181550, 3);
			Password = StringPool.Ⴅ(12, 1902181550, 3);
			Domain = StringPool.Ⴅ(20, 1902181547, 6);
		}

		public string GetHost() => Host;

		public string GetPassword() => Password;

		public string GetDomain() => Domain;

		/// <summary>
		/// With a separator past index zero, the whole value must equal Password, separator, Host;
		/// otherwise it must equal Host exactly. A separator at index zero counts as absent. Throws
		/// on a null value.
		/// </summary>
		public bool MatchesHost(string value) {
			string separator = Checker.Ⴅ(null, 915544906, 4);
			if (value.IndexOf(separator) <= 0)
				return value.Equals(Host);
			return value == string.Concat(Password, separator, Host);
		}

		/// <summary>
		/// A string is matched as an address; two connections are equal when UserName and Host
		/// match, ignoring Password and Domain.
		/// </summary>
		public override bool Equals(object obj) {
			if (obj is string)
				return MatchesHost((string)obj);
			if (!(obj is ConnectionInfo))
				return base.Equals(obj);
			ConnectionInfo other = (ConnectionInfo)obj;
			if (UserName != other.UserName)
				return false;
			return Host == other.Host;
		}

		/// <summary>
		/// Uses the base hash even though Equals compares fields, so equal connections may hash
		/// differently.
		/// </summary>
		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public override string ToString() {
			TextBuilder builder = new TextBuilder();
			if (Password.Length > 0)
				builder.AppendText(string.Concat(Password, Checker.Ⴅ(null, 915544911, 1)));
			// The domain is quoted with a single quote when the picked character appears past its
			// first position, else with a double quote.
			char quote = Domain.IndexOf(CharPicker.Ⴃ(null, 6, 'Ô', 1841366136)) > 0 ? '\'' : '"';
			builder.AppendText(string.Concat(new object[] {
				Host,
				NativeStrings.DecodeString(6, 818730316, typeof(nsoftware.ZenviRio.MornitorService)),
				quote,
				Domain,
				quote
			}));
			return builder.ToString();
		}

		/// <summary>
		/// Shallow copy; the string fields are shared.
		/// </summary>
		public override object Clone() {
			return MemberwiseClone();
		}

		static ConnectionInfo() {
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		/// <summary>
		/// Returns the key only when the two chars XOR to 63, otherwise null.
		/// </summary>
		internal static byte[] GetKeyBytes<T0>(T0 algorithm, char key1, char key2) where T0 : SymmetricAlgorithm {
			if ((key2 ^ key1) != 63)
				return null;
			return algorithm.Key;
		}

		internal static EndPoint GetLocalEndPoint<T0>(T0 socket, short key1, short key2) where T0 : Socket {
			if ((key2 ^ key1) != 49)
				return null;
			return socket.LocalEndPoint;
		}

		internal static void SetEditMode<T0>(T0 grid, DataGridViewEditMode mode, int key1, short key2) where T0 : DataGridView {
			if ((key2 ^ key1) == 90)
				grid.EditMode = mode;
		}
	}
}
