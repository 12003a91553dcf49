/*
 * Looks up text pairs and name entries held by the writer, and routes each written character. Pair
 * lookup walks the Entries scopes from last to first. Name resolution reuses a cached LoginInfo or
 * builds one by splitting the name at a colon. ProcessChar copies each character into up to two
 * optional buffers, then writes it.
 */
namespace Codec
{
	sealed internal partial class CharacterWriter : TextBufferBase
	{
		private TextPair FindPairByRightText(string value)
		{
			if (value == null)
			{
				value = CertificateSaveDialog.GetString(27, 1902181549, 0);
			}
			// Walking backward lets later scopes take precedence; null scopes are skipped, and no
			// match returns null.
			for (int p = Entries.ElementCount() - 1; p >= 0; p--)
			{
				TrackedArrayList scope = (TrackedArrayList)Entries.ReadAt(p);
				if (scope == null)
				{
					continue;
				}
				for (int i = 0; i < scope.ElementCount(); i++)
				{
					TextPair pair = (TextPair)scope.ReadAt(i);
					if (!nsoftware.core.AboutBox.NotEqual<string, string>(value, pair.GetRightText(), 'ϒ', 984))
					{
						return pair;
					}
				}
			}
			return null;
		}

		private LoginInfo ResolveName(string name)
		{
			LoginInfo cached = TryGetEntry(name) as LoginInfo;
			if (cached != null)
			{
				string expanded = ExpandName(cached.Alias) as string;
				// A cached entry whose alias now expands differently is re-added with the new
				// expansion.
				if (ErrorFormatter.NotEqual<string, string>(expanded, cached.Prefix, 32, 15))
				{
					return AddEntry(name, cached.Alias, cached.Source, expanded) as LoginInfo;
				}
				return cached;
			}
			string prefix = CertificateSaveDialog.GetString(7, 1902181551, 2);
			string localName = name;
			int colon = EntryFactory.IndexOfChar<string>(name, ':', '\u0329', 836);
			// A colon at index 0, or no colon, keeps the default prefix and the whole name.
			if (colon > 0)
			{
				prefix = ByteCopier.Substring(name, 0, colon) as string;
				localName = ByteCopier.SubstringFrom(name, colon + 1) as string;
			}
			return AddEntry(name, prefix, localName, ExpandName(prefix) as string) as LoginInfo;
		}

		protected internal void ProcessChar(char c)
		{
			if (Buffer != null)
			{
				Buffer.AppendChar(c);
			}
			if (state2.TrailerBuffer != null)
			{
				state2.TrailerBuffer.AppendChar(c);
			}
			// Counts every character, buffered or not, before WriteChar runs.
			state2.Timeout++;
			WriteChar(c);
		}
	}
}
