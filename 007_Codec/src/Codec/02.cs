/*
 * Splits text into name:value entries, tags each as a numeric kind on TokenItem children of an
 * ItemReader, and builds a prefixed string back from parsed items. It also holds key material as
 * eight big-number links, from which a session builds a public object, a private object or both.
 * SessionBase stores the results in Handler and Owner and picks a factory by provider.
 * ConnectionSession checks which links are set, fills in any missing derived links, and asks that
 * factory for the objects.
 */
using System;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

#pragma warning disable 1591

namespace Codec
{
	  sealed class CipherHelper
	  {
		 public static int Revision = 0;

		 /// <summary>
		 /// Each entry must hold a colon after at least one name character, and its name must match
		 /// one of five accepted names. The entry's text after the first colon becomes the item's
		 /// Text. Two other known names and any unknown name throw ProtocolException, so one bad
		 /// entry fails the whole call.
		 /// </summary>
		 public static ItemReader ParseEntries(string text)
	  {
			ItemReader result = new ItemReader();
			string[] parts = (string[])CodecHelper.SplitDefault(text, ErrorFactory.Decode(4, 1004558175, typeof(ErrorRecord)));
			for (int index = 0; index < parts.Length; index++)
			{
				 string entry = parts[index];
				 int colon = TextSearch.IndexOf<string>(entry, ':', 224, 207);
				 // A colon at index 0 means an empty name, and -1 means no colon at all; both are
				 // rejected here.
				 if (colon <= 0 || colon >= entry.Length)
				 {
						throw new ProtocolException(nsoftware.core.GenCertDlg.Decode(988549984, 19, 2));
				 }

				 string name = ResourceLocator.NormalizeName<string>(CodecHelper.SubstringRange(entry, 0, colon), 11, 98) as string;
				 TokenItem item = new TokenItem();
				 item.Text = CodecHelper.SubstringFrom(entry, colon + 1) as string;

				 int kind;
				 if (ItemReader.Matches<string, string>(name, FormatTable.Decode(typeof(Platform), 732808093, 2, '\u009D'), 332, 376))
				 {
						kind = 1;
				 }
				 else if (ItemReader.Matches<string, string>(name, ByteArrayStream.Decode(1654760081, null, 4), 860, 872))
				 {
						kind = 6;
				 }
				 else if (ItemReader.Matches<string, string>(name, ExceptionFormatter.Decode(1743226986, 10, 8, 3), 473, 493))
				 {
						kind = 2;
				 }
				 else if (ItemReader.Matches<string, string>(name, ErrorFactory.Decode(3, 1004558827, typeof(NameTable)), 843, 895))
				 {
						kind = 8;
				 }
				 else if (ItemReader.Matches<string, string>(name, Resources.Decode(1631144106, null, 0), 71, 115))
				 {
						kind = 7;
				 }
				 else if (ItemReader.Matches<string, string>(name, ExceptionFormatter.Decode(1743226984, 4, 4, 7), 429, 409))
				 {
						throw new ProtocolException(Formatter2.Join<string, string>(name, Config.Decode(1542654697, null, 2, typeof(MessageTable)), 478, 412));
				 }
				 else if (ItemReader.Matches<string, string>(name, ListHandle.Decode(30, 415822445, 4, typeof(DataTypeThree)), 618, 606))
				 {
						throw new ProtocolException(string.Concat(name, Config.Decode(1542654698, null, 1, typeof(SpanReader))));
				 }
				 else
				 {
						throw new ProtocolException(Formatter2.Join<string, string>(name, Config.Decode(1542654701, null, 6, typeof(AttributeTable)), 894, 828));
				 }

				 // The kind is combined with bit 128 before storing, e.g. kind 6 is stored as 134.
				 item.SetMark(kind | 128);
				 result.AddChild(item);
			}

			return result;
	  }

		 /// <summary>
		 /// Parses the bytes into items and joins them, putting a separator before every item once
		 /// the result is non-empty. Each item gets a prefix chosen by its Kind, followed by its
		 /// Text. Items with null Text are skipped and add no separator. An unknown kind throws.
		 /// </summary>
		 public static string DecodeName(byte[] data)
	  {
			ItemReader reader = new ItemReader();
			reader.Parse(data);
			string result = Resources.Decode(1631142471, null, 3);
			for (int index = 0; index < reader.GetChildCount(); index++)
			{
				 TokenItem item = (TokenItem)reader.GetChild(index);
				 if (item.Text == null)
				 {
						continue;
				 }

				 if (result.Length > 0)
				 {
						result = Formatter2.Join<string, string>(result, ErrorFactory.Decode(2, 1004558169, typeof(ArgumentTypes.Entry)), 371, 305);
				 }

				 switch (item.Kind)
				 {
						// Kind 3 is accepted here although ParseEntries never assigns it.
						case 1:
							 result = Formatter2.Join<string, string>(result, FormatTable.Decode(typeof(RecordModel), 732808086, 1, '¹'), 800, 866);
							 break;
						case 2:
							 result = Formatter2.Join<string, string>(result, ExceptionFormatter.Decode(1743226897, 14, 3, 9), 923, 985);
							 break;
						case 3:
							 result = Formatter2.Join<string, string>(result, nsoftware.core.GenCertDlg.Decode(988550017, 10, 3), 566, 628);
							 break;
						case 6:
							 result = Formatter2.Join<string, string>(result, nsoftware.ZenviRio.UIBinder.Decode(1397092705, typeof(nsoftware.core.AboutBox), 7), 704, 642);
							 break;
						case 7:
							 result = Formatter2.Join<string, string>(result, Resources.Decode(1631144099, null, 6), 12, 78);
							 break;
						case 8:
							 result = Formatter2.Join<string, string>(result, nsoftware.core.GenCertDlg.Decode(988550024, 16, 3), 297, 363);
							 break;
						default:
							 throw new ProtocolException(Labels2.Decode(null, 806255045, 4, null));
				 }

				 result = string.Concat(result, item.Text);
			}

			return result;
	  }
	  }

	  abstract class SessionBase
	  {
			/// <summary>
			/// Returns null unless check XOR key equals 85; only then does it read the option from
			/// the socket.
			/// </summary>
			internal static object ReadSocketOption<T0>(T0 socket, System.Net.Sockets.SocketOptionLevel level, System.Net.Sockets.SocketOptionName name, short check, char key) where T0 : System.Net.Sockets.Socket
	  {
			if (((check ^ key) - 85) != 0)
			{
				 return null;
			}

			return socket.GetSocketOption(level, name);
	  }

		/// <summary>
		/// Returns default(DateTime) unless check XOR key equals 29; otherwise returns the value
		/// converted to UTC.
		/// </summary>
		internal static System.DateTime ToUniversalDate(ref System.DateTime value, short check, int key)
	  {
			if (((check ^ key) - 29) != 0)
			{
				 return default(System.DateTime);
			}

			return value.ToUniversalTime();
	  }

		public abstract int GetCount();
		public RecordParent CreateHandler()
	  {
			return Handler;
	  }

		public RecordChild GetOwner()
	  {
			return Owner;
	  }

		public int GetStatus()
	  {
			return State;
	  }

		/// <summary>
		/// A null or empty provider falls back to the algorithm-only lookup, so only a non-empty
		/// provider name selects a specific provider.
		/// </summary>
		protected internal static ExceptionFormatter ResolveEntry(string algorithm, string provider)
	  {
			ExceptionFormatter factory;
			if (provider != null)
			{
				 if (provider.Length <= 0)
				 {
						factory = ExceptionFormatter.GetInstance(algorithm);
				 }
				 else
				 {
						factory = ExceptionFormatter.GetInstance(algorithm, provider);
				 }
			}
			else
			{
				 factory = ExceptionFormatter.GetInstance(algorithm);
			}

			return factory;
	  }

		protected SessionBase()
	  {
	  }
	   /// <summary>
	   /// Runs Bootstrap.Initialize once, before any SessionBase member or subclass is first used.
	   /// </summary>
	   static SessionBase()
	  {
			Bootstrap.Initialize();
	  }


		protected internal RecordParent Handler = null;
		protected internal RecordChild Owner = null;
		protected internal int State = 0;
	  }

	  abstract class ConnectionSession : SessionBase
	  {
			internal static int[] Offsets;
		 protected internal DataSection FirstLink = null;

		 protected internal DataSection SecondLink = null;

		 protected internal DataSection ThirdLink = null;

		 protected internal DataSection FourthLink = null;

		 protected internal DataSection FifthLink = null;

		 protected internal DataSection SixthLink = null;

		 protected internal DataSection SeventhLink = null;

		 protected internal DataSection EighthLink = null;

		 protected internal ConnectionSession() : base()
	  {
			State = 1;
	  }

		 /// <summary>
		 /// FirstLink is required, together with SecondLink or ThirdLink. SecondLink yields Owner
		 /// through GeneratePublic. ThirdLink yields Handler through GeneratePrivate. Any failure
		 /// inside the try, including from the factory, is replaced by ProtocolException code 280,
		 /// and the original exception is dropped.
		 /// </summary>
		 protected internal void InitializeLinks(string provider)
	  {
			object factory = null;
			if (FirstLink == null)
			{
				 throw new ProtocolException(280, Labels2.Decode(null, 806253824, 2, null));
			}

			if (SecondLink == null && ThirdLink == null)
			{
				 throw new ProtocolException(280, ListHandle.Decode(27, 415821963, 4, typeof(KeyTable)));
			}

			try
			{
				 factory = SessionBase.ResolveEntry(nsoftware.core.GenCertDlg.Decode(988551880, 26, 0), provider);
				 if (SecondLink != null)
				 {
						Owner = ((ExceptionFormatter) factory).GeneratePublic(new PublicKeySpec(FirstLink, SecondLink));
				 }

				 if (ThirdLink != null)
				 {
						// The eight-value form is used only when SecondLink, FourthLink and
						// FifthLink are all set. Otherwise Handler is built from FirstLink and
						// ThirdLink alone.
						if (SecondLink != null && FourthLink != null && FifthLink != null)
						{
							 if (SixthLink == null)
							 {
									// Derived as ThirdLink mod (FourthLink − 1), e.g. 7 mod (5 −
									// 1) = 3. A value that is already set is kept.
									SixthLink = ThirdLink.Mod(FourthLink.Subtract(DataSection.One));
							 }

							 if (SeventhLink == null)
							 {
									SeventhLink = ThirdLink.Mod(FifthLink.Subtract(DataSection.One));
							 }

							 if (EighthLink == null)
							 {
									// The inverse of FifthLink modulo FourthLink, e.g. FifthLink 3
									// and FourthLink 5 give 2, since 3 × 2 = 6 ≡ 1 (mod 5).
									EighthLink = FifthLink.ModInverse(FourthLink);
							 }

							 Handler = ((ExceptionFormatter) factory).GeneratePrivate(new ErrorFactory(FirstLink, SecondLink, ThirdLink, FourthLink, FifthLink, SixthLink, SeventhLink, EighthLink));
						}
						else
						{
							 Handler = ((ExceptionFormatter) factory).GeneratePrivate(new LinkChainPair(FirstLink, ThirdLink));
						}
				 }
			}
			catch (System.Exception)
			{
				 throw new ProtocolException(280, ByteArrayStream.Decode(1654763205, null, 4));
			}
	  }

		 /// <summary>
		 /// Reports the bit length of FirstLink, or 0 before FirstLink is set, e.g. a FirstLink of
		 /// 255 gives 8.
		 /// </summary>
		 public override int GetCount()
	  {
			return FirstLink != null ? FirstLink.BitLength() : 0;
	  }

	 }
}
