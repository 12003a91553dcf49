namespace rqo240H {
	using System;
	using System.Text;
	using System.Globalization;
	
	
	// **********************************
	// *  class: ExpandedXmlStreamParse
	// *
	// * This class acts as a transducer
	// * that handles the detailed parsing
	// * of a QuickBooks XML stream into
	// * expected strings and automatically
	// * handles XML entities.
	// **********************************
	sealed class ExpandedXmlStreamParser : XmlPathReader {
		public bool repairEncoding = false;
		
		// Constructor
		public ExpandedXmlStreamParser() : 
				base(null, new object()) {
		}
		
		// Converts an XML encoded string to a normal string
		public static string Decode(string text) {
			// Every matched entity leaves index on its last character; the shared increment at the
			// bottom of the loop then steps past it. For example "&amp;" at index 0 sets index to
			// 4, and the loop resumes at 5.
			string result = "";
			int index = 0;
			while ((index < text.Length)) {
				bool matched = (text[index] == '&');
				if (matched) {
					matched = (StringHelpers.Slice(text, index, (index + 4)) == "&lt;");
					// LESS THAN
					if (matched) {
						// Append the '<' character
						result = (result + '<');
						// Jump past the rest
						index = (index + 3);
					}
					else {
						matched = (StringHelpers.Slice(text, index, (index + 4)) == "&gt;");
						// GREATER THAN
						if (matched) {
							// Append the '>' character
							result = (result + '>');
							// Jump past the rest
							index = (index + 3);
						}
						else {
							matched = (StringHelpers.Slice(text, index, (index + 5)) == "&amp;");
							if (matched) {
								// Append the '&' character
								result = (result + '&');
								// Jump past the rest
								index = (index + 4);
							}
							else {
								matched = (StringHelpers.Slice(text, index, (index + 6)) == "&apos;");
								// APOSTROPHE
								if (matched) {
									// Append the '\'' character
									result = (result + '\'');
									// Jump past the rest
									index = (index + 5);
								}
								else {
									matched = (StringHelpers.Slice(text, index, (index + 6)) == "&quot;");
									// QUOTATION MARK
									if (matched) {
										// Append the '\"' character
										result = (result + '\"');
										// Jump past the rest
										index = (index + 5);
									}
									else {
										// A hexadecimal reference such as "&#x41;" stays encoded:
										// only the '&' is copied here and the remaining characters
										// are copied one by one on later passes.
										matched = (StringHelpers.Slice(text, index, (index + 3)).ToLower(CultureInfo.InvariantCulture) == "&#x");
										if (matched) {
											// Hex encoded character: keep it as it is
											result = (result + '&');
										}
										else {
											matched = ((index + 1) < text.Length && text[index + 1] == '#');
											if (matched) {
												// We have a decimal character (&#1234;)
												// Take the digits between "&#" and the first semicolon
												// and convert them to a character.
												if ((index + 2) < text.Length) {
													// A decimal reference with no closing semicolon
													// copies nothing, not even the '&'. Only the '#' and
													// the characters after it are copied on later
													// passes.
													int semicolon = text.IndexOf(';', (index + 2));
													if (semicolon != -1) {
														bool empty = false;
														// Digits that int.Parse rejects, or that overflow
														// int, are dropped silently; the reference is still
														// skipped. A value above 65535 is truncated by the
														// cast to char.
														try {
															string digits = StringHelpers.Slice(text, (index + 2), semicolon);
															// With "&#;" the digit run is empty, so index is not
															// moved and the '#' and ';' are copied as plain text
															// on later passes.
															empty = (digits.Length == 0);
															if (!empty) {
																result = (result + (char)int.Parse(digits));
															}
														}
														catch (Exception) {
														}
														// Skip past the reference, even if it could not be converted
														if (!empty) {
															index = semicolon;
														}
													}
												}
											}
											else {
												// Nope, just an ampersand by itself
												result = (result + '&');
											}
										}
									}
								}
							}
						}
					}
				}
				else {
					result = (result + text[index]);
				}
				index = (index + 1);
			}
			string decoded = result;
			return decoded;
		}
		
		// Replaces Special characters with their entity in a string and
		// returns the result
		public static string b(string text) {
			// This is the inverse of Decode: code points above 127 become decimal references, and
			// hexadecimal references that are already present pass through unchanged so that they
			// are not double-encoded.
			string result = "";
			int index = 0;
			while ((index < text.Length)) {
				char current = text[index];
				// Handle characters with values above the 127 since we can't
				// use a switch
				bool condition = (current > 127);
				if (condition) {
					result = (result + ("&#" + ((int)(current))) + ";");
				}
				else {
					// Control characters below space are dropped, except tab, line feed and
					// carriage return, which stay as they are.
					condition = (current >= ' ');
					if (condition) {
						switch (text[index]) {
							case '<':
							result = (result + "&lt;");
							break;
							case '>':
							result = (result + "&gt;");
							break;
							case '\'':
							result = (result + "&apos;");
							break;
							case '\"':
							result = (result + "&quot;");
							break;
							case '&':
							// A '&' that begins "&#x" or "&#X" is kept bare, so a hexadecimal
							// reference already in the text survives encoding. Any other '&',
							// including one that begins a decimal reference, becomes "&amp;".
							condition = (((index + 2) < text.Length) 
										&& ((text[index + 1] == '#') 
											&& ((text[index + 2] == 'x') 
											|| (text[index + 2] == 'X'))));
							if (condition) {
								result = (result + '&');
							}
							else {
								result = (result + "&amp;");
							}
							break;
							case '=':
							default:
							result = (result + text[index]);
							break;
						}
					}
					else {
						// Handle Carriage return, line feed, tab
						condition = ((current == '\t') 
									|| ((current == '\n') 
									|| (current == '\r')));
						if (condition) {
							result = (result + current);
						}
					}
				}
				index = (index + 1);
			}
			string encoded = result;
			return encoded;
		}
		
		// Dummy function that just sets a break point for debugging
		public static void p(string text) {
			string encoded = b(text);
		}
		
		// Returns the value of an element given its full path, ex: QBXML/QBXMLMsgsRq
		public string GetOuterXml(ParsedElement element) {
			string value;
			// Both accessors return an empty string instead of throwing when there is no element
			// or no buffer to read from.
			bool missing = ((element == null) 
						|| (documentText == null));
			if (missing) {
				value = "";
			}
			else {
				value = GetText(element.elementStart, element.elementEnd);
			}
			return value;
		}
		
		// Returns the value of an element given just its name, ex: QBXML
		public string GetContent(ParsedElement element) {
			string value;
			bool missing = ((element == null) 
						|| (documentText == null));
			if (missing) {
				value = "";
			}
			else {
				value = GetText(element.contentStart, element.contentEnd);
			}
			return value;
		}
		
		// Returns the attribute value with the given name from the given
		// element
		public string GetAttributeValue(ParsedElement element, string name) {
			// The first attribute whose name matches exactly, with case counted, wins. Any miss
			// yields an empty string rather than null.
			if ((element == null) 
						|| (element.attributes == null)) {
				return "";
			}
			int index = 0;
			// Loop until we find it
			while ((index < element.attributes.Count)) {
				ParsedAttribute attribute = ((ParsedAttribute)(element.attributes[index]));
				bool found = attribute.GetName().Equals(name);
				if (found) {
					return attribute.GetValue();
				}
				index = (index + 1);
			}
			return "";
		}
		
		// Fixes a string with double-encoded characters
		public string GetRepairedText(ParsedElement element) {
			// The repair only runs when repairEncoding is set. Any character in the range 127–159 is taken as a
			// sign that bytes were read as Latin-1. The text is re-encoded to Latin-1 bytes and
			// then decoded as Windows-1252, which maps that range to printable characters.
			if (repairEncoding) {
				// Figure out if we need to run the Windows-1252 conversion
				bool needsFix = false;
				int length = element.GetText().Length;
				int index = 0;
				while ((index < length)) {
					char current = element.GetText()[index];
					bool outside = ((current < 127) 
								|| (current > 159));
					if (!outside) {
						needsFix = true;
						break;
					}
					index = (index + 1);
				}
				if (needsFix) {
					// Reinterpret the characters as Windows-1252
					return System.Text.Encoding.GetEncoding("Windows-1252").GetString(System.Text.Encoding.GetEncoding("iso-8859-1").GetBytes(element.GetText()));
				}
			}
			return element.GetText();
		}
	}
}
