/*
 * Holds typed values for single qbXML elements and small element groups. Each field keeps a
 * current value beside the value it started with, reads text through SetText, returns text through
 * GetText and writes its own element through ToXml. ChangeValue, gc and SetState also call
 * SetModified, while SetText never marks a field modified, so values loaded from text do not count
 * as changes. HasValue decides whether a field has something to send. CreditCardInfoField and
 * AdditionalContactRef combine it with the usage from GetUsage to reject missing required fields
 * and to choose which child elements to write.
 */
using System;

namespace rqo240H
{
	/// <summary>
	/// Text field whose HasValue is true only while the current text differs from the text it was
	/// built with, so a field set back to its default counts as empty. V is the one path that
	/// stores text, and subclasses override it to validate; both ChangeValue and this class's
	/// SetText go through it.
	/// </summary>
	internal class StringField : QbField
	{
		protected internal string currentValue;
		/// <summary>
		/// Baseline for HasValue, set by the constructors and otherwise only read, through e.
		/// </summary>
		protected internal string originalValue;
		/// <summary>
		/// Zero means no limit, because V applies the length check only when this is non-zero.
		/// </summary>
		protected internal int maxLength;
		/// <summary>
		/// When true, ToXml writes the element even for an empty value; the value-taking
		/// constructors start it at true.
		/// </summary>
		internal bool alwaysWrite;
		/// <summary>
		/// Leaves every field at its default: null strings, maxLength 0 and alwaysWrite false.
		/// </summary>
		internal StringField()
		{
		}
		internal StringField(object owner, string defaultValue, string elementName, string propertyName, int fieldType, int requirement, int access) : base(owner, elementName, propertyName, fieldType, requirement, access)
		{
			this.currentValue = defaultValue;
			this.originalValue = defaultValue;
			this.maxLength = 0;
			this.alwaysWrite = true;
		}
		internal StringField(object owner, string defaultValue, string elementName, string propertyName, int fieldType, int requirement, int access, int maxLength) : base(owner, elementName, propertyName, fieldType, requirement, access)
		{
			this.currentValue = defaultValue;
			this.originalValue = defaultValue;
			this.maxLength = maxLength;
			this.alwaysWrite = true;
		}
		/// <summary>
		/// Null becomes the empty string. A non-zero maxLength caps the length only when
		/// IsMaxLengthEnforced returns true.
		/// </summary>
		internal virtual void V(string value)
		{
			bool flag = value == null;
			if (flag)
			{
				this.currentValue = "";
			}
			else
			{
				flag = this.IsMaxLengthEnforced();
				if (!flag)
				{
					this.currentValue = value;
				}
				else
				{
					// With maxLength 5, "abcdefg" has length 7 and takes this branch. Text of five
					// characters or fewer, or of any length when maxLength is 0, is stored whole.
					flag = value.Length > this.maxLength && this.maxLength != 0;
					if (flag)
					{
						// The shortened text is kept as the current value before error 101 is
						// thrown, so a caller that catches the error still sees a changed field.
						this.currentValue = StringHelpers.Slice(value, 0, this.maxLength);
						throw new QbxmlException(101, "String " + value + " too long. Maximum length: " + this.maxLength);
					}
					this.currentValue = value;
				}
			}
		}
		/// <summary>
		/// SetModified runs before V, so the field stays marked modified even when V throws.
		/// </summary>
		internal void ChangeValue(string value)
		{
			this.SetModified(true);
			this.V(value);
		}
		/// <summary>
		/// Goes through the virtual V, so a subclass's validation also applies to text read from
		/// XML; unlike ChangeValue, it leaves the modified flag alone.
		/// </summary>
		internal override void SetText(string value)
		{
			this.V(value);
		}
		internal string GetValue()
		{
			string result = this.currentValue;
			return result;
		}
		internal override string GetText()
		{
			string result = this.currentValue;
			return result;
		}
		internal string e()
		{
			string result = this.originalValue;
			return result;
		}
		/// <summary>
		/// Uses string equality, so with a default of "" any non-empty value counts, and setting
		/// the field back to "" empties it again.
		/// </summary>
		internal override bool HasValue()
		{
			bool result = !this.currentValue.Equals(this.originalValue);
			return result;
		}
		/// <summary>
		/// An empty value is written as an empty element only while alwaysWrite is true; otherwise
		/// nothing is emitted. The value passes through ExpandedXmlStreamParser.b before it goes
		/// between the tags.
		/// </summary>
		internal override string ToXml()
		{
			bool flag = this.IsAlwaysWritten() || this.currentValue.Length != 0;
			string result;
			if (flag)
			{
				result = string.Concat(new string[]
				{
					"<",
					this.GetXmlName(),
					">",
					ExpandedXmlStreamParser.b(this.currentValue),
					"</",
					this.GetXmlName(),
					">"
				});
			}
			else
			{
				result = "";
			}
			return result;
		}
		public bool IsAlwaysWritten()
		{
			bool result = this.alwaysWrite;
			return result;
		}
		public void SetAlwaysWritten(bool value)
		{
			this.alwaysWrite = value;
		}
	}
	/// <summary>
	/// Emits the current value with no surrounding element and without the
	/// ExpandedXmlStreamParser.b step, so the stored text reaches the output exactly as it was set.
	/// </summary>
	internal sealed class RawStringField : StringField
	{
		internal RawStringField(object owner, string defaultValue, string elementName, string propertyName, int fieldType, int requirement, int access) : base(owner, defaultValue, elementName, propertyName, fieldType, requirement, access)
		{
		}
		internal override string ToXml()
		{
			bool flag = this.IsAlwaysWritten() || this.currentValue.Length != 0;
			string result;
			if (flag)
			{
				result = this.currentValue;
			}
			else
			{
				result = "";
			}
			return result;
		}
	}
	/// <summary>
	/// Tax ID field whose V enforces a fixed digit-and-dash layout only for sessions older than 6.0
	/// that have no regional version; in every other case the text is just trimmed.
	/// </summary>
	internal sealed class TaxIdField : StringField
	{
		internal TaxIdField(object owner, string defaultValue, string elementName, string propertyName, int fieldType, int requirement, int access) : base(owner, defaultValue, elementName, propertyName, fieldType, requirement, access)
		{
			this.maxLength = 0;
		}
		/// <summary>
		/// Stores parsed text directly and skips the format checks in V, so values read from XML
		/// are never rejected here; a null text is stored as null.
		/// </summary>
		internal override void SetText(string value)
		{
			this.currentValue = value;
		}
		/// <summary>
		/// Null fails with error 102 before any version check.
		/// </summary>
		internal override void V(string value)
		{
			bool flag = value == null;
			if (flag)
			{
				throw new QbxmlException(102);
			}
			// For a regional version, or for a session at 6.0 or later, any text is accepted once
			// trimmed.
			flag = this.HasRegionalVersion();
			if (flag)
			{
				this.currentValue = value.Trim();
			}
			else
			{
				flag = ((QbxmlSession)this.V()).IsVersionAtLeast("6.0");
				if (flag)
				{
					this.currentValue = value.Trim();
				}
				else
				{
					// Assigning the original value again skips every check, so the default passes
					// even if it matches neither layout.
					flag = value.Equals(this.originalValue);
					if (!flag)
					{
						bool valid = true;
						string text = value.Trim();
						// Trimmed text shorter than ten characters fails here at once. Lengths
						// other than 10 or 11 fall through with valid false and fail below.
						flag = (text.Length < 10);
						if (flag)
						{
							throw new QbxmlException(102);
						}
						// First layout: ten characters with a dash at index 2 and digits
						// elsewhere, as in "12-3456789".
						flag = (text.Length == 10);
						if (flag)
						{
							for (int i = 0; i < 10; i++)
							{
								flag = (i == 2);
								if (flag)
								{
									valid = (valid && text[2] == '-');
								}
								else
								{
									valid = (valid && text[i] >= '0' && text[i] <= '9');
								}
							}
						}
						else
						{
							valid = false;
						}
						flag = !valid;
						if (flag)
						{
							// Second layout, tried only when the first fails: eleven characters
							// with dashes at indexes 3 and 6, as in "123-45-6789".
							flag = (text.Length == 11);
							if (flag)
							{
								valid = true;
								for (int i = 0; i < 11; i++)
								{
									flag = (i == 3 || i == 6);
									if (flag)
									{
										valid = (valid && text[i] == '-');
									}
									else
									{
										valid = (valid && text[i] >= '0' && text[i] <= '9');
									}
								}
							}
						}
						flag = !valid;
						if (flag)
						{
							throw new QbxmlException(102);
						}
					}
					// The checks ran on the trimmed copy, but the text as passed in is what is
					// stored.
					this.currentValue = value;
				}
			}
		}
	}
	/// <summary>
	/// Date field that accepts month-first dates with slashes or early dashes, reorders them to
	/// year-month-day and then requires the YYYY-MM-DD shape.
	/// </summary>
	internal sealed class DateField : StringField
	{
		/// <summary>
		/// An empty original value means a later "" passes V without validation.
		/// </summary>
		internal DateField()
		{
			this.originalValue = "";
		}
		internal DateField(object owner, string defaultValue, string elementName, string propertyName, int fieldType, int requirement, int access) : base(owner, defaultValue, elementName, propertyName, fieldType, requirement, access)
		{
			this.maxLength = 0;
		}
		/// <summary>
		/// Reorders month-day-year into year-month-day, padding a one-digit month or day with "0"
		/// and prefixing a two-digit year with "20". For "1/5/24", first is 1 and second is 3, so
		/// month and day each get a leading zero. Three characters remain from second to the end,
		/// so the year gets "20".
		/// </summary>
		private string Reorder(string value, char separator)
		{
			string text = "";
			string year = "";
			string month = "";
			string day = "";
			int first = value.IndexOf(separator);
			int second = value.IndexOf(separator, first + 1);
			// With fewer than two separators the text is returned unchanged and is then rejected
			// by the length and digit checks in V.
			bool flag = second == -1;
			string result;
			if (flag)
			{
				result = value;
			}
			else
			{
				flag = (first == 1);
				if (flag)
				{
					month = "0";
				}
				month = month + StringHelpers.Slice(value, 0, first);
				flag = (second - first == 2);
				if (flag)
				{
					day = "0";
				}
				day = day + StringHelpers.Slice(value, first + 1, second);
				// A four-digit year, as in "12/25/2024" where 10 - 5 is 5, is used as is.
				flag = (value.Length - second == 3);
				if (flag)
				{
					year = "20";
				}
				year = year + StringHelpers.SliceFrom(value, second + 1);
				text = year + "-" + month + "-" + day;
				result = text;
			}
			return result;
		}
		/// <summary>
		/// Any slash selects slash reordering. A dash counts only when its first occurrence is at
		/// index 0, 1 or 2, so "1-5-2024" is reordered, while "2024-01-05", whose first dash is at
		/// index 4, passes through unchanged.
		/// </summary>
		private string Normalize(string value)
		{
			bool flag = value.IndexOf('/') != -1;
			string result;
			if (flag)
			{
				result = this.Reorder(value, '/');
			}
			else
			{
				flag = (value.IndexOf('-') < 3 && value.IndexOf('-') > -1);
				if (flag)
				{
					result = this.Reorder(value, '-');
				}
				else
				{
					result = value;
				}
			}
			return result;
		}
		/// <summary>
		/// Null is rejected with error 103 before anything else.
		/// </summary>
		internal override void V(string value)
		{
			bool flag = value == null;
			if (flag)
			{
				throw new QbxmlException(103, "Bad date format. Dates may be YYYY-MM-DD.");
			}
			// Text equal to the original value is stored untrimmed and unchecked; with an empty
			// original, this is how a date is cleared.
			flag = value.Equals(this.originalValue);
			if (!flag)
			{
				value = value.Trim();
				value = this.Normalize(value);
				bool valid = true;
				// Only the character class at each position is tested: four digits, a dash, two
				// digits, a dash, two digits. Month and day ranges are not compared, so
				// "2024-13-40" is accepted.
				flag = (value.Length == 10);
				if (flag)
				{
					for (int i = 0; i < 4; i++)
					{
						flag = (value[i] < '0' || value[i] > '9');
						if (flag)
						{
							valid = false;
						}
					}
					for (int i = 5; i < 7; i++)
					{
						flag = (value[i] < '0' || value[i] > '9');
						if (flag)
						{
							valid = false;
						}
					}
					for (int i = 8; i < 10; i++)
					{
						flag = (value[i] < '0' || value[i] > '9');
						if (flag)
						{
							valid = false;
						}
					}
					flag = (value[4] != '-');
					if (flag)
					{
						valid = false;
					}
					flag = (value[7] != '-');
					if (flag)
					{
						valid = false;
					}
				}
				else
				{
					valid = false;
				}
				flag = !valid;
				if (flag)
				{
					throw new QbxmlException(103, "Bad date format " + value + ". Dates may be YYYY-MM-DD.");
				}
			}
			// The trimmed, reordered form is stored, not the text the caller passed.
			this.currentValue = value;
		}
	}
	/// <summary>
	/// Integer field whose HasValue compares the number with the constructor default, and whose
	/// ToXml always writes the element.
	/// </summary>
	internal class NumberField : QbField
	{
		protected internal int value;
		protected internal int originalValue;
		internal NumberField()
		{
		}
		internal NumberField(object owner, int defaultValue, string elementName, string propertyName, int fieldType, int requirement, int access) : base(owner, elementName, propertyName, fieldType, requirement, access)
		{
			this.value = defaultValue;
			this.originalValue = defaultValue;
		}
		/// <summary>
		/// Stores the number without marking the field modified; gc is the setter that also marks
		/// it.
		/// </summary>
		internal void p(int value)
		{
			this.value = value;
		}
		internal virtual void gc(int value)
		{
			this.SetModified(true);
			this.p(value);
		}
		/// <summary>
		/// Empty text leaves the current number as it is rather than resetting it. Null text throws
		/// NullReferenceException from Equals.
		/// </summary>
		internal override void SetText(string text)
		{
			bool flag = !text.Equals("");
			if (flag)
			{
				int parsed;
				try
				{
					// Only FormatException is turned into error 105. An OverflowException from
					// int.Parse, for text such as "99999999999", propagates unchanged.
					parsed = int.Parse(text.Trim());
				}
				catch (FormatException)
				{
					parsed = 0;
					throw new QbxmlException(105, "Failure to parse integer " + text);
				}
				this.value = parsed;
			}
		}
		internal override string GetText()
		{
			return this.value.ToString();
		}
		internal int GetValue()
		{
			int result = this.value;
			return result;
		}
		internal override bool HasValue()
		{
			bool result = this.value != this.originalValue;
			return result;
		}
		internal override string ToXml()
		{
			return string.Concat(new object[]
			{
				"<",
				this.GetXmlName(),
				">",
				this.value,
				"</",
				this.GetXmlName(),
				">"
			});
		}
	}
	/// <summary>
	/// Integer field whose values index a table of names. SetText accepts a name or its index,
	/// while GetText and ToXml show the name.
	/// </summary>
	internal sealed class EnumField : NumberField
	{
		/// <summary>
		/// Sized maxIndex + 1 so every legal value has a slot; slot 0 is the empty name.
		/// </summary>
		internal string[] names;
		internal int maxIndex;
		internal bool alwaysWrite;
		internal EnumField(object owner, int defaultValue, string elementName, string propertyName, int fieldType, int requirement, int access, int maxIndex) : base(owner, defaultValue, elementName, propertyName, fieldType, requirement, access)
		{
			this.names = new string[maxIndex + 1];
			this.names[0] = "";
			this.maxIndex = maxIndex;
			this.alwaysWrite = true;
		}
		/// <summary>
		/// An index outside 0 to maxIndex throws IndexOutOfRangeException from the array.
		/// </summary>
		internal void F(string name, int index)
		{
			this.names[index] = name;
		}
		/// <summary>
		/// Out-of-range values yield a fixed message instead of throwing, because p stores any int
		/// without a check.
		/// </summary>
		internal override string GetText()
		{
			string result;
			bool flag = this.value < 0 || this.value > this.maxIndex;
			if (flag)
			{
				result = "Internal error! Malformed enumerated field!";
			}
			else
			{
				result = this.names[this.value];
			}
			return result;
		}
		/// <summary>
		/// With maxIndex 3, values 0 to 3 are stored and marked modified. A value of 4 or -1 throws
		/// error 104 before SetModified runs.
		/// </summary>
		internal override void gc(int value)
		{
			bool flag = value < 0 || value > this.maxIndex;
			if (flag)
			{
				throw new QbxmlException(104, "Illegal value " + value + " for enumerated field " + this.GetXmlName());
			}
			this.SetModified(true);
			this.p(value);
		}
		/// <summary>
		/// Names are tried first and the index second. With names "", "A", "B" and "C", "B" gives 2
		/// and "3" gives 3, while "7" parses but then fails the range check with error 104.
		/// </summary>
		internal override void SetText(string text)
		{
			bool flag = !text.Equals("");
			if (flag)
			{
				bool found = false;
				for (int i = 0; i < this.maxIndex + 1; i++)
				{
					// Every entry from 0 to maxIndex must be filled by F before parsing; a
					// null entry throws NullReferenceException here.
					flag = this.names[i].Equals(text);
					if (flag)
					{
						found = true;
						this.value = i;
						break;
					}
				}
				flag = !found;
				if (flag)
				{
					try
					{
						this.value = int.Parse(text.Trim());
					}
					catch (FormatException)
					{
						// Text that is neither a name nor an integer resets the value to 0, the
						// empty name, before error 104.
						this.value = 0;
						throw new QbxmlException(104, "Unrecognized value " + text + " in enumerated field " + this.GetXmlName());
					}
				}
				flag = (this.value < 0 || this.value > this.maxIndex);
				if (flag)
				{
					throw new QbxmlException(104, "Illegal value " + text + " for enumerated field " + this.GetXmlName());
				}
			}
		}
		/// <summary>
		/// The test uses GetText, so value 0, whose name is empty, is left out only after
		/// alwaysWrite has been turned off through e.
		/// </summary>
		internal override string ToXml()
		{
			bool flag = this.IsAlwaysWritten() || this.GetText().Length != 0;
			string result;
			if (flag)
			{
				result = string.Concat(new string[]
				{
					"<",
					this.GetXmlName(),
					">",
					this.GetText(),
					"</",
					this.GetXmlName(),
					">"
				});
			}
			else
			{
				result = "";
			}
			return result;
		}
		public bool IsAlwaysWritten()
		{
			bool result = this.alwaysWrite;
			return result;
		}
		public void e(bool value)
		{
			this.alwaysWrite = value;
		}
	}
	/// <summary>
	/// Duration stored as a signed number of minutes, with isSet recording whether a value was
	/// given. It reads the PT form such as "PT2H30M", hours:minutes or decimal hours, and writes
	/// the PT form.
	/// </summary>
	internal sealed class DurationField : NumberField
	{
		/// <summary>
		/// Tells a set zero apart from no value; HasValue and GetHoursMinutes depend on it.
		/// </summary>
		internal bool isSet = false;
		internal DurationField()
		{
		}
		internal DurationField(object owner, int defaultValue, string elementName, string propertyName, int fieldType, int requirement, int access) : base(owner, defaultValue, elementName, propertyName, fieldType, requirement, access)
		{
			this.isSet = false;
		}
		/// <summary>
		/// Empty text clears both the minutes and isSet. A plain integer is taken directly as
		/// minutes, and anything else is read in the PT form.
		/// </summary>
		internal override void SetText(string text)
		{
			bool flag = !text.Equals("");
			if (!flag)
			{
				this.isSet = false;
				this.value = 0;
			}
			else
			{
				bool parsed = true;
				// TryParse writes 0 into value when it fails, and the PT parsing below then
				// overwrites it.
				parsed = int.TryParse(text, out this.value);
				flag = !parsed;
				if (flag)
				{
					try
					{
						text = text.Trim();
						int hours = 0;
						int minutes = 0;
						int sign = (text[0] == '-') ? -1 : 1;
						int hourIndex = text.IndexOf("H", StringComparison.Ordinal);
						int minuteIndex = text.IndexOf("M", StringComparison.Ordinal);
						// Without a T, timeIndex becomes 1, so the digits are read from index 2
						// onward.
						int timeIndex = text.IndexOf("T", StringComparison.Ordinal);
						flag = (timeIndex == -1);
						if (flag)
						{
							timeIndex = 1;
						}
						flag = (hourIndex != -1);
						if (flag)
						{
							// For "PT2H30M", T is at 1, H at 3 and M at 6, so hours come from
							// index 2 to 3 and minutes from 4 to 6. For "-PT1H15M" every index
							// shifts by one and the sign is -1.
							hours = int.Parse(StringHelpers.Slice(text, timeIndex + 1, hourIndex));
							flag = (minuteIndex != -1);
							if (flag)
							{
								minutes = int.Parse(StringHelpers.Slice(text, hourIndex + 1, minuteIndex));
							}
						}
						else
						{
							minutes = int.Parse(StringHelpers.Slice(text, timeIndex + 1, minuteIndex));
						}
						// Continuing the examples, (60 * 2 + 30) * 1 is 150, and (60 * 1 + 15) *
						// -1 is -75.
						this.value = (60 * hours + minutes) * sign;
					}
					catch (Exception)
					{
						// Any exception during the PT parsing becomes error 110, with the value
						// reset to 0.
						this.value = 0;
						throw new QbxmlException(110, "Invalid time interval representation " + text + ".");
					}
					this.isSet = true;
				}
			}
		}
		/// <summary>
		/// Splits absolute minutes into hours and a remainder. For example, -75 gives 1 and 15,
		/// written as "-PT1H15M", and 150 gives "PT2H30M".
		/// </summary>
		internal override string GetText()
		{
			int hours = Math.Abs(this.value / 60);
			int minutes = Math.Abs(this.value) - 60 * hours;
			return string.Concat(new object[]
			{
				this.value < 0 ? "-" : "",
				"PT",
				hours,
				"H",
				minutes,
				"M"
			});
		}
		internal override string ToXml()
		{
			return string.Concat(new object[]
			{
				"<",
				this.GetXmlName(),
				">",
				this.GetText(),
				"</",
				this.GetXmlName(),
				">"
			});
		}
		/// <summary>
		/// Returns "" while unset, so a value stored by gc without isSet shows as empty. Otherwise
		/// minutes are padded to two digits: 125 gives "2:05", and -75 gives "-1:15".
		/// </summary>
		internal string GetHoursMinutes()
		{
			bool flag = !this.isSet;
			string result;
			if (flag)
			{
				result = "";
			}
			else
			{
				int hours = Math.Abs(this.value / 60);
				int minutes = Math.Abs(this.value) - 60 * hours;
				result = string.Concat(new object[]
				{
					this.value < 0 ? "-" : "",
					hours,
					":",
					(minutes < 10) ? "0" : "",
					minutes
				});
			}
			return result;
		}
		/// <summary>
		/// Accepts "", "0", decimal hours such as "1.5", or hours:minutes such as "2:15". A leading
		/// minus is removed first and applied to the total.
		/// </summary>
		internal void SetHoursMinutes(string text)
		{
			text = text.Trim();
			bool flag = text.Length == 0;
			if (flag)
			{
				this.value = 0;
				this.isSet = false;
			}
			else
			{
				// A lone "0" is the one colon-free whole number accepted, and it counts as a set
				// zero, not as no value.
				flag = text.Equals("0");
				if (flag)
				{
					this.value = 0;
					this.isSet = true;
				}
				else
				{
					flag = (text.IndexOf('.') != -1);
					if (flag)
					{
						this.SetDecimalHours(text);
					}
					else
					{
						int hours = 0;
						int minutes = 0;
						int sign = 1;
						flag = (text[0] == '-');
						if (flag)
						{
							sign = -1;
							text = StringHelpers.SliceFrom(text, 1);
						}
						int colonIndex = text.IndexOf(':');
						flag = (colonIndex == -1);
						if (flag)
						{
							throw new QbxmlException(110, "This property must be in the format hours:minutes. The colon is required.");
						}
						// For "2:15" the colon is at 1, so hours are 2 and minutes 15, giving 135;
						// "-0:45" gives -45.
						hours = int.Parse(StringHelpers.Slice(text, 0, colonIndex));
						flag = (colonIndex + 1 < text.Length);
						if (flag)
						{
							minutes = int.Parse(StringHelpers.SliceFrom(text, colonIndex + 1));
						}
						else
						{
							// A trailing colon with nothing after it, as in "3:", reparses the
							// whole text; because the colon is still there this throws
							// FormatException, not the QbxmlException error.
							hours = int.Parse(text);
						}
						this.value = (60 * hours + minutes) * sign;
						this.isSet = true;
					}
				}
			}
		}
		/// <summary>
		/// Converts decimal hours to minutes, rounding the fractional minutes half up.
		/// </summary>
		internal void SetDecimalHours(string text)
		{
			text = text.Trim();
			int hours = 0;
			double fraction = 0.0;
			int sign = 1;
			bool flag = text[0] == '-';
			if (flag)
			{
				sign = -1;
				text = StringHelpers.SliceFrom(text, 1);
			}
			int dotIndex = text.IndexOf('.');
			flag = (dotIndex == -1);
			if (flag)
			{
				hours = int.Parse(text);
			}
			else
			{
				hours = int.Parse(StringHelpers.Slice(text, 0, dotIndex));
				string digits = StringHelpers.SliceFrom(text, dotIndex + 1);
				// The digits after the dot become a fraction by dividing by ten to the power of
				// their count, so "25" gives 25 / 100 = 0.25.
				fraction = int.Parse(digits) / Math.Pow(10.0, digits.Length);
			}
			while (fraction >= 1.0)
			{
				fraction /= 10.0;
			}
			// For "2.25", 0.25 * 60 is 15 minutes, giving 135. For "0.01", 0.6 minutes has
			// remainder 0.6 and rounds up to 1.
			fraction *= 60.0;
			double remainder = fraction - (int)fraction;
			flag = (remainder >= 0.5);
			if (flag)
			{
				fraction += 1.0;
			}
			// The sign removed above applies to the whole total, so "-1.5" gives -90.
			this.value = (hours * 60 + (int)fraction) * sign;
			this.isSet = true;
		}
		/// <summary>
		/// A duration counts as changed only once it has been set by parsing or by SetHoursMinutes;
		/// gc does not set isSet.
		/// </summary>
		internal override bool HasValue()
		{
			bool result = this.isSet;
			return result;
		}
	}
	/// <summary>
	/// Three-state boolean: state 0 is unset, 1 is true and 2 is false. HasValue treats any set
	/// state as a value, false included.
	/// </summary>
	internal sealed class BoolFlagField : QbField
	{
		private int state = 0;
		private int originalState = 0;
		internal BoolFlagField()
		{
		}
		internal BoolFlagField(object owner, int defaultValue, string elementName, string propertyName, int fieldType, int requirement, int access) : base(owner, elementName, propertyName, fieldType, requirement, access)
		{
			this.state = defaultValue;
			this.originalState = defaultValue;
		}
		internal void SetState(int value)
		{
			bool flag = value < 0 || value >= 3;
			if (flag)
			{
				throw new QbxmlException(104, "Illegal value " + value + " for enumerated field " + this.GetXmlName());
			}
			this.state = value;
			// The modified flag follows HasValue, so SetState(0) clears it, while 1 or 2 sets it.
			this.SetModified(this.HasValue());
		}
		internal override void SetText(string text)
		{
			bool flag = text == null || text.Length == 0;
			if (flag)
			{
				this.state = 0;
			}
			else
			{
				// Only the first character is read. "true", "T" and "1" give state 1, "false" and
				// "0" give 2, and "yes" throws error 107.
				switch (text[0])
				{
				case '1':
				case 'T':
				case 't':
					this.state = 1;
					break;
				case '0':
				case 'F':
				case 'f':
					this.state = 2;
					break;
				default:
					throw new QbxmlException(107, "Failure to parse " + text + " as boolean (must be 'true' or 'false')");
				}
			}
		}
		internal override string GetText()
		{
			string result;
			switch (this.state)
			{
			case 0:
				result = "";
				break;
			case 1:
				result = "true";
				break;
			case 2:
				result = "false";
				break;
			default:
				result = "";
				break;
			}
			return result;
		}
		internal int GetState()
		{
			int result = this.state;
			return result;
		}
		internal override bool HasValue()
		{
			bool result = this.state > 0;
			return result;
		}
		/// <summary>
		/// Always writes the element, with empty content when the state is 0.
		/// </summary>
		internal override string ToXml()
		{
			return string.Concat(new string[]
			{
				"<",
				this.GetXmlName(),
				">",
				this.GetText(),
				"</",
				this.GetXmlName(),
				">"
			});
		}
	}
	/// <summary>
	/// Amount kept as the exact text it was given; parsing only confirms that the text is a number.
	/// </summary>
	internal sealed class AmountField : QbField
	{
		protected internal string value;
		protected internal string originalValue;
		internal AmountField()
		{
		}
		internal AmountField(object owner, string defaultValue, string elementName, string propertyName, int fieldType, int requirement, int access) : base(owner, elementName, propertyName, fieldType, requirement, access)
		{
			this.value = defaultValue;
			this.originalValue = defaultValue;
		}
		internal void ChangeValue(string text)
		{
			this.SetModified(true);
			this.A(text);
		}
		/// <summary>
		/// Null or "" clears the amount. Other text must parse as a float in the current culture's
		/// number format and is then stored as written, so "12.50" stays "12.50".
		/// </summary>
		internal override void SetText(string text)
		{
			bool flag = text == null || text.Equals("");
			if (flag)
			{
				this.value = "";
			}
			else
			{
				try
				{
					// The parsed number is not used; only whether float.Parse throws
					// FormatException matters.
					float parsed = float.Parse(text);
				}
				catch (FormatException)
				{
					throw new QbxmlException(108, "Internal Error: Failure to parse float " + text);
				}
				this.value = text;
			}
		}
		internal void A(string text)
		{
			this.SetText(text);
		}
		internal string GetValue()
		{
			string result = this.value;
			return result;
		}
		internal string D()
		{
			string result = this.originalValue;
			return result;
		}
		internal override string GetText()
		{
			string result = this.value;
			return result;
		}
		/// <summary>
		/// Compares text, not numbers, so "12.5" and "12.50" count as different amounts.
		/// </summary>
		internal override bool HasValue()
		{
			bool result = !this.value.Equals(this.originalValue);
			return result;
		}
		internal override string ToXml()
		{
			return string.Concat(new string[]
			{
				"<",
				this.GetXmlName(),
				">",
				this.value,
				"</",
				this.GetXmlName(),
				">"
			});
		}
	}
	/// <summary>
	/// Boolean field whose HasValue follows a separate changed flag, so assigning the default value
	/// still counts as a value.
	/// </summary>
	internal sealed class BoolField : QbField
	{
		private bool value;
		private bool originalValue;
		/// <summary>
		/// Set by M and by a non-empty SetText, and cleared only by h.
		/// </summary>
		private bool changed;
		internal BoolField(object owner, bool defaultValue, string elementName, string propertyName, int fieldType, int requirement, int access) : base(owner, elementName, propertyName, fieldType, requirement, access)
		{
			this.value = defaultValue;
			this.originalValue = defaultValue;
		}
		internal void M(bool value)
		{
			this.value = value;
			this.changed = true;
		}
		internal void ChangeValue(bool value)
		{
			this.SetModified(true);
			this.M(value);
		}
		/// <summary>
		/// Accepts exactly "true", "True", "1", "false", "False" and "0"; other text such as "TRUE"
		/// throws error 107. Empty text changes nothing, not even changed.
		/// </summary>
		internal override void SetText(string text)
		{
			bool flag = !text.Equals("");
			if (flag)
			{
				if (text.Equals("true"))
				{
					this.value = true;
				}
				else if (text.Equals("True"))
				{
					this.value = true;
				}
				else if (text.Equals("false"))
				{
					this.value = false;
				}
				else if (text.Equals("False"))
				{
					this.value = false;
				}
				else if (text.Equals("1"))
				{
					this.value = true;
				}
				else if (text.Equals("0"))
				{
					this.value = false;
				}
				else
				{
					throw new QbxmlException(107, "Failure to parse " + text + " as boolean (must be 'true' or 'false')");
				}
				this.changed = true;
			}
		}
		/// <summary>
		/// Written as "1" or "0", and ToXml uses this form too.
		/// </summary>
		internal override string GetText()
		{
			string result;
			bool flag = this.value;
			if (flag)
			{
				result = "1";
			}
			else
			{
				result = "0";
			}
			return result;
		}
		internal bool GetValue()
		{
			bool result = this.value;
			return result;
		}
		internal override bool HasValue()
		{
			bool result = this.changed;
			return result;
		}
		internal override string ToXml()
		{
			return string.Concat(new string[]
			{
				"<",
				this.GetXmlName(),
				">",
				this.GetText(),
				"</",
				this.GetXmlName(),
				">"
			});
		}
		/// <summary>
		/// Clears the changed flag, so HasValue returns false until the value is set again; the
		/// value itself is kept.
		/// </summary>
		internal void h()
		{
			this.changed = false;
		}
	}
	/// <summary>
	/// Reference to a list entry by ListID or FullName. SetListId and SetFullName each reset the
	/// other part to emptyValue, so after either call at most one part differs from it.
	/// </summary>
	internal sealed class ReferenceField : QbField
	{
		private string listId;
		private string fullName;
		/// <summary>
		/// The constructor default; HasValue and ToXml treat a part equal to it as empty.
		/// </summary>
		private string emptyValue;
		internal ReferenceField(object owner, string defaultValue, string elementName, string propertyName, int fieldType, int requirement, int access) : base(owner, elementName, propertyName, fieldType, requirement, access)
		{
			this.listId = defaultValue;
			this.fullName = defaultValue;
			this.emptyValue = defaultValue;
		}
		/// <summary>
		/// Null becomes "". With the full name reset, ToXml in either mode writes the ListID
		/// element whenever the id differs from emptyValue.
		/// </summary>
		internal void SetListId(string value)
		{
			bool flag = value == null;
			if (flag)
			{
				value = "";
			}
			this.listId = value;
			this.fullName = this.emptyValue;
			this.SetModified(true);
		}
		/// <summary>
		/// The ListID is reset, so ToXml writes the FullName element whenever the name differs from
		/// emptyValue.
		/// </summary>
		internal void SetFullName(string value)
		{
			bool flag = value == null;
			if (flag)
			{
				value = "";
			}
			this.listId = this.emptyValue;
			this.fullName = value;
			this.SetModified(true);
		}
		internal string GetListId()
		{
			string result = this.listId;
			return result;
		}
		internal string GetFullName()
		{
			string result = this.fullName;
			return result;
		}
		/// <summary>
		/// Reads a fragment such as "&lt;ListID&gt;A1&lt;/ListID&gt;" by ordinal text search, not
		/// with an XML parser. Both parts are reset first, and each is filled only when both its
		/// opening and closing tags are found.
		/// </summary>
		internal override void SetText(string text)
		{
			this.listId = this.emptyValue;
			this.fullName = this.emptyValue;
			bool flag = text.Equals("");
			if (!flag)
			{
				text = text.Trim();
				int start = text.IndexOf("<ListID>", StringComparison.Ordinal);
				flag = (start != -1);
				if (flag)
				{
					int end = text.IndexOf("</ListID>", StringComparison.Ordinal);
					flag = (end != -1);
					if (flag)
					{
						// Eight is the length of "<ListID>", so the slice starts just after the
						// opening tag; the id is kept as found.
						this.listId = StringHelpers.Slice(text, start + 8, end);
					}
				}
				start = text.IndexOf("<FullName>", StringComparison.Ordinal);
				flag = (start != -1);
				if (flag)
				{
					int end = text.IndexOf("</FullName>", StringComparison.Ordinal);
					flag = (end != -1);
					if (flag)
					{
						// Ten is the length of "<FullName>"; only the first occurrence of each tag
						// is used, and the name is passed through ExpandedXmlStreamParser.Decode.
						this.fullName = ExpandedXmlStreamParser.Decode(StringHelpers.Slice(text, start + 10, end));
					}
				}
			}
		}
		/// <summary>
		/// A ComponentException raised while building the XML yields "" instead.
		/// </summary>
		internal override string GetText()
		{
			string result;
			try
			{
				result = this.ToXml();
			}
			catch (ComponentException)
			{
				result = "";
			}
			return result;
		}
		/// <summary>
		/// True when either part differs from emptyValue.
		/// </summary>
		internal override bool HasValue()
		{
			bool result = !this.listId.Equals(this.emptyValue) || !this.fullName.Equals(this.emptyValue);
			return result;
		}
		/// <summary>
		/// When exporting, FullName is preferred and ListID is the fallback; otherwise ListID comes
		/// first. Exactly one child element is written, even when it is empty.
		/// </summary>
		internal override string ToXml()
		{
			string text = "<" + this.GetXmlName() + ">";
			bool flag = this.IsExporting();
			string result;
			if (flag)
			{
				flag = !this.fullName.Equals(this.emptyValue);
				if (flag)
				{
					text = string.Concat(new string[]
					{
						text,
						"<FullName>",
						ExpandedXmlStreamParser.b(this.fullName),
						"</FullName>"
					});
				}
				else
				{
					text = text + "<ListID>" + this.listId + "</ListID>";
				}
			}
			else
			{
				flag = !this.listId.Equals(this.emptyValue);
				if (flag)
				{
					text = text + "<ListID>" + this.listId + "</ListID>";
				}
				else
				{
					text = string.Concat(new string[]
					{
						text,
						"<FullName>",
						ExpandedXmlStreamParser.b(this.fullName),
						"</FullName>"
					});
				}
			}
			text = text + "</" + this.GetXmlName() + ">";
			result = text;
			return result;
		}
	}
	/// <summary>
	/// Credit card transaction group of 19 string fields in the array o. The group writes them in
	/// two blocks, and K reads them back from the same blocks by element name.
	/// </summary>
	internal sealed class CreditCardInfoField : QbFieldGroup
	{
		private StringField creditCardNumber;
		private StringField expirationMonth;
		private StringField expirationYear;
		private StringField nameOnCard;
		private StringField creditCardAddress;
		private StringField creditCardPostalCode;
		private StringField commercialCardCode;
		private StringField resultCode;
		private StringField resultMessage;
		private StringField creditCardTransId;
		private StringField merchantAccountNumber;
		private StringField authorizationCode;
		private StringField avsStreet;
		private StringField avsZip;
		private StringField reconBatchId;
		private StringField paymentGroupingCode;
		private StringField paymentStatus;
		private StringField txnAuthorizationTime;
		private StringField txnAuthorizationStamp;
		private int resultStartIndex = 0;
		internal CreditCardInfoField(object owner, string elementName, string propertyName, int fieldType, int requirement, int access) : base(owner, elementName, propertyName, fieldType, requirement, access)
		{
			this.creditCardNumber = new StringField(owner, "", "CreditCardNumber", "CreditCardNumber", 0, 2, 2, 0);
			this.expirationMonth = new StringField(owner, "", "ExpirationMonth", "ExpirationMonth", 0, 2, 2, 0);
			this.expirationYear = new StringField(owner, "", "ExpirationYear", "ExpirationYear", 0, 2, 2, 0);
			this.nameOnCard = new StringField(owner, "", "NameOnCard", "NameOnCard", 0, 2, 2, 0);
			this.creditCardAddress = new StringField(owner, "", "CreditCardAddress", "CreditCardAddress", 1, 2, 2, 0);
			this.creditCardPostalCode = new StringField(owner, "", "CreditCardPostalCode", "CreditCardPostalCode", 0, 2, 2, 0);
			this.commercialCardCode = new StringField(owner, "", "CommercialCardCode", "CommercialCardCode", 1, 2, 2, 0);
			this.resultCode = new StringField(owner, "", "ResultCode", "ResultCode", 0, 2, 2, 0);
			this.resultMessage = new StringField(owner, "", "ResultMessage", "ResultMessage", 0, 2, 2, 0);
			this.creditCardTransId = new StringField(owner, "", "CreditCardTransID", "CreditCardTransID", 0, 2, 2, 0);
			this.merchantAccountNumber = new StringField(owner, "", "MerchantAccountNumber", "MerchantAccountNumber", 0, 2, 2, 0);
			this.authorizationCode = new StringField(owner, "", "AuthorizationCode", "AuthorizationCode", 0, 2, 2, 0);
			this.avsStreet = new StringField(owner, "", "AVSStreet", "AVSStreet", 0, 2, 2, 0);
			this.avsZip = new StringField(owner, "", "AVSZip", "AVSZip", 0, 2, 2, 0);
			this.reconBatchId = new StringField(owner, "", "ReconBatchID", "ReconBatchID", 0, 2, 2, 0);
			this.paymentGroupingCode = new StringField(owner, "", "PaymentGroupingCode", "PaymentGroupingCode", 0, 2, 2, 0);
			this.paymentStatus = new StringField(owner, "", "PaymentStatus", "PaymentStatus", 0, 2, 2, 0);
			this.txnAuthorizationTime = new StringField(owner, "", "TxnAuthorizationTime", "TxnAuthorizationTime", 0, 2, 2, 0);
			this.txnAuthorizationStamp = new StringField(owner, "", "TxnAuthorizationStamp", "TxnAuthorizationStamp", 0, 2, 2, 0);
			this.o = new QbField[19];
			this.o[0] = this.creditCardNumber;
			this.o[1] = this.expirationMonth;
			this.o[2] = this.expirationYear;
			this.o[3] = this.nameOnCard;
			this.o[4] = this.creditCardAddress;
			this.o[5] = this.creditCardPostalCode;
			this.o[6] = this.commercialCardCode;
			// This index splits o into input fields and result fields; Zg and K both rely on
			// it, so reordering the entries above it moves fields between the two XML blocks.
			this.resultStartIndex = 7;
			this.o[7] = this.resultCode;
			this.o[8] = this.resultMessage;
			this.o[9] = this.creditCardTransId;
			this.o[10] = this.merchantAccountNumber;
			this.o[11] = this.authorizationCode;
			this.o[12] = this.avsStreet;
			this.o[13] = this.avsZip;
			this.o[14] = this.reconBatchId;
			this.o[15] = this.paymentGroupingCode;
			this.o[16] = this.paymentStatus;
			this.o[17] = this.txnAuthorizationTime;
			this.o[18] = this.txnAuthorizationStamp;
			this.fieldCount = 19;
			this.h("4.1");
			this.Mark();
		}
		/// <summary>
		/// Closes the input block and opens the result block on reaching resultStartIndex. A field
		/// with no value whose usage for renderMode is 0 stops the build with error 201. Other
		/// fields are written only when HasValue is true, which for these fields, all defaulting to
		/// "", means non-empty.
		/// </summary>
		internal override string ToXml()
		{
			TextBuffer builder = new TextBuffer();
			builder.Append("<" + this.GetXmlName() + ">");
			builder.Append("<CreditCardTxnInputInfo>");
			for (int i = 0; i < this.fieldCount; i++)
			{
				bool flag = i == this.resultStartIndex;
				if (flag)
				{
					builder.Append("</CreditCardTxnInputInfo>");
					builder.Append("<CreditCardTxnResultInfo>");
				}
				flag = (!this.o[i].HasValue() && this.o[i].GetUsage(renderMode) == 0);
				if (flag)
				{
					throw new QbxmlException(201, "Required property '" + this.o[i].oM() + "' missing.");
				}
				flag = this.o[i].HasValue();
				if (flag)
				{
					builder.Append(this.o[i].ToXml());
				}
			}
			builder.Append("</CreditCardTxnResultInfo>");
			builder.Append("</" + this.GetXmlName() + ">");
			return builder.GetText();
		}
		internal override void SetText(string text)
		{
			// The fragment is wrapped in a CreditCardTxnInfo root so that the absolute paths used
			// in K resolve.
			this.K("<CreditCardTxnInfo>" + text + "</CreditCardTxnInfo>");
			// Clears the group's modified flag after loading, so values read from text do not
			// count as a change.
			this.SetModified(false);
		}
		/// <summary>
		/// Null or empty text clears every field. Otherwise each field takes the text of its
		/// matching child, or is cleared when the child or its block is missing.
		/// </summary>
		public void K(string xml)
		{
			bool flag = xml == null || xml.Length == 0;
			if (flag)
			{
				for (int i = 0; i < 19; i++)
				{
					this.o[i].SetText("");
				}
			}
			else
			{
				ExpandedXmlStreamParser parser = new ExpandedXmlStreamParser();
				parser.Reset();
				try
				{
					parser.SetBuildDom(true);
					parser.Parse(xml);
				}
				catch (Exception)
				{
					// Any parse exception becomes error 901, and no field has been changed at that
					// point.
					throw new QbxmlException(901, "Unable to parse CreditCardTxnInfo. (Invalid XML)");
				}
				// Fields below resultStartIndex are looked up only in the input block, so an input
				// element placed in the result block is ignored.
				ParsedElement inputInfo = parser.FindElement("/CreditCardTxnInfo/CreditCardTxnInputInfo");
				for (int i = 0; i < this.resultStartIndex; i++)
				{
					ParsedElement node = null;
					bool found = inputInfo != null;
					if (found)
					{
						node = inputInfo.FindChild(this.o[i].GetXmlName());
					}
					found = (node != null);
					if (found)
					{
						this.o[i].SetText(node.GetText());
					}
					else
					{
						this.o[i].SetText("");
					}
				}
				ParsedElement resultInfo = parser.FindElement("/CreditCardTxnInfo/CreditCardTxnResultInfo");
				for (int i = this.resultStartIndex; i < this.fieldCount; i++)
				{
					ParsedElement node = null;
					bool found = resultInfo != null;
					if (found)
					{
						node = resultInfo.FindChild(this.o[i].GetXmlName());
					}
					found = (node != null);
					if (found)
					{
						this.o[i].SetText(node.GetText());
					}
					else
					{
						this.o[i].SetText("");
					}
				}
			}
		}
	}
	/// <summary>
	/// Aggregate of ContactName, which must have a value, and ContactValue, which is written when
	/// it is included or modified.
	/// </summary>
	internal sealed class AdditionalContactRef : QbRefAggregateField, ICloneable
	{
		private StringField contactName;
		private StringField contactValue;
		public AdditionalContactRef()
		{
			this.V("AdditionalContactRef", 1, 1, 2);
		}
		/// <summary>
		/// MemberwiseClone is shallow, so the clone shares the contactName and contactValue objects
		/// with the source, and a setter on either changes both.
		/// </summary>
		public object Clone()
		{
			object result = this.MemberwiseClone();
			return result;
		}
		public override string GetElementName()
		{
			string result = "AdditionalContactRef";
			return result;
		}
		/// <summary>
		/// Fills the array o in order, so ContactName is index 0 and ContactValue index 1, which
		/// RenderFields relies on. The casts select QbFieldGroup's array o, not the string o of
		/// QbAggregateField used in ToXml.
		/// </summary>
		protected internal override void InitializeFields()
		{
			this.contactName = new StringField(null, "", "ContactName", "ContactName", 0, 0, 2);
			this.contactValue = new StringField(null, "", "ContactValue", "ContactValue", 0, 1, 2);
			this.fieldCount = 0;
			((QbFieldGroup)this).o = new QbField[2];
			((QbFieldGroup)this).o[this.fieldCount++] = this.contactName;
			((QbFieldGroup)this).o[this.fieldCount++] = this.contactValue;
		}
		public string GetContactName()
		{
			string result = this.contactName.GetValue();
			return result;
		}
		public void SetContactName(string value)
		{
			this.contactName.ChangeValue(value);
		}
		public string GetContactValue()
		{
			string result = this.contactValue.GetValue();
			return result;
		}
		public void SetContactValue(string value)
		{
			this.contactValue.ChangeValue(value);
		}
		/// <summary>
		/// Builds the child XML in index order and skips null slots. A field whose usage for
		/// renderMode is 0 and that has no value throws error 201.
		/// </summary>
		protected internal override string RenderFields()
		{
			string text = "";
			for (int i = 0; i < this.fieldCount; i++)
			{
				bool flag = ((QbFieldGroup)this).o[i] != null;
				if (flag)
				{
					int requirement = ((QbFieldGroup)this).o[i].GetUsage(renderMode);
					flag = (requirement == 0 && !((QbFieldGroup)this).o[i].HasValue());
					if (flag)
					{
						throw new QbxmlException(201, "Required field " + ((QbFieldGroup)this).o[i].oM() + " not specified.");
					}
					// Fields with usage 0 or 1 are appended when IsIncluded is true, and index 1,
					// ContactValue, is also appended whenever it is modified. Other usages are
					// never written.
					flag = ((requirement == 1 || requirement == 0) && (((QbFieldGroup)this).o[i].IsIncluded(renderMode) || (i == 1 && ((QbFieldGroup)this).o[i].IsModified())));
					if (flag)
					{
						text += ((QbFieldGroup)this).o[i].e(renderMode);
					}
				}
			}
			return text;
		}
		/// <summary>
		/// When the string o is non-empty and the reference is unmodified, that string is returned
		/// as is. Otherwise o is set to "" and the element is rebuilt around base.ToXml().
		/// </summary>
		internal override string ToXml()
		{
			bool flag = ((QbAggregateField)this).o.Length <= 0 || this.IsModified();
			string result;
			if (!flag)
			{
				result = ((QbAggregateField)this).o;
			}
			else
			{
				((QbAggregateField)this).o = "";
				result = string.Concat(new string[]
				{
					"<",
					this.GetElementName(),
					">",
					base.ToXml(),
					"</",
					this.GetElementName(),
					">"
				});
			}
			return result;
		}
	}
}
