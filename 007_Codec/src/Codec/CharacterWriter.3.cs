/*
 * Finishes markup pieces collected in attributeTable: end tags, comments, processing instructions,
 * meta text and special sections. Each handler passes the text on and then empties attributeTable
 * with SetCapacity(0). When state2.IsSecure, an end tag must match the top name on the Entities
 * stack, and the prefix mappings in the top frame of Entries are ended. FindEntry, ResolveValue
 * and AddEntry cache LoginInfo records in entries, keyed by name, or by name plus prefix. Entries
 * holds one frame per open element: ResetMessages pushes a null frame, AppendNode creates it on
 * first use, and ClearPending drops it.
 */
using System.Collections;

namespace Codec
{
	internal sealed partial class CharacterWriter : TextBufferBase
	{
		private void ReadEntries(bool selfClosing)
		{
			EmitValue(0);
			string name = attributeTable.ToString();
			// With IsSecure, the name is split and resolved through FindEntry; otherwise a
			// LoginInfo is built from the raw name.
			LoginInfo info = state2.IsSecure ? FindEntry(name) : new LoginInfo(name);
			if (atEnd && ByteCopier.ႤႣ(name, LoginInfo.DecodeString(1162234362, 3, '³')))
			{
				atEnd = false;
			}
			EndElement(info.Prefix, info.Source, name, selfClosing);
			// The open Chain node gets its line and child values, is attached to its parent, and
			// Chain moves up; a node with no parent stays current.
			if (isDirty && Chain != null)
			{
				Chain.lineNumber = state2.Timeout;
				// A self-closing tag takes columnNumber instead of depth.
				if (!selfClosing)
				{
					Chain.childCount = depth;
				}
				else
				{
					Chain.childCount = Chain.columnNumber;
				}
				if (Chain.GetParentNode() != null)
				{
					Chain.GetParentNode().AppendChild(Chain);
					Chain = Chain.GetParentNode();
				}
			}
			if (state2.IsSecure)
			{
				// An empty stack, or a name that differs from the popped one, throws code 201.
				if (Entities.IsEmpty() || !ItemProcessor.ValuesEqual<object, object>(name, Entities.PopLast(), 752, '˸'))
				{
					throw new CodedException(201, CipherEncryptor2.ConcatStrings<string, string>(CertificateSaveDialog.Ⴅ(6, 1902178438, 1), name, 'ɪ', 'Ȯ'));
				}
				Entities.PadTo(Entities.ElementCount() - 1);
				GetAttributeCount();
				// The frame is null when ResetMessages pushed it and no AppendNode followed, so no
				// mappings are ended.
				TrackedArrayList frame = (TrackedArrayList)Entries.ReadAt(Entries.ElementCount() - 1);
				if (frame != null)
				{
					for (int i = 0; i < frame.ElementCount(); i++)
					{
						TextPair mapping = (TextPair)frame.ReadAt(i);
						EndPrefixMapping(mapping.GetLeftText());
					}
				}
			}
			// The top frame must be dropped only after its mappings were ended above.
			ClearPending();
			Pending = ႠႣ(CertificateSaveDialog.Ⴅ(27, 1902181544, 5));
			attributeTable.SetCapacity(0);
		}

		private void CloseSource()
		{
			EmitValue(0);
			Comment(attributeTable.ToString());
			attributeTable.SetCapacity(0);
		}

		private void ProcessTokens()
		{
			EmitValue(0);
			string text = attributeTable.ToString();
			// Only the text after the marker is searched; each match gives a key in group 1 and a
			// value in group 3.
			int index = CbcCipher.IndexOfString<string, string>(text, LoginInfo.DecodeString(1162233746, 7, '?'), 633, 624);
			if (index > -1)
			{
				string rest = ByteCopier.ႤႥ(text, index + 1);
				MatchCursor match = (MatchCursor)defaultDispatcher.Search(rest);
				if (match.IsMatched())
				{
					do
					{
						string key = match.GetGroupValue(1) as string;
						string value = match.GetGroupValue(3) as string;
						// One key goes to SetText; every other pair is queued in Errors.
						if (!ByteCopier.ႤႣ(key, LoginInfo.DecodeString(1162233116, 3, ',')))
						{
							RegexSearcher.AddItem<object, ArrayList>(Errors, new ConnectionInfo(key, CertificateSaveDialog.Ⴅ(17, 1902181544, 5), CertificateSaveDialog.Ⴅ(14, 1902181541, 8), value), 'ͷ', 802);
						}
						else
						{
							SetText(value);
						}
					}
					while (match.MoveNext());
				}
			}
			ProcessingInstruction(text);
			// Errors lives only for the ProcessingInstruction call above.
			NativeHandle.ClearList<ArrayList>(Errors, 667, 649);
			attributeTable.SetCapacity(0);
		}

		private void SkipWhitespace()
		{
			EmitValue(0);
			Meta(attributeTable.ToString());
			attributeTable.SetCapacity(0);
		}

		private void ValidateCurrent()
		{
			SpecialSection(XteaDecryptor2.TrimText<string>(attributeTable.ToString(), 'Ĝ', 362), state2.HeaderBuffer.ToString());
			if (isDirty && nsoftware.core.AboutBox.Ⴓ<string, string>(attributeTable.ToString(), EnumHelper.Ⴄ(null, 1536491868, null, 4), '͉', 835) && Chain != null)
			{
				Chain.textBuffer.AppendBuilder(state2.HeaderBuffer);
			}
			attributeTable.SetCapacity(0);
			// Both buffers are reset so the next section starts empty.
			state2.HeaderBuffer.SetCapacity(0);
		}

		private LoginInfo FindEntry(string name)
		{
			// A cached entry is re-resolved, and a new entry is added when ErrorFormatter.ႨႠ holds
			// for the old and new prefix.
			LoginInfo entry = TryGetEntry(name);
			if (entry != null)
			{
				string resolved = ResolveValue(entry.Alias);
				if (ErrorFormatter.ႨႠ<string, string>(resolved, entry.Prefix, 822, 793))
				{
					entry = AddEntry(name, entry.Alias, entry.Source, resolved);
				}
				return entry;
			}
			// For "a:b", colon is 1, localName is "b" and alias is "a"; a leading colon keeps the
			// default alias.
			int colon = EntryFactory.IndexOfChar<string>(name, ':', '\u0090', 253);
			string localName = ByteCopier.ႤႥ(name, colon + 1);
			string alias = CertificateSaveDialog.Ⴅ(18, 1902181551, 2);
			if (colon > 0)
			{
				alias = ByteCopier.ႰႭ(name, 0, colon);
			}
			string prefix = ResolveValue(alias);
			return AddEntry(name, alias, localName, prefix);
		}

		private string ResolveValue(string alias)
		{
			DataItemBase item = ႠႣ(alias);
			if ((object)item as TextPair != null)
			{
				return ((TextPair)(object)item).GetLeftText();
			}
			CodedException error = new CodedException(202, StringTables.DecodeString(0L, 1978554782, 14, 7));
			// An unresolved alias throws code 202 unless IsPreserveWhitespace is set; in that case
			// it is reported and a fallback is returned.
			if (!IsPreserveWhitespace())
			{
				throw error;
			}
			ReportError(error);
			return CertificateSaveDialog.Ⴅ(20, 1902181541, 8);
		}

		private string ExpandName(string alias)
		{
			// A null or empty alias returns a fixed string without any lookup.
			if (alias == null || TextFileWriter.MeasureLength<string>(alias, 464, 397) == 0)
			{
				return CertificateSaveDialog.Ⴅ(18, 1902181550, 3);
			}
			DataItemBase item = ႠႣ(alias);
			if ((object)item as TextPair != null)
			{
				return ((TextPair)(object)item).GetLeftText();
			}
			CodedException error = new CodedException(203, CertificateSaveDialog.Ⴅ(5, 1902178474, 6));
			// Code 203 is thrown unless IsNamespaceAware; otherwise it is reported.
			if (!IsNamespaceAware())
			{
				throw error;
			}
			ReportError(error);
			return CertificateSaveDialog.Ⴅ(31, 1902181549, 0);
		}

		private LoginInfo TryGetEntry(string key)
		{
			object value = (LoginInfo)NetworkHelper.GetEntry(entries, key);
			return value as LoginInfo;
		}

		internal LoginInfo AddEntry(string name, string alias, string source, string prefix)
		{
			string key = name;
			// With a non-empty prefix the key is name, separator and prefix, so one name can have
			// an entry per prefix.
			if (prefix != null && TextFileWriter.MeasureLength<string>(prefix, 398, 467) > 0)
			{
				key = XteaEncryptor3.JoinStrings<string, string, string>(key, ErrorFormatter.Ⴅ(null, 915544907, 5), prefix, 'ŏ', 273);
			}
			LoginInfo entry = (LoginInfo)NetworkHelper.GetEntry(entries, key);
			if (entry != null)
			{
				return entry;
			}
			entry = new LoginInfo(alias, source, prefix, name);
			NetworkHelper.SetEntry(entries, key, entry);
			if (prefix != null && TextFileWriter.MeasureLength<string>(prefix, 539, 582) > 0)
			{
				// The bare name is also mapped, replacing any earlier entry under it.
				NetworkHelper.SetEntry(entries, name, entry);
			}
			return entry;
		}

		private void ClearPending()
		{
			// The guard keeps an empty stack from shrinking below zero.
			if (Entries.ElementCount() > 0)
			{
				Entries.PadTo(Entries.ElementCount() - 1);
			}
		}

		private void ResetMessages()
		{
			RegexSearcher.AddItem<object, ArrayList>(Entries, null, 'Ϻ', 943);
		}

		private void AppendNode(TextPair node)
		{
			int index = Entries.ElementCount() - 1;
			TrackedArrayList frame = (TrackedArrayList)Entries.ReadAt(index);
			if (frame == null)
			{
				frame = new TrackedArrayList();
				Entries.InsertRecorded(frame, index);
			}
			RegexSearcher.AddItem<object, ArrayList>(frame, node, 'ô', 161);
		}
	}
}
