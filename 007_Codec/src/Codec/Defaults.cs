/*
 * Shared protocol constants (empty arrays, CR and LF strings and bytes, a blank-line header
 * terminator, a separator and a product version) are built once in the static constructor and
 * inherited by MessageBase and its subclasses. MessageBase adds per-message state, a shallow Clone
 * and overridable hooks whose base versions do nothing. The static constructor's assignment order
 * matters because some fields are derived from others.
 */
using System;
using System.Configuration;
using System.Security.Cryptography.X509Certificates;

namespace Codec
{
	internal class Defaults
	{
		// Static Fields
		#region Static Fields

		public static byte[] EmptyBytes;
		public static char[] EmptyChars;
		public static string CarriageReturn;
		public static string LineFeed;
		public static string HeaderSeparator;
		public static string CrLf;
		public static byte[] CarriageReturnByte;
		public static byte[] LineFeedByte;
		public static byte[] SpaceByte;
		public static byte[] TabByte;
		public static byte[] CrLfBytes;
		public static byte[] HeaderEndBytes;
		public static string Separator;
		public static byte[] SeparatorBytes;
		public static string ProductVersion;

		#endregion

		// Static Methods and Constructor
		#region Static Methods

		public static string GetSeparator()
		{
			return Converter.Ⴄ(239, 239) as string;
		}
		public static string GetProductVersion()
		{
			return string.Concat(ExceptionFormatter.Ⴃ(1743226103, 5, 0, 3), ChannelBase.Ⴓ<Version>(Texts.Ⴃ(506, 487), 106, 'Y'));
		}
		public static int GetMajorVersion()
		{
			return ConfigErrors.Ⴐ<OperatingSystem>(Labels.Ⴗ(501, 'Ʒ'), 'ì', '\u008F').Major;
		}

		#endregion

		// Static Constructor
		#region Static Constructor

		static Defaults()
		{
			Bootstrap.Ⴗ();
			EmptyBytes = new byte[0];
			EmptyChars = new char[0];
			CarriageReturn = Formatter.Ⴃ<object, object>(Resources.Ⴓ(1631142470, null, 2), '\r', 'ϊ', 'κ');
			LineFeed = Formatter.Ⴃ<object, object>(Resources.Ⴓ(1631142469, null, 1), '\n', '\u0382', 'ϲ');
			HeaderSeparator = Formatter.Ⴃ<object, object>(Resources.Ⴓ(1631142465, null, 5), ':', 'ϸ', 'Έ');
			// Built from the two fields above, so it must stay after their assignments; earlier,
			// both would still be null.
			CrLf = Formatter2.Ⴐ<string, string>(CarriageReturn, LineFeed, 829, 895);
			CarriageReturnByte = new byte[] { 13 };
			LineFeedByte = new byte[] { 10 };
			SpaceByte = new byte[] { 32 };
			TabByte = new byte[] { 9 };
			CrLfBytes = new byte[] { 13, 10 };
			// CR LF CR LF: a line end followed by an empty line, marking the end of a header
			// block.
			HeaderEndBytes = new byte[] { 13, 10, 13, 10 };
			Separator = GetSeparator();
			// Derived from Separator, so it must follow the assignment on the line above.
			SeparatorBytes = CodecHelper.StringToBytes(Separator);
			ProductVersion = GetProductVersion();
			// Any exception from the configuration lookup is swallowed so the static constructor
			// still completes; an escaping exception would raise TypeInitializationException and
			// leave Defaults and every derived type unusable.
			try
			{
				ConfigurationSettings.GetConfig(Resources.Ⴓ(1631142476, null, 8));
			}
			catch (Exception)
			{
			}
		}

		#endregion
	}

	internal abstract class MessageBase : Defaults, ICloneable
	{
		// Fields
		#region Fields

		internal string Name;
		internal byte[] Data;
		internal string Label;
		internal CredentialRecord Endpoint;
		internal bool IsActive;
		internal Checks PrimaryHeader;
		internal Checks SecondaryHeader;
		internal bool IsReady;

		#endregion

		// Methods
		#region Methods

		public virtual object Clone()
		{
			// Shallow copy: the clone shares the same Data array and Endpoint object with the
			// original.
			return MemberwiseClone();
		}
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public virtual string GetDescription()
		{
			// Base version returns null; subclasses may override to supply a description.
			return null;
		}
		public virtual void CopyFrom(MessageBase p)
		{
		}

		#endregion

		// Static
		#region Static

		internal static int GetCertificateVersion<T0>(T0 certificate, short n2, char ch) where T0 : X509Certificate2
		{
			return certificate.Version;
		}

		#endregion

		internal sealed class EventSink
		{
			internal nsoftware.core.IDataEvents Events;

			internal EventSink()
			{
			}
		}
	}
}
