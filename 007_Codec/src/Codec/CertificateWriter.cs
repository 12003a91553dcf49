/*
 * Writes a list whose items must all be CertificateDecoder elements, placing them one after
 * another under tag Level (49). CreateChild supplies a new CertificateDecoder for each child the
 * base type creates.
 */
using System.Reflection;

namespace Codec
{
	internal sealed class CertificateWriter : ProtocolHandlerBase
	{
		public CertificateWriter()
		{
			Level = 49;
		}

		public override void WriteTo(ByteCursor e)
		{
			ByteCursor cursor = new ByteCursor();
			for (int num = 0; num < Items.GetCount(); num++)
			{
				if (!(Items.GetItem(num) is CertificateDecoder))
				{
					// Items written before the bad one went only into the local cursor, so nothing
					// reaches e.
					throw new CodedException(222, LoginInfo.DecodeString(1162234461, 2, 'q'));
				}
				((CertificateDecoder)Items.GetItem(num)).WriteTo(cursor);
			}
			cursor.SetTag(Level);
			e.WriteElement(cursor.BuildEncoded());
		}

		protected internal override StreamDecoder CreateChild()
		{
			return new CertificateDecoder();
		}

		static CertificateWriter()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		internal static string[] GetResourceNames<T0>(T0 e, char p, char a) where T0 : Assembly
		{
			return e.GetManifestResourceNames();
		}

		internal static bool TryParseFlag<T0>(T0 e, ref bool p, int a, short by) where T0 : class
		{
			// If e is not a string the cast throws. A null string makes TryParse return false.
			return bool.TryParse((string)(object)e, out p);
		}
	}
}
