/*
 * Represents one node of a document tree. Each node keeps its children as a doubly linked sibling
 * chain (first child, last child, child count, and next/previous links on each child), plus lists
 * of name/value pairs and attributes. Nodes are built with one of the two constructors and linked
 * through AppendChild, which records the parent and splices the child in at the end. SelectNode
 * walks a tokenized path one step at a time: it resolves prefixes through FindValue up the parent
 * chain, filters children by name with HasAttribute and by attribute with MatchesAttribute, then
 * recurses on the chosen node for the next token. The trailing static helpers set an encoding or
 * grid property only when two arguments pass an arithmetic check.
 */
using System.Text;
using System.Windows.Forms;

namespace Codec
{
	/// <summary>
	/// Node of a document tree
	/// </summary>
	internal sealed class TreeNode : DataItemBase
	{
		/// <summary>
		/// Previous sibling
		/// </summary>
		private TreeNode previousSibling;

		/// <summary>
		/// First child
		/// </summary>
		private TreeNode firstChild;

		/// <summary>
		/// Name/value pairs used to resolve prefixes
		/// </summary>
		internal TrackedArrayList children;

		/// <summary>
		/// List of attributes
		/// </summary>
		internal TrackedArrayList attributes;

		internal int depth;

		internal int lineNumber;

		internal int columnNumber;

		internal int childCount;

		/// <summary>
		/// True only for nodes made by the parameterless constructor, which creates their own
		/// lists; false when the lists were handed in.
		/// </summary>
		private bool isOwner;

		/// <summary>
		/// Child count, next sibling and last child
		/// </summary>
		private EncryptorTransform.WordPair links;

		/// <summary>
		/// Text of the node
		/// </summary>
		internal TextBuilder textBuffer = new TextBuilder(16);

		/// <summary>
		/// Runs once, before the type is first used, so the initialization call precedes any node
		/// construction.
		/// </summary>
		static TreeNode()
		{
			nsoftware.ZenviRio.EditUser.EnsureInitialized();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public TreeNode()
		{
			children = new TrackedArrayList();
			attributes = new TrackedArrayList();
			Context = new LoginInfo();
			isOwner = true;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		internal TreeNode(TreeNode e, LoginInfo p, TrackedArrayList @as, TrackedArrayList by, int @do, int ex)
		{
			// The parent is stored in Metadata, which GetParentNode and FindValue cast back to
			// TreeNode; lineNumber is left at zero here.
			Metadata = e;
			Context = p;
			isOwner = false;
			attributes = @as;
			children = by;
			depth = @do;
			columnNumber = ex;
		}

		/// <summary>
		/// return parent node
		/// </summary>
		public TreeNode GetParentNode()
		{
			return Metadata as TreeNode;
		}

		/// <summary>
		/// return number of child nodes
		/// </summary>
		public int GetDepth()
		{
			// Returns the child count kept in links, which InsertAfter increments; the depth field
			// is not used.
			return links.Rounds;
		}

		/// <summary>
		/// return the value paired with a name, looking through the parents
		/// </summary>
		public string FindValue(string e)
		{
			// A pair matches when either side equals the name, and the left text is returned in
			// both cases.
			for (int i = 0; i < children.ElementCount(); i++)
			{
				TextPair pair = (TextPair)children.ReadAt(i);
				if (nsoftware.core.AboutBox.Ⴓ<string, string>(pair.GetRightText(), e, 'ʃ', 649)
					|| nsoftware.core.AboutBox.Ⴓ<string, string>(pair.GetLeftText(), e, '\u0308', 770))
				{
					return pair.GetLeftText();
				}
			}

			// No local match, so the search moves up one level; at the root it ends with the
			// fallback string below.
			if (Metadata != null)
			{
				return ((TreeNode)Metadata).FindValue(e);
			}

			return CertificateSaveDialog.Ⴅ(27, 1902181544, 5);
		}

		/// <summary>
		/// return node at path
		/// </summary>
		public TreeNode SelectNode(ConnectionSettings e, bool p)
		{
			TreeNode node = null;
			string text = e.NextToken();
			// A token equal to this literal keeps the step on the current node; the next literal
			// moves it to the parent.
			if (nsoftware.core.AboutBox.Ⴓ<string, string>(text, ErrorFormatter.Ⴅ(null, 915542214, 7), 'H', 66))
			{
				node = this;
			}
			else if (nsoftware.core.AboutBox.Ⴓ<string, string>(text, ErrorFormatter.Ⴅ(null, 915544916, 2), '¸', 178))
			{
				node = Metadata as TreeNode;
			}
			else
			{
				string index = CertificateSaveDialog.Ⴅ(5, 1902181550, 3);
				// Splits a bracketed predicate off the token: the part between the delimiters
				// becomes index, and the part before it becomes the name.
				int num = CbcCipher.IndexOfString<string, string>(text, StringTables.DecodeString(8L, 1978552437, 14, 5), 1011, 1018);
				if (num > -1)
				{
					int end = ExtendedNode.ႣႨ<string, string>(text, NativeStrings.DecodeString(4, 818730306, typeof(ႤႠႰ)), num, 271, 277);
					index = XteaDecryptor2.TrimText<string>(ByteCopier.ႰႭ(text, num + 1, end), 'ɻ', 525);
					text = XteaDecryptor2.TrimText<string>(ByteCopier.ႰႭ(text, 0, num), 'ȯ', 601);
				}

				// A prefixed name is rewritten by replacing its prefix with the value FindValue
				// resolves; an unresolved prefix ends the whole selection with null.
				int colon = CbcCipher.IndexOfString<string, string>(text, ErrorFormatter.Ⴅ(null, 915544908, 2), 414, 407);
				if (colon != -1)
				{
					string value = FindValue(XteaDecryptor2.TrimText<string>(ByteCopier.ႰႭ(text, 0, colon), '\u033B', 845));
					if (TextFileWriter.MeasureLength<string>(value, 846, 787) == 0)
					{
						return null;
					}

					if (!nsoftware.core.AboutBox.Ⴓ<string, string>(value, StringTables.DecodeString(12L, 1978554295, 0, 5), 'ʕ', 670))
					{
						value = CipherEncryptor2.ConcatStrings<string, string>(value, StringTables.DecodeString(15L, 1978554298, 10, 8), '\u0348', '\u030C');
					}

					text = CipherEncryptor2.ConcatStrings<string, string>(value, XteaDecryptor2.TrimText<string>(ByteCopier.ႤႥ(text, colon + 1), '§', 209), '\u030F', '\u034B');
				}

				// When p is true the step tests this node itself, so a name mismatch fails
				// immediately.
				if (TextFileWriter.MeasureLength<string>(text, 850, 783) > 0 && p && !HasAttribute(text))
				{
					return null;
				}

				// Without a predicate, or with no children, a plain step takes the first child
				// whose name matches.
				if (TextFileWriter.MeasureLength<string>(index, 623, 562) <= 0 || firstChild == null)
				{
					if (!p)
					{
						node = FindNode(text);
					}
				}
				else if (IsNumber(index))
				{
					int position = ParseNumber(index);
					// Positions are one-based and bounded by the child count. For example, "00"
					// parses to 0 and returns null.
					if (position < 1 || position > links.Rounds)
					{
						return null;
					}

					if (p)
					{
						if (position != 1)
						{
							return null;
						}
					}
					else
					{
						// Counts only same-named children. For position 2 and children A, B, A
						// with name A, the first A brings it to 1, B is skipped, and the second A
						// reaches 0 and is chosen.
						for (TreeNode child = firstChild; child != null; child = child.links.Left)
						{
							if (child.HasAttribute(text) && --position == 0)
							{
								node = child;
								break;
							}
						}
					}
				}
				else
				{
					bool byAttribute = true;
					string name = null;
					string expected = null;

					// This predicate form substitutes a fixed attribute name and value and then
					// takes the attribute path below.
					if (CipherConfigurator.Ⴓ<string, string>(index, LoginInfo.DecodeString(1162234357, 3, '\u0095'), 241, 'û'))
					{
						name = CertificateSaveDialog.Ⴅ(5, 1902181547, 6);
						expected = CertificateSaveDialog.Ⴅ(31, 1902181549, 0);
					}
					else if (CipherConfigurator.Ⴓ<string, string>(index, LoginInfo.DecodeString(1162234346, 0, 'Ù'), 837, '\u034F'))
					{
						// This form walks back from the last child through previousSibling; an
						// optional number after the separator skips that many matching children
						// counted from the end, and a non-numeric number makes the step fail.
						byAttribute = false;
						int skip = 0;
						int dash = CbcCipher.IndexOfString<string, string>(index, EnumHelper.Ⴄ(null, 1536491521, null, 6), 414, 407);
						if (dash > -1)
						{
							string offset = XteaDecryptor2.TrimText<string>(ByteCopier.ႤႥ(index, dash + 1), 'ώ', 952);
							if (!IsNumber(offset))
							{
								return null;
							}

							skip = ParseNumber(offset);
						}

						for (TreeNode child = links.Right; child != null; child = child.previousSibling)
						{
							if (child.HasAttribute(text))
							{
								if (skip == 0)
								{
									node = child;
									break;
								}

								skip--;
							}
						}
					}
					else
					{
						// The separator is searched from position 1; if it is missing or right
						// after the first character, only the name is taken and expected stays
						// null.
						int equals = ExtendedNode.ႣႨ<string, string>(index, NativeStrings.DecodeString(5, 818730319, typeof(KeyStringComparer)), 1, 326, 348);
						if (equals <= 1)
						{
							name = XteaDecryptor2.TrimText<string>(ByteCopier.ႤႥ(index, 1), 'ǌ', 442);
						}
						else
						{
							name = XteaDecryptor2.TrimText<string>(ByteCopier.ႰႭ(index, 1, equals), '^', 40);
							equals++;
							int last = TextFileWriter.MeasureLength<string>(index, 1006, 947) - 1;

							// A value quoted at its end must open with the same quote right after
							// the separator, otherwise the step fails. For example, a value
							// written as 'abc' yields abc once both quotes are dropped.
							char quote = SlotPair.ReadChar<string>(index, last, 'ƙ', 'Ʈ');
							if (quote == '"' || quote == '\'')
							{
								if (SlotPair.ReadChar<string>(index, equals, 'Ƴ', 'Ƅ') != quote)
								{
									return null;
								}

								equals++;
							}

							quote = SlotPair.ReadChar<string>(index, last, '\u0095', '¢');
							if (quote == '"' || quote == '\'')
							{
								last--;
							}

							expected = XteaDecryptor2.TrimText<string>(ByteCopier.ႰႭ(index, equals, last + 1), 'ǥ', 403);
						}
					}

					// With p true, this node must carry the attribute; otherwise the first
					// same-named child carrying it is chosen.
					if (byAttribute)
					{
						if (p)
						{
							if (!MatchesAttribute(name, expected))
							{
								return null;
							}
						}
						else
						{
							for (TreeNode child = firstChild; child != null; child = child.links.Left)
							{
								if (child.HasAttribute(text) && child.MatchesAttribute(name, expected))
								{
									node = child;
									break;
								}
							}
						}
					}
				}
			}

			// After a self-test passes, the result is always this node, replacing any node chosen
			// above.
			if (p)
			{
				node = this;
			}

			// The last token returns whatever was found, including null; otherwise a missing node
			// stops the walk, and a found node handles the next token as a child step.
			if (!e.MoveNext())
			{
				return node;
			}

			if (node == null)
			{
				return null;
			}

			return node.SelectNode(e, false);
		}

		/// <summary>
		/// check the node name
		/// </summary>
		public bool HasAttribute(string e)
		{
			// An empty name, or one equal to this literal, matches any node; other names are
			// checked against Context.
			if (TextFileWriter.MeasureLength<string>(e, 428, 497) == 0
				|| nsoftware.core.AboutBox.Ⴓ<string, string>(e, ErrorText.Ⴃ(null, 2, '9', 1841368682), 'Ǵ', 510))
			{
				return true;
			}

			return Context.Matches(e);
		}

		private static bool IsNumber(string e)
		{
			// Only digit characters pass, and an empty string counts as a number.
			for (int i = 0; i < TextFileWriter.MeasureLength<string>(e, 5, 88); i++)
			{
				if (!CipherHelpers.IsDigitMatch(SlotPair.ReadChar<string>(e, i, '\u0083', '´'), 'Θ', 1019))
				{
					return false;
				}
			}

			return true;
		}

		private static int ParseNumber(string e)
		{
			int num = 0;
			for (int i = 0; i < TextFileWriter.MeasureLength<string>(e, 818, 879); i++)
			{
				// Builds the value in decimal. For example, "12" gives 0*10+1=1, then 1*10+2=12.
				num = num * 10 + (SlotPair.ReadChar<string>(e, i, '\u0337', '\u0300') - 48);
			}

			return num;
		}

		/// <summary>
		/// check for an attribute with the given name and value
		/// </summary>
		public bool MatchesAttribute(string e, string p)
		{
			// A name with a separator is split into a prefix and a local name; without a prefix,
			// any attribute prefix is accepted.
			string prefix = CertificateSaveDialog.Ⴅ(5, 1902181551, 2);
			int separator = CbcCipher.IndexOfString<string, string>(e, ErrorFormatter.Ⴅ(p, 915544907, 5), 837, 844);
			if (separator >= 0)
			{
				prefix = ByteCopier.ႰႭ(e, 0, separator);
				e = ByteCopier.ႤႥ(e, separator + 1);
			}

			for (int i = 0; i < attributes.ElementCount(); i++)
			{
				ConnectionInfo attribute = (ConnectionInfo)attributes.GetItem(i);
				if ((TextFileWriter.MeasureLength<string>(prefix, 485, 440) <= 0
						|| nsoftware.core.AboutBox.Ⴓ<string, string>(attribute.GetPassword(), prefix, 'ϟ', 981))
					&& nsoftware.core.AboutBox.Ⴓ<string, string>(attribute.GetHost(), e, 'ȸ', 562)
					&& nsoftware.core.AboutBox.Ⴓ<string, string>(attribute.GetDomain(), p, '8', 50))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// add a child at the end
		/// </summary>
		public void AppendChild(TreeNode e)
		{
			// The parent is set first, then the child is inserted after the current last child.
			e.Metadata = this;
			InsertAfter(links.Right, e);
		}

		private void InsertAfter(TreeNode e, TreeNode p)
		{
			// The count rises before the branch, so it also covers the InsertFirst path.
			links.Rounds = links.Rounds + 1;
			// An empty list, no recorded last child, or no anchor makes the new node the first
			// child instead.
			if (firstChild == null || links.Right == null || e == null)
			{
				InsertFirst(p);
				return;
			}

			// Splices p between e and e's old next sibling; if e was last, p becomes the last
			// child.
			TreeNode next = e.links.Left;
			e.links.Left = p;
			p.previousSibling = e;
			p.links.Left = next;
			if (next == null)
			{
				links.Right = p;
			}
		}

		private void InsertFirst(TreeNode e)
		{
			// Prepends to an existing chain, leaving the last child unchanged.
			if (firstChild != null)
			{
				e.links.Left = firstChild;
				firstChild.previousSibling = e;
				firstChild = e;
			}
			else
			{
				links.Right = e;
				firstChild = e;
				e.links.Left = null;
				e.previousSibling = null;
			}
		}

		/// <summary>
		/// return first child with the given name
		/// </summary>
		public TreeNode FindNode(string e)
		{
			TreeNode node = firstChild;
			while (node != null)
			{
				if (node.HasAttribute(e))
				{
					return node;
				}

				node = node.links.Left;
			}

			return null;
		}

		/// <summary>
		/// return child at position
		/// </summary>
		public TreeNode GetNodeAt(int e)
		{
			TreeNode node = firstChild;
			// The position is zero-based; past the end the result is null, and a negative position
			// returns the first child.
			while (e-- > 0 && node != null)
			{
				node = node.links.Left;
			}

			return node;
		}

		/// <summary>
		/// return text
		/// </summary>
		public string BuildVersionText()
		{
			return textBuffer.ToString();
		}

		/// <summary>
		/// clone
		/// </summary>
		public override object Clone()
		{
			// The copy is shallow, so it shares the lists, context and text buffer with the
			// source.
			return MemberwiseClone();
		}

		internal static Encoding GetEncodingFor(int e, char p)
		{
			Encoding unicode = null;
			// Returns Encoding.Default only when p XOR e equals 100, and null otherwise.
			if (((p ^ e) - 100) == 0)
			{
				unicode = Encoding.Default;
			}

			return unicode;
		}

		internal static void ConfigureGridRows<T0>(T0 e, int p, int @as, short by) where T0 : System.Windows.Forms.DataGridView
		{
			// Sets the row count only when the XOR of the two numbers is 68.
			if (((by ^ @as) - 68) == 0)
			{
				e.RowCount = p;
			}
		}

		internal static void ConfigureCellStyle<T0>(T0 e, DataGridViewTriState p, char @as, char by) where T0 : System.Windows.Forms.DataGridViewCellStyle
		{
			// Sets the wrap mode only when the XOR of the two characters is 127.
			if (((@as ^ by) - 127) == 0)
			{
				e.WrapMode = p;
			}
		}
	}
}
