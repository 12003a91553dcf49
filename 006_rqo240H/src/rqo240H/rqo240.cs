/*
 * Defines exception types that turn numeric error codes into messages, plus price level and
 * purchase order records that keep their data in ordered field tables. ComponentException gets a
 * code and a message from any exception. QbxmlException converts external codes through
 * MapQuickBooksCode and finds text for a code through DefaultMessage. PriceLevel and PurchaseOrder
 * build their field tables in BuildFields, which their constructors call last, and the line
 * classes do the same in InitializeFields. Line lists turn each data string passed to AddItem into
 * a line object, and the owning record returns those lists through its getters.
 */
using System;

namespace rqo240H {
	
	/// <summary>
	/// GKD stores three strings given to its constructor, and only the third can be read, through
	/// M. Clone copies the object member by member, so a clone refers to the same three string
	/// instances, which are themselves immutable.
	/// </summary>
	internal sealed class GKD : ICloneable
	{
		
		/// <summary>
		/// Chains to the three-argument constructor with empty strings, so every field holds ""
		/// rather than null.
		/// </summary>
		public GKD() : 
				this("", "", "") {
		}
		
		private string third = "";

		private string first = "";

		private string second = "";
		
		/// <summary>
		/// The parameter order is not the field order: thirdPart goes to third, the value M
		/// returns. For example, new GKD("a", "b", "c").M() returns "c".
		/// </summary>
		public GKD(string firstPart, string secondPart, string thirdPart)
		{
			third = thirdPart;
			first = firstPart;
			second = secondPart;
		}
		
		public object Clone()
		{
			object clone = MemberwiseClone();
			return clone;
		}
		
		/// <summary>
		/// Returns the value passed as thirdPart, or "" after the parameterless constructor.
		/// </summary>
		public string M()
		{
			string result = third;
			return result;
		}
	}

	/// <summary>
	/// ComponentException carries an integer code next to the usual message. Its static helpers
	/// turn any exception into a message or a code. The constructors that take an inner exception
	/// use PickCode and PickMessage, so a wrapper takes on the wrapped exception's code and text.
	/// </summary>
	internal class ComponentException : Exception
	{
		
		/// <summary>
		/// For a TypeInitializationException the inner exception's message is appended after a CRLF
		/// line break. Every other type gives just its Message.
		/// </summary>
		public static string MessageOf(Exception exception)
		{
			string result;
			if (exception is System.TypeInitializationException)
			{
				result = exception.Message + "\r\n" + exception.InnerException.Message;
			}
			else
			{
				result = exception.Message;
			}
			return result;
		}
		
		/// <summary>
		/// Returns MessageOf, trimmed at both ends when trim is true. Only space, tab, CR and LF
		/// are trimmed; any other whitespace character is kept.
		/// </summary>
		public static string i(Exception exception, bool trim)
		{
			string text = ComponentException.MessageOf(exception);
			if (text != null && trim)
			{
				int num;
				// After this loop num is the index of the first character to keep, or text.Length
				// if every character is one of the four trimmed ones.
				for (num = 0; num <= text.Length - 1; num++)
				{
					if (text[num] != ' ' && text[num] != '\t' && text[num] != '\r' && text[num] != '\n')
					{
						break;
					}
				}
				int num2;
				// This loop scans back from the end and stops before passing num, so num2 ends one
				// below num when nothing is left to keep.
				for (num2 = text.Length - 1; num2 >= num; num2--)
				{
					if (text[num2] != ' ' && text[num2] != '\t' && text[num2] != '\r' && text[num2] != '\n')
					{
						break;
					}
				}
				// One test covers both empty and all-whitespace text. For "" num is 0 and num2 is
				// -1. For "  " num is 2 and num2 is 1. Both give "".
				if (num > num2)
				{
					text = "";
				}
				else
				{
					// Slice gets the first kept index and one past the last kept index. For "
					// abc\r\n" num is 2 and num2 is 4, so Slice gets 2 and 5, the span that covers
					// "abc".
					text = StringHelpers.Slice(text, num, num2 + 1);
				}
			}
			string result = text;
			return result;
		}
		
		/// <summary>
		/// Public entry to PickCode. A SocketException yields its ErrorCode, a ComponentException
		/// yields GetCode(), and an InvalidOperationException yields 700.
		/// </summary>
		public static int CodeOf(Exception exception)
		{
			int result = ComponentException.PickCode(exception);
			return result;
		}
		
		/// <summary>
		/// Picks a code for an exception: the stored code for ComponentException, the socket error code for
		/// SocketException, and 700 for anything else.
		/// </summary>
		private static int PickCode(Exception exception)
		{
			int result;
			if (exception is ComponentException)
			{
				// GetCode is virtual, so a subclass override decides the code that a wrapping
				// exception copies here.
				result = ((ComponentException)exception).GetCode();
			}
			else if (exception is System.Net.Sockets.SocketException)
			{
				result = ((System.Net.Sockets.SocketException)exception).ErrorCode;
			}
			else
			{
				result = 700;
			}
			return result;
		}
		
		/// <summary>
		/// Picks the message used when wrapping an exception. Messages from exceptions that are not
		/// ComponentException get a "System error: " prefix.
		/// </summary>
		private static string PickMessage(Exception exception)
		{
			string result;
			if (exception is ComponentException)
			{
				// GetErrorMessage is virtual, so a subclass can supply the text a wrapping
				// exception copies.
				result = ((ComponentException)exception).GetErrorMessage();
			}
			else
			{
				// An exception whose message is "Disk full" gives "System error: Disk full".
				result = "System error: " + ComponentException.MessageOf(exception);
			}
			return result;
		}
		
		/// <summary>
		/// Set only by the main constructor, and every other constructor chains to it. Each
		/// instance keeps the code it was built with, and that code is 0 when only a message was
		/// given.
		/// </summary>
		private int errorCode = 0;
		
		/// <summary>
		/// Message and inner go to the base Exception, and the code is stored on its own. inner may
		/// be null here, because the (int, string) overload passes null.
		/// </summary>
		public ComponentException(Exception inner, int code, string message) : 
				base(message, inner) {
			errorCode = code;
		}
		
		/// <summary>
		/// Chains with a null inner exception, so InnerException stays null.
		/// </summary>
		public ComponentException(int code, string message) : 
				this(null, code, message) {
		}
		
		/// <summary>
		/// A message without a code gets code 0, which DefaultMessage treats as "No error."
		/// </summary>
		public ComponentException(string message) : 
				this(0, message) {
		}
		
		/// <summary>
		/// Copies the code from the wrapped exception, so a non-ComponentException inner exception gets code 700.
		/// This calls PickCode on inner directly, so inner must be non-null.
		/// </summary>
		public ComponentException(Exception inner, string message) : 
				this(inner, ComponentException.PickCode(inner), message) {
		}
		
		/// <summary>
		/// Both code and message come from the wrapped exception. Wrapping an IOException with
		/// message "x" gives code 700 and message "System error: x". Wrapping a ComponentException
		/// with code 42 copies 42 and that exception's GetErrorMessage text.
		/// </summary>
		public ComponentException(Exception inner) : 
				this(inner, ComponentException.PickMessage(inner)) {
		}
		
		public virtual int GetCode()
		{
			int result = errorCode;
			return result;
		}
		
		/// <summary>
		/// Returns the base Exception message; PickMessage reads it through this virtual method,
		/// not through Message directly.
		/// </summary>
		public virtual string GetErrorMessage()
		{
			string result = Message;
			return result;
		}
	}

	/// <summary>
	/// QbxmlException adds two static lookups: MapQuickBooksCode turns an incoming numeric code
	/// into this component's code range, and DefaultMessage turns a code into text. V holds an
	/// optional detail string.
	/// </summary>
	internal sealed class QbxmlException : ComponentException
	{
		
		/// <summary>
		/// The range tests split the lookup into four groups: up to 2030, 2031 to 3090, 3091 to
		/// 3130, and above 3130. A code missing from its group's switch falls out to 899. For
		/// example, 2010 gives 652, 3175 gives 809, and 2500 reaches the second group, matches
		/// nothing and gives 899.
		/// </summary>
		internal static int MapQuickBooksCode(int code)
		{
			int result;
			int num = code;
			if (num <= 3130)
			{
				if (num <= 2030)
				{
					switch (num)
					{
					case 1000:
						result = 801;
						return result;
					case 1010:
						result = 802;
						return result;
					case 2000:
						result = 651;
						return result;
					case 2010:
						result = 652;
						return result;
					case 2020:
						result = 653;
						return result;
					case 2030:
						result = 654;
						return result;
					}
				}
				else if (num <= 3090)
				{
					switch (num)
					{
					case 2040:
						result = 655;
						return result;
					case 3000:
						result = 803;
						return result;
					case 3090:
						result = 804;
						return result;
					}
				}
				else
				{
					switch (num)
					{
					case 3100:
						result = 805;
						return result;
					case 3101:
						// This code maps into the 100 range rather than the 800 range used by its
						// neighbours. For example, 3101 gives 106, whose text in DefaultMessage is "Invalid
						// dollar amount."
						result = 106;
						return result;
					case 3120:
						result = 807;
						return result;
					case 3130:
						result = 808;
						return result;
					}
				}
			}
			else
			{
				switch (num)
				{
				// 3140 gives 808, the same result as 3130, so after mapping the two inputs give
				// the same code.
				case 3140:
					result = 808;
					return result;
				case 3170:
					result = 819;
					return result;
				case 3175:
					result = 809;
					return result;
				case 3180:
					result = 810;
					return result;
				case 3200:
					result = 811;
					return result;
				case 3205:
					result = 812;
					return result;
				case 3220:
					result = 813;
					return result;
				case 3231:
					result = 814;
					return result;
				case 3240:
					result = 815;
					return result;
				case 3250:
					result = 816;
					return result;
				case 3260:
					result = 817;
					return result;
				case 3280:
					result = 818;
					return result;
				}
			}
			// Reached for every input not listed above, including 0 and negative codes.
			result = 899;
			return result;
		}
		
		/// <summary>
		/// Maps a numeric error code to readable text. Codes 651 to 655 are the targets of MapQuickBooksCode for
		/// 2000 to 2040, so those two tables must change together.
		/// </summary>
		internal static string DefaultMessage(int code)
		{
			string result;
			int num = code;
			// The nested switches cover 0 and 101 to 110, then 201, 301 to 304, 401 to 403, 501,
			// 601 to 613 and 699, 701, 702, and last 651 to 655. Any other code gets "Unknown.",
			// including 752 and the 8xx and 899 results of MapQuickBooksCode.
			switch (num)
			{
			case 0:
				result = "No error.";
				break;
			case 101:
				result = "String too long.";
				break;
			case 102:
				result = "Tax identity must be in format ##-#######. (If working with the Canadian edition please set QBXMLVersion first.)";
				break;
			case 103:
				result = "Invalid date format.";
				break;
			case 104:
				result = "Invalid value for enumerated field.";
				break;
			case 105:
				result = "Invalid integer.";
				break;
			case 106:
				result = "Invalid dollar amount.";
				break;
			case 107:
				result = "Invalid boolean value (must be 'true' or 'false').";
				break;
			case 108:
				result = "Invalid number.";
				break;
			case 109:
				result = "Valid US address with City, State, Zip must be specified for 1099 Vendors.";
				break;
			case 110:
				result = "Bad string format.";
				break;
			default:
				switch (num)
				{
				case 201:
					result = "Required field unspecified.";
					break;
				default:
					switch (num)
					{
					case 301:
						result = "Array line count must be nonnegative.";
						break;
					case 302:
						result = "Array index out of bounds.";
						break;
					case 303:
						result = "Invalid field index.";
						break;
					case 304:
						result = "Unknown query field.";
						break;
					default:
						switch (num)
						{
						case 401:
							result = "Field not accessible as a special field.";
							break;
						case 402:
							result = "Write access attempted of readonly field.";
							break;
						case 403:
							result = "Read access attempted of writeonly field.";
							break;
						default:
							switch (num)
							{
							case 501:
								result = "Only one of BalanceMinimum and BalanceMaximum may be specified.";
								break;
							default:
								switch (num)
								{
								case 601:
									result = "Could not access QuickBooks.";
									break;
								case 602:
									result = "Could not open specified file.";
									break;
								case 603:
									result = "The version of QuickBooks currently being used is not supported.";
									break;
								case 604:
									result = "QuickBooks has not been installed properly.";
									break;
								case 605:
									result = "The specified file was of an incorrect version.";
									break;
								case 606:
									result = "Could not start QuickBooks. (Possible solution: If QuickBooks is not running you must specify a CompanyFile.)";
									break;
								case 607:
									result = "QuickBooks is open in a mode different than the one requested.";
									break;
								case 608:
									result = "QuickBooks cannot currently be accessed.";
									break;
								case 609:
									result = "An application name must be specified.";
									break;
								case 610:
									result = "A file name must be specified if one is not currently open in QuickBooks.";
									break;
								case 611:
									result = "Access denied.";
									break;
								case 612:
									result = "QuickBooks is busy and cannot open your application in the mode requested.";
									break;
								case 613:
									result = "A company file must be open for this operation.";
									break;
								case 699:
									result = "The connection to QuickBooks has failed for an unknown reason.";
									break;
								default:
									switch (num)
									{
									case 701:
										result = "QuickBooks does not have a record of the specified message.";
										break;
									default:
										if (num == 702)
										{
											result = "The object requested does not exist in QuickBooks.";
										}
										else
										{
											switch (num)
											{
											case 651:
												result = "Authentication failed.";
												break;
											case 652:
												result = "Access not authorized.";
												break;
											case 653:
												result = "Session authentication is required before connecting.";
												break;
											case 654:
												result = "Unsupported signon version.";
												break;
											case 655:
												result = "An internal QuickBooks Online error has occurred.";
												break;
											default:
												if (code == 0)
												{
													result = "No error.";
												}
												else
												{
													result = "Unknown.";
												}
												break;
											}
										}
										break;
									}
									break;
								}
								break;
							}
							break;
						}
						break;
					}
					break;
				}
				break;
			}
			return result;
		}
		
		/// <summary>
		/// Detail text from the three-argument constructor. The other constructors leave it as "".
		/// </summary>
		internal string V = "";
		
		/// <summary>
		/// Code 999 with "Unknown.", the same text DefaultMessage gives for 999.
		/// </summary>
		public QbxmlException() : 
				base(999, "Unknown.") {
		}
		
		public QbxmlException(int code, string message) : 
				base(code, message) {
		}
		
		public QbxmlException(int code, string message, string detail) : 
				base(code, message) {
			V = detail;
		}
		
		/// <summary>
		/// The message comes from DefaultMessage. QbxmlException(201) says "Required field
		/// unspecified.", while QbxmlException(752) says only "Unknown."; PriceLevel and
		/// PurchaseOrder pass their own text with 752.
		/// </summary>
		public QbxmlException(int code) : 
				base(code, QbxmlException.DefaultMessage(code)) {
		}
	}

	/// <summary>
	/// ExpenseLineList builds an ExpenseLine from each data string and returns lines by position
	/// through F.
	/// </summary>
	internal sealed class ExpenseLineList : LineList
	{
		
		internal ExpenseLineList(object owner, string name, string groupName, string xmlName, string groupXmlName, int kind, int addUsage, int modUsage) : 
				base(owner, name, groupName, xmlName, groupXmlName, kind, addUsage, modUsage)
		{
		}
		
		/// <summary>
		/// T is created on the first add. Until AddItem has run, T stays null and F returns null
		/// for every index.
		/// </summary>
		public override void AddItem(string data)
		{
			if (this.T == null)
			{
				this.T = new ItemList();
			}
			this.T.Add(new ExpenseLine(data));
		}
		
		/// <summary>
		/// Returns null rather than throwing when the list was never created or the index lies
		/// outside 0 to Count-1. With three lines, F(2) returns the last line, and F(3) or F(-1)
		/// returns null, so callers must check for null.
		/// </summary>
		public ExpenseLine F(int index)
		{
			ExpenseLine result;
			if (this.T == null)
			{
				result = null;
			}
			else if (index < 0 || index >= this.T.Count)
			{
				result = null;
			}
			else
			{
				result = (ExpenseLine) this.T[index];
			}
			return result;
		}
	}

	/// <summary>
	/// PriceLevelPerItemList builds a PriceLevelPerItem from each data string it is given.
	/// </summary>
	internal sealed class PriceLevelPerItemList : LineList
	{
		
		internal PriceLevelPerItemList(object owner, string name, string groupName, string xmlName, string groupXmlName, int kind, int addUsage, int modUsage) : 
				base(owner, name, groupName, xmlName, groupXmlName, kind, addUsage, modUsage)
		{
		}
		
		public override void AddItem(string data)
		{
			// Unlike ExpenseLineList, this assumes T already exists and does not create it.
			T.Add(new PriceLevelPerItem(data));
		}
	}
	
	/// <summary>
	/// PriceLevel holds ten fields in a fixed order, with getters and setters that forward to them.
	/// Its per-item price lines are kept in perItemList, and its version setting is guarded against
	/// values below 4.0.
	/// </summary>
	internal sealed class PriceLevel : QbListEntity
	{
		
		private StringField idField;

		private StringField timeCreatedField;

		private StringField timeModifiedField;

		private StringField editSequenceField;

		private StringField nameField;

		private BoolField isActiveField;

		private EnumField priceLevelTypeField;

		private StringField fixedPercentageField;

		private PriceLevelPerItemList perItemList;

		private ReferenceField currencyField;

		/// <summary>
		/// Index of the last registered field, 9 once BuildFields has run.
		/// </summary>
		private int lastIndex;
		
		internal override string GetObjectName()
		{
			string result = "PriceLevel";
			return result;
		}
		
		/// <summary>
		/// events is set only when owner is a PriceLevelEvents; any other owner leaves it unset.
		/// BuildFields runs last, so every field exists before a getter or setter can be used.
		/// </summary>
		public PriceLevel(object owner, object parent) : base(parent)
		{
			if (owner is PriceLevelEvents)
			{
				events = (PriceLevelEvents) owner;
			}
			BuildFields();
		}
		
		protected internal override void BuildFields()
		{
			// Sized for exactly the ten fields registered below.
			base.fields = new QbField[10];
			idField = new StringField(this, "", "Id", "ListID", 2, 0, 2);
			timeCreatedField = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
			timeModifiedField = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
			editSequenceField = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2);
			nameField = new StringField(this, "", "Name", "Name", 0, 1, 2);
			isActiveField = new BoolField(this, true, "IsActive", "IsActive", 1, 1, 2);
			priceLevelTypeField = new EnumField(this, 0, "PriceLevelType", "PriceLevelType", 2, 2, 0, 2);
			fixedPercentageField = new StringField(this, "", "FixedPercentage", "PriceLevelFixedPercentage", 1, 1, 2);
			perItemList = new PriceLevelPerItemList(this, "PriceLevelPerItem", "", "PriceLevelPerItemRet", "", 1, 1, 2);
			currencyField = new ReferenceField(this, "", "Currency", "CurrencyRef", 1, 1, 2);
			// Maps enum names to numbers: "" is 0, "FixedPercentage" is 1 and "PerItem" is 2.
			priceLevelTypeField.F("", 0);
			priceLevelTypeField.F("FixedPercentage", 1);
			priceLevelTypeField.F("PerItem", 2);
			currencyField.h("8.0");
			currencyField.Mark();
			// Each group of lines stores a field at the current fieldCount and then raises it by
			// one. The order of these lines sets each field's index, from idField at 0 to
			// currencyField at 9, and leaves fieldCount at 10.
			fieldCount = 0;
			QbField[] array = base.fields;
			int num;
			fieldCount = (num = fieldCount) + 1;
			array[num] = idField;
			QbField[] array2 = base.fields;
			fieldCount = (num = fieldCount) + 1;
			array2[num] = timeCreatedField;
			QbField[] array3 = base.fields;
			fieldCount = (num = fieldCount) + 1;
			array3[num] = timeModifiedField;
			QbField[] array4 = base.fields;
			fieldCount = (num = fieldCount) + 1;
			array4[num] = editSequenceField;
			QbField[] array5 = base.fields;
			fieldCount = (num = fieldCount) + 1;
			array5[num] = nameField;
			QbField[] array6 = base.fields;
			fieldCount = (num = fieldCount) + 1;
			array6[num] = isActiveField;
			QbField[] array7 = base.fields;
			fieldCount = (num = fieldCount) + 1;
			array7[num] = priceLevelTypeField;
			QbField[] array8 = base.fields;
			fieldCount = (num = fieldCount) + 1;
			array8[num] = fixedPercentageField;
			QbField[] array9 = base.fields;
			fieldCount = (num = fieldCount) + 1;
			array9[num] = perItemList;
			QbField[] array10 = base.fields;
			fieldCount = (num = fieldCount) + 1;
			array10[num] = currencyField;
			lastIndex = fieldCount - 1;
			// Sets version "4.0", which passes the override's check. BuildFields is called from
			// the constructor, so a new PriceLevel starts at 4.0.
			SetQbxmlVersion("4.0");
		}
		
		public override void SetQbxmlVersion(string version)
		{
			// Throws QbxmlException 752 for any version below 4.0. The component's version can therefore
			// never drop under 4.0.
			if (!QbxmlSession.IsVersionAtLeast(version, "4.0"))
			{
				throw new QbxmlException(752, "The PriceLevel component requires that QBXMLVersion be 4.0 or higher.");
			}
			base.SetQbxmlVersion(version);
		}
		
		public string GetId()
		{
			string result = idField.GetValue();
			return result;
		}
		
		public bool IsActive()
		{
			bool result = isActiveField.GetValue();
			return result;
		}
		
		public int GetPriceLevelType()
		{
			int result = priceLevelTypeField.GetValue();
			return result;
		}
		
		public string GetFixedPercentage()
		{
			string result = fixedPercentageField.GetValue();
			return result;
		}
		
		public string GetName()
		{
			string result = nameField.GetValue();
			return result;
		}
		
		public void SetActive(bool isActive)
		{
			isActiveField.ChangeValue(isActive);
		}
		
		/// <summary>
		/// Forwards the numeric type from the table above to priceLevelTypeField.p.
		/// </summary>
		public void M(int priceLevelType)
		{
			priceLevelTypeField.p(priceLevelType);
		}
		
		/// <summary>
		/// Clears every per-item line before storing the percentage, so setting a fixed percentage
		/// discards any per-item prices added earlier.
		/// </summary>
		public void A(string percentage)
		{
			perItemList.GetItems().Clear();
			fixedPercentageField.ChangeValue(percentage);
		}
		
		public void SetName(string name)
		{
			nameField.ChangeValue(name);
		}
		
		/// <summary>
		/// Returns the list from perItemList.GetItems(), the same accessor whose Clear A calls.
		/// </summary>
		public ItemList UfH()
		{
			ItemList result = perItemList.GetItems();
			return result;
		}
		
		/// <summary>
		/// For this object name it builds "&lt;/ListID&gt;&lt;/PriceLevelQueryRq&gt;", which closes
		/// the ID element and then the query request element.
		/// </summary>
		internal override string GetQueryEnd()
		{
			string result = "</ListID></" + GetObjectName() + "QueryRq>";
			return result;
		}
		
		/// <summary>
		/// Like GetQueryEnd but closes FullName, giving
		/// "&lt;/FullName&gt;&lt;/PriceLevelQueryRq&gt;".
		/// </summary>
		internal override string GetQueryByNameEnd()
		{
			string result = "</FullName></" + GetObjectName() + "QueryRq>";
			return result;
		}
		
		/// <summary>
		/// Hands the parser to perItemList.G and to no other field.
		/// </summary>
		protected internal override void ParseOtherElements(ExpandedXmlStreamParser item)
		{
			perItemList.G(item);
		}
	}

	/// <summary>
	/// PriceLevelPerItem is one per-item price line: an item reference plus either a fixed custom
	/// price or a percentage-based price. p and s keep the two kinds apart.
	/// </summary>
	internal sealed class PriceLevelPerItem : QbRefAggregateField, ICloneable
	{
		
		internal ReferenceField itemRef;

		internal AmountField customPrice;

		internal DecimalField customPricePercent;

		internal DecimalField adjustPercentage;

		internal EnumField adjustRelativeTo;
		
		/// <summary>
		/// Both constructors call V with the same arguments; the string form then loads the given
		/// text through SetText.
		/// </summary>
		public PriceLevelPerItem()
		{
			V("PriceLevelPerItem", 1, 1, 2);
		}
		
		public PriceLevelPerItem(string data)
		{
			V("PriceLevelPerItem", 1, 1, 2);
			SetText(data);
		}
		
		public object Clone()
		{
			object clone = MemberwiseClone();
			return clone;
		}
		
		public override string GetAddOpenTag()
		{
			string result = "<" + GetBaseName() + ">";
			return result;
		}
		
		public override string GetAddCloseTag()
		{
			string result = "</" + GetBaseName() + ">";
			return result;
		}
		
		/// <summary>
		/// Modify requests use the same open and close tags as add requests, because both mod
		/// methods return the add tags.
		/// </summary>
		public override string GetModOpenTag()
		{
			string result = GetAddOpenTag();
			return result;
		}
		
		public override string GetModCloseTag()
		{
			string result = GetAddCloseTag();
			return result;
		}
		
		/// <summary>
		/// Creates five fields and stores them in o in this order: itemRef 0, customPrice 1,
		/// customPricePercent 2, adjustPercentage 3 and adjustRelativeTo 4. fieldCount ends at 5.
		/// </summary>
		protected internal override void InitializeFields()
		{
			itemRef = new ReferenceField(null, "", "Item", "ItemRef", 1, 0, 2);
			customPrice = new AmountField(null, "", "CustomPrice", "CustomPrice", 1, 1, 2);
			customPricePercent = new DecimalField(null, "", "CustomPricePercent", "CustomPricePercent", 1, 1, 2);
			adjustPercentage = new DecimalField(null, "", "AdjustPercentage", "AdjustPercentage", 2, 1, 1);
			adjustRelativeTo = new EnumField(null, 0, "AdjustRelativeTo", "AdjustRelativeTo", 2, 1, 1, 3);
			// AdjustRelativeTo maps "" to 0, "StandardPrice" to 1, "Cost" to 2 and
			// "CurrentCustomPrice" to 3. p and s pass 0, the "" entry.
			adjustRelativeTo.F("", 0);
			adjustRelativeTo.F("StandardPrice", 1);
			adjustRelativeTo.F("Cost", 2);
			adjustRelativeTo.F("CurrentCustomPrice", 3);
			fieldCount = 0;
			((QbFieldGroup)this).o = new QbField[5];
			QbField[] array = ((QbFieldGroup)this).o;
			int num;
			fieldCount = (num = fieldCount) + 1;
			array[num] = itemRef;
			QbField[] array2 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array2[num] = customPrice;
			QbField[] array3 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array3[num] = customPricePercent;
			QbField[] array4 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array4[num] = adjustPercentage;
			QbField[] array5 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array5[num] = adjustRelativeTo;
		}
		
		public override string RenderWithOwner(object context)
		{
			// Each per-item line must have either CustomPrice or CustomPricePercent set before it
			// is written out. Otherwise it throws QbxmlException 201.
			if (!customPrice.HasValue() && !customPricePercent.HasValue())
			{
				throw new QbxmlException(201, "You must set either the CustomPrice or CustomPricePercent for each PriceLevel item.");
			}
			string result = base.RenderWithOwner(context);
			return result;
		}
		
		/// <summary>
		/// Returns the item reference's full name; GetItemId returns its list ID.
		/// </summary>
		public string i()
		{
			string result = itemRef.GetFullName();
			return result;
		}
		
		public string GetItemId()
		{
			string result = itemRef.GetListId();
			return result;
		}
		
		public string GetCustomPrice()
		{
			string result = customPrice.GetValue();
			return result;
		}
		
		public string GetCustomPricePercent()
		{
			string result = customPricePercent.GetValue();
			return result;
		}
		
		public void SetItemId(string value)
		{
			itemRef.SetListId(value);
		}
		
		public void SetItemName(string value)
		{
			itemRef.SetFullName(value);
		}
		
		/// <summary>
		/// price must not be null, because its Length is read. A non-empty price passes "" to
		/// customPricePercent and adjustPercentage and 0 to adjustRelativeTo. An empty price
		/// changes only customPrice and leaves any percentage already set.
		/// </summary>
		public void p(string price)
		{
			customPrice.A(price);
			if (price.Length != 0)
			{
				adjustPercentage.h("");
				adjustRelativeTo.p(0);
				customPricePercent.h("");
			}
		}
		
		/// <summary>
		/// Unlike p, s passes "" to adjustPercentage and customPrice and 0 to adjustRelativeTo
		/// whatever percent holds, even when percent is empty.
		/// </summary>
		public void s(string percent)
		{
			customPricePercent.h(percent);
			adjustPercentage.h("");
			adjustRelativeTo.p(0);
			customPrice.A("");
		}
	}
	
	/// <summary>
	/// PurchaseOrderLineList builds a PurchaseOrderLine from each data string and adds it to T; it
	/// does not create T.
	/// </summary>
	internal sealed class PurchaseOrderLineList : PricedItemLineList
	{
		
		internal PurchaseOrderLineList(object owner, string name, string groupName, string xmlName, string groupXmlName, int kind, int addUsage, int modUsage) : 
				base(owner, name, groupName, xmlName, groupXmlName, kind, addUsage, modUsage)
		{
		}
		
		public override void AddItem(string data)
		{
			T.Add(new PurchaseOrderLine(data));
		}
	}

	/// <summary>
	/// PurchaseOrder fills 36 field slots by fixed index and keeps its lines in purchaseOrderLines
	/// at slot 30. Config sends the line-level names to a single PurchaseOrderLine and passes
	/// everything else to the base class.
	/// </summary>
	internal sealed class PurchaseOrder : LineTransactionBase
	{
		
		internal StringField txnId;

		internal NumberField txnNumber;

		internal StringField timeCreated;

		internal StringField timeModified;

		internal StringField editSequence;

		internal ReferenceField vendorRef;

		internal ReferenceField shipToEntityRef;

		internal StringField refNumber;

		internal DateField txnDate;

		internal DateField expectedDate;

		internal DateField dueDate;

		internal AddressField shipAddress;

		internal AddressField vendorAddress;

		internal ReferenceField shipMethodRef;

		internal AmountField totalAmount;

		internal StringField memo;

		internal StringField vendorMsg;

		internal BoolField isToBePrinted;

		internal ReferenceField termsRef;

		internal StringField fob;

		internal ReferenceField classRef;

		internal PurchaseOrderLineList purchaseOrderLines;

		internal BoolFlagField isManuallyClosed;

		internal BoolField isFullyReceived;

		internal BoolField isToBeEmailed;

		internal BoolField isTaxIncluded;

		internal StringField other1;

		internal StringField other2;

		internal ReferenceField salesTaxCodeRef;

		internal ReferenceField currencyRef;
		
		internal override string GetObjectName()
		{
			string result = "PurchaseOrder";
			return result;
		}
		
		/// <summary>
		/// Returns -1, an index outside 0 to 35, while GetItemLinesIndex returns 30, the slot that
		/// holds purchaseOrderLines.
		/// </summary>
		internal override int GetAccountLinesIndex()
		{
			int result = -1;
			return result;
		}
		
		internal override int GetItemLinesIndex()
		{
			int result = 30;
			return result;
		}
		
		protected internal override void BuildFields()
		{
			base.fields = new QbField[36];
			// The array is filled by explicit index below rather than in sequence, so fieldCount is set
			// to 36 up front. Every slot from 0 to 35 is assigned exactly once.
			fieldCount = 36;
			// The fields are created in an order unlike their slot order. Only the index
			// assignments further down decide where each field sits.
			txnId = new StringField(this, "", "Id", "TxnID", 2, 0, 2);
			txnNumber = new NumberField(this, 0, "TransactionNumber", "TxnNumber", 2, 2, 0);
			vendorRef = new ReferenceField(this, "", "Vendor", "VendorRef", 1, 1, 2);
			shipToEntityRef = new ReferenceField(this, "", "ShipTo", "ShipToEntityRef", 1, 1, 2);
			refNumber = new StringField(this, "", "RefNumber", "RefNumber", 1, 1, 2, 20);
			txnDate = new DateField(this, "", "TransactionDate", "TxnDate", 1, 1, 2);
			expectedDate = new DateField(this, "", "ExpectedDate", "ExpectedDate", 1, 1, 2);
			dueDate = new DateField(this, "", "DueDate", "DueDate", 1, 1, 2);
			purchaseOrderLines = new PurchaseOrderLineList(this, "PurchaseOrderLine", "PurchaseOrderLineGroup", "PurchaseOrderLineRet", "PurchaseOrderLineGroupRet", 0, 1, 2);
			shipAddress = new AddressField(this, "", "ShippingAddress", "ShipAddress", 1, 1, 2);
			vendorAddress = new AddressField(this, "", "VendorAddress", "VendorAddress", 1, 1, 2);
			shipMethodRef = new ReferenceField(this, "", "ShipMethod", "ShipMethodRef", 1, 1, 2);
			totalAmount = new AmountField(this, "", "TotalAmount", "TotalAmount", 2, 2, 0);
			memo = new StringField(this, "", "Memo", "Memo", 1, 1, 2, 4095);
			vendorMsg = new StringField(this, "", "VendorMessage", "VendorMsg", 1, 1, 2, 99);
			isToBePrinted = new BoolField(this, true, "IsToBePrinted", "IsToBePrinted", 1, 1, 2);
			termsRef = new ReferenceField(this, "", "Terms", "TermsRef", 1, 1, 2);
			timeCreated = new StringField(this, "", "TimeCreated", "TimeCreated", 2, 2, 0);
			timeModified = new StringField(this, "", "TimeModified", "TimeModified", 2, 2, 0);
			editSequence = new StringField(this, "", "EditSequence", "EditSequence", 2, 0, 2, 16);
			fob = new StringField(this, "", "FOB", "FOB", 1, 1, 2, 13);
			classRef = new ReferenceField(this, "", "Class", "ClassRef", 1, 1, 2);
			// linkedTxns is a base-class member; it is created here and placed in slot 31.
			linkedTxns = new LinkedTxnList(this, "LinkedTxnList", "", "LinkedTxn", "", 2, 2, 0);
			base.tax1Total = new AmountField(this, "", "Tax1Total", "Tax1Total", 1, 1, 2);
			base.tax2Total = new AmountField(this, "", "Tax2Total", "Tax2Total", 1, 1, 2);
			// fbb and V both carry the name "ExchangeRate", one as a StringField and one as a
			// DecimalField. Below, fbb gets "CA2.0" and a maximum version of "CA3.0", V gets
			// "8.0", and they sit in slots 34 and 29.
			fbb = new StringField(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
			t = new ReferenceField(this, "", "Template", "TemplateRef", 1, 1, 2);
			isManuallyClosed = new BoolFlagField(this, 0, "IsManuallyClosed", "IsManuallyClosed", 2, 1, 2);
			isFullyReceived = new BoolField(this, false, "IsFullyReceived", "IsFullyReceived", 2, 2, 0);
			isToBeEmailed = new BoolField(this, false, "IsToBeEmailed", "IsToBeEmailed", 1, 1, 2);
			isTaxIncluded = new BoolField(this, false, "IsTaxIncluded", "IsTaxIncluded", 1, 1, 2);
			salesTaxCodeRef = new ReferenceField(this, "", "SalesTaxCode", "SalesTaxCodeRef", 1, 1, 2);
			((TransactionBase)this).V = new DecimalField(this, "", "ExchangeRate", "ExchangeRate", 1, 1, 2);
			other1 = new StringField(this, "", "Other1", "Other1", 1, 1, 2);
			other2 = new StringField(this, "", "Other2", "Other2", 1, 1, 2);
			currencyRef = new ReferenceField(this, "", "Currency", "CurrencyRef", 2, 2, 0);
			// tax1Total, tax2Total and fbb each get "CA2.0" through h and are then given a maximum
			// version of "CA3.0" by SetMaxVersion.
			base.tax1Total.h("CA2.0");
			base.tax2Total.h("CA2.0");
			fbb.h("CA2.0");
			t.h("3.0");
			((QbField)((TransactionBase)this).V).h("8.0");
			// other1, other2, isToBeEmailed, isTaxIncluded and salesTaxCodeRef each get "6.0"
			// through h.
			other1.h("6.0");
			other2.h("6.0");
			isToBeEmailed.h("6.0");
			isTaxIncluded.h("6.0");
			salesTaxCodeRef.h("6.0");
			((QbField)base.tax1Total).SetMaxVersion("CA3.0");
			((QbField)base.tax2Total).SetMaxVersion("CA3.0");
			fbb.SetMaxVersion("CA3.0");
			// currencyRef gets "8.0" and Mark, the same two calls PriceLevel makes on its currency
			// field.
			currencyRef.h("8.0");
			currencyRef.Mark();
			// Slots 0 to 3 hold the ID, the two timestamps and the edit sequence. The remaining
			// slots up to 35 are set in no particular order below.
			base.fields[0] = txnId;
			base.fields[4] = txnNumber;
			base.fields[5] = vendorRef;
			base.fields[7] = shipToEntityRef;
			base.fields[10] = refNumber;
			base.fields[9] = txnDate;
			base.fields[15] = expectedDate;
			base.fields[14] = dueDate;
			// Slot 30 holds the line list, matching the value 30 returned by GetItemLinesIndex.
			base.fields[30] = purchaseOrderLines;
			base.fields[12] = shipAddress;
			base.fields[11] = vendorAddress;
			base.fields[16] = shipMethodRef;
			base.fields[19] = totalAmount;
			base.fields[20] = currencyRef;
			base.fields[21] = memo;
			base.fields[22] = vendorMsg;
			base.fields[23] = isToBePrinted;
			base.fields[13] = termsRef;
			base.fields[1] = timeCreated;
			base.fields[2] = timeModified;
			base.fields[3] = editSequence;
			base.fields[17] = fob;
			base.fields[6] = classRef;
			base.fields[31] = linkedTxns;
			base.fields[32] = base.tax1Total;
			base.fields[33] = base.tax2Total;
			base.fields[34] = fbb;
			base.fields[8] = t;
			base.fields[18] = isManuallyClosed;
			base.fields[24] = isToBeEmailed;
			base.fields[25] = isTaxIncluded;
			base.fields[26] = salesTaxCodeRef;
			base.fields[27] = other1;
			base.fields[28] = other2;
			base.fields[29] = ((TransactionBase)this).V;
			base.fields[35] = isFullyReceived;
		}
		
		/// <summary>
		/// As in PriceLevel, events is set only when owner is a PurchaseOrderEvents, and
		/// BuildFields runs last so the fields exist before use.
		/// </summary>
		public PurchaseOrder(object owner, object parent) : base(parent)
		{
			if (owner is PurchaseOrderEvents)
			{
				events = (PurchaseOrderEvents) owner;
			}
			BuildFields();
		}
		
		public string GetTxnId()
		{
			string result = txnId.GetValue();
			return result;
		}
		
		public string GetVendorName()
		{
			string result = vendorRef.GetFullName();
			return result;
		}
		
		public string GetVendorId()
		{
			string result = vendorRef.GetListId();
			return result;
		}
		
		public string GetShipToEntityName()
		{
			string result = shipToEntityRef.GetFullName();
			return result;
		}
		
		public string GetShipToEntityId()
		{
			string result = shipToEntityRef.GetListId();
			return result;
		}
		
		public string GetRefNumber()
		{
			string result = refNumber.GetValue();
			return result;
		}
		
		public string F()
		{
			string result = txnDate.GetValue();
			return result;
		}
		
		public string GetExpectedDate()
		{
			string result = expectedDate.GetValue();
			return result;
		}
		
		public string GetDueDate()
		{
			string result = dueDate.GetValue();
			return result;
		}
		
		public string b()
		{
			string result = shipAddress.z();
			return result;
		}
		
		public string Q()
		{
			string result = vendorAddress.z();
			return result;
		}
		
		public string GetShipMethodName()
		{
			string result = shipMethodRef.GetFullName();
			return result;
		}
		
		public string GetShipMethodId()
		{
			string result = shipMethodRef.GetListId();
			return result;
		}
		
		public string GetTotalAmount()
		{
			string result = totalAmount.GetValue();
			return result;
		}
		
		public string GetMemo()
		{
			string result = memo.GetValue();
			return result;
		}
		
		public string GetVendorMsg()
		{
			string result = vendorMsg.GetValue();
			return result;
		}
		
		public bool IsToBePrinted()
		{
			bool result = isToBePrinted.GetValue();
			return result;
		}
		
		public string GetTermsName()
		{
			string result = termsRef.GetFullName();
			return result;
		}
		
		public string GetTermsId()
		{
			string result = termsRef.GetListId();
			return result;
		}
		
		/// <summary>
		/// Returns the BoolFlagField's state as an int, not a bool, the same kind SetManuallyClosed
		/// takes.
		/// </summary>
		public int GetIsManuallyClosed()
		{
			int result = isManuallyClosed.GetState();
			return result;
		}
		
		/// <summary>
		/// Overrides the base getter and returns the items of the line list in slot 30.
		/// </summary>
		public override ItemList UfP()
		{
			ItemList result = purchaseOrderLines.GetItems();
			return result;
		}
		
		/// <summary>
		/// Returns the items of linkedTxns, the list in slot 31.
		/// </summary>
		public ItemList uP()
		{
			ItemList result = linkedTxns.GetItems();
			return result;
		}
		
		public bool IsFullyReceived()
		{
			bool result = isFullyReceived.GetValue();
			return result;
		}
		
		public string GetOther1()
		{
			string result = other1.GetValue();
			return result;
		}
		
		public string GetOther2()
		{
			string result = other2.GetValue();
			return result;
		}
		
		public void SetVendorName(string value)
		{
			vendorRef.SetFullName(value);
		}
		
		public void SetVendorId(string value)
		{
			vendorRef.SetListId(value);
		}
		
		public void SetShipToEntityName(string value)
		{
			shipToEntityRef.SetFullName(value);
		}
		
		public void SetShipToEntityId(string value)
		{
			shipToEntityRef.SetListId(value);
		}
		
		public void SetRefNumber(string value)
		{
			refNumber.ChangeValue(value);
		}
		
		public void SetTxnDate(string value)
		{
			txnDate.ChangeValue(value);
		}
		
		public void SetExpectedDate(string value)
		{
			expectedDate.ChangeValue(value);
		}
		
		public void SetDueDate(string value)
		{
			dueDate.ChangeValue(value);
		}
		
		public void qM(string value)
		{
			shipAddress.ii(value);
		}
		
		public void qV(string value)
		{
			vendorAddress.ii(value);
		}
		
		public void SetShipMethodName(string value)
		{
			shipMethodRef.SetFullName(value);
		}
		
		public void SetShipMethodId(string value)
		{
			shipMethodRef.SetListId(value);
		}
		
		public void SetMemo(string value)
		{
			memo.ChangeValue(value);
		}
		
		public void SetVendorMsg(string value)
		{
			vendorMsg.ChangeValue(value);
		}
		
		public void SetToBePrinted(bool value)
		{
			isToBePrinted.ChangeValue(value);
		}
		
		public void SetTermsName(string value)
		{
			termsRef.SetFullName(value);
		}
		
		public void SetTermsId(string value)
		{
			termsRef.SetListId(value);
		}
		
		public void SetManuallyClosed(int value)
		{
			isManuallyClosed.SetState(value);
		}
		
		/// <summary>
		/// SN and Sy write through V on other1 and other2, while most other setters here call
		/// ChangeValue.
		/// </summary>
		public void SN(string value)
		{
			other1.V(value);
		}
		
		public void Sy(string value)
		{
			other2.V(value);
		}
		
		/// <summary>
		/// Modifying a purchase order requires QBXMLVersion 2.1 or higher and throws QbxmlException 752
		/// otherwise.
		/// </summary>
		protected internal override void CheckUpdateSupported()
		{
			if (!((QbxmlSession)this).IsVersionAtLeast("2.1"))
			{
				throw new QbxmlException(752, "QBXMLVersion must be 2.1 or higher to modify Purchase Orders.");
			}
		}
		
		/// <summary>
		/// Handles four line-level names by indexing into purchaseOrderLines with
		/// request.GetIndex(). Reads return the value as a string and writes return "". Writes to
		/// IsPrintItemsInGroup or TotalAmount fail their IsRead test and, like every other name, go
		/// to base.Config.
		/// </summary>
		protected internal override string Config(ConfigLine request)
		{
			string result;
			if (request.IsNamed("LineItems.InventorySiteLocationId"))
			{
				int index = request.GetIndex();
				if (request.IsRead())
				{
					result = ((PurchaseOrderLine) purchaseOrderLines.GetItems()[index]).GetInventorySiteLocationId();
				}
				else
				{
					((ItemLine) purchaseOrderLines.GetItems()[index]).D(request.GetValue());
					result = "";
				}
			}
			else if (request.IsNamed("LineItems.InventorySiteLocationName"))
			{
				int index2 = request.GetIndex();
				if (request.IsRead())
				{
					result = ((PurchaseOrderLine) purchaseOrderLines.GetItems()[index2]).GetInventorySiteLocationName();
				}
				else
				{
					((PurchaseOrderLine) purchaseOrderLines.GetItems()[index2]).p(request.GetValue());
					result = "";
				}
			}
			else if (request.IsRead() && request.IsNamed("LineItems.IsPrintItemsInGroup"))
			{
				// string.Concat on a bool gives "True" or "False", with a capital first letter.
				result = string.Concat(((PurchaseOrderLine) purchaseOrderLines.GetItems()[request.GetIndex()]).IsPrintItemsInGroup());
			}
			else if (request.IsRead() && request.IsNamed("LineItems.TotalAmount"))
			{
				result = ((PurchaseOrderLine) purchaseOrderLines.GetItems()[request.GetIndex()]).GetTotalAmount();
			}
			else
			{
				result = base.Config(request);
			}
			return result;
		}
	}

	/// <summary>
	/// PurchaseOrderLine adds five fields to PricedItemLine and arranges all 22 fields in its own
	/// order in InitializeFields.
	/// </summary>
	internal sealed class PurchaseOrderLine : PricedItemLine
	{
		
		private BoolFlagField isManuallyClosedField;

		private StringField partNumberField;

		private DecimalField receivedQuantityField;

		private BoolField isPrintItemsInGroupField;

		private AmountField totalAmountField;
		
		public PurchaseOrderLine()
		{
			V("PurchaseOrderLine", 1, 1, 2);
		}
		
		/// <summary>
		/// Besides loading the text through SetText, the raw data string is also stored in W.
		/// </summary>
		public PurchaseOrderLine(string data)
		{
			V("PurchaseOrderLine", 1, 1, 2);
			SetText(data);
			((QbAggregateField)this).W = data;
		}
		
		/// <summary>
		/// The base fields are created first, and this list then orders all 22 fields. That order
		/// sets their index positions, and fieldCount ends at 22.
		/// </summary>
		protected internal override void InitializeFields()
		{
			base.InitializeFields();
			isManuallyClosedField = new BoolFlagField(null, 0, "IsManuallyClosed", "IsManuallyClosed", 2, 1, 2);
			partNumberField = new StringField(null, "", "PartNumber", "ManufacturerPartNumber", 1, 1, 2);
			receivedQuantityField = new DecimalField(null, "", "ReceivedQuantity", "ReceivedQuantity", 2, 2, 0);
			totalAmountField = new AmountField(null, "", "TotalAmount", "TotalAmount", 1, 1, 0);
			isPrintItemsInGroupField = new BoolField(null, false, "IsPrintItemsInGroup", "IsPrintItemsInGroup", 1, 1, 0);
			// partNumberField is the only new field here given a version through h, "7.0".
			partNumberField.h("7.0");
			fieldCount = 0;
			((QbFieldGroup)this).o = new QbField[22];
			QbField[] array = ((QbFieldGroup)this).o;
			int num;
			fieldCount = (num = fieldCount) + 1;
			array[num] = lineId;
			QbField[] array2 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array2[num] = ((ItemLine)this).itemRef;
			QbField[] array3 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array3[num] = ((QbRefAggregateField)this).o;
			QbField[] array4 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array4[num] = partNumberField;
			QbField[] array5 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array5[num] = desc;
			QbField[] array6 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array6[num] = quantity;
			QbField[] array7 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array7[num] = ((QbRefAggregateField)this).W;
			QbField[] array8 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array8[num] = overrideUOMSetRef;
			QbField[] array9 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array9[num] = isPrintItemsInGroupField;
			QbField[] array10 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array10[num] = totalAmountField;
			QbField[] array11 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array11[num] = rate;
			QbField[] array12 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array12[num] = classRef;
			QbField[] array13 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array13[num] = amount;
			QbField[] array14 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array14[num] = ((ItemLine)this).inventorySiteLocationRef;
			QbField[] array15 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array15[num] = ((ItemLine)this).customerRef;
			QbField[] array16 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array16[num] = far;
			QbField[] array17 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array17[num] = salesTaxCodeRef;
			QbField[] array18 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array18[num] = receivedQuantityField;
			QbField[] array19 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array19[num] = isManuallyClosedField;
			QbField[] array20 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array20[num] = overrideItemAccountRef;
			QbField[] array21 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array21[num] = other1;
			QbField[] array22 = ((QbFieldGroup)this).o;
			fieldCount = (num = fieldCount) + 1;
			array22[num] = other2;
		}
		
		public string GetPartNumber()
		{
			string result = partNumberField.GetValue();
			return result;
		}
		
		public int GetIsManuallyClosed()
		{
			int result = isManuallyClosedField.GetState();
			return result;
		}
		
		public string GetReceivedQuantity()
		{
			string result = receivedQuantityField.GetValue();
			return result;
		}
		
		public bool IsPrintItemsInGroup()
		{
			bool result = isPrintItemsInGroupField.GetValue();
			return result;
		}
		
		public string GetTotalAmount()
		{
			string result = totalAmountField.GetValue();
			return result;
		}
		
		/// <summary>
		/// A and M both call io before they change their field.
		/// </summary>
		public void A(string partNumber)
		{
			io();
			partNumberField.V(partNumber);
		}
		
		/// <summary>
		/// Takes the state as an int, the same kind GetIsManuallyClosed returns.
		/// </summary>
		public void M(int isManuallyClosed)
		{
			io();
			isManuallyClosedField.SetState(isManuallyClosed);
		}
	}
}
