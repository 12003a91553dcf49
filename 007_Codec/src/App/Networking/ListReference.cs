#pragma warning disable 1591

namespace App.Networking
{

	/// <summary>
	/// <p>The <c>ListReference</c> node refers to a list entry by its list ID or its full name.</p>
	/// </summary>
	internal sealed class ListReference : ListItemBase
	{ // ListReference
		
		private string fullName;
		
		private DesEncryptor.CipherNames names = new DesEncryptor.CipherNames();
		
		internal ListReference(object context, string value, string idValue, string text, int defaultResult, int altResult, int kind) : base (context, idValue, text, defaultResult, altResult, kind)
		{
			// All three names start equal to the constructor value, which marks "no value set" for
			// HasChanges and BuildXml.
			names.CipherName = value;
			fullName = value;
			names.ModeName = value;
		} // ListReference
		
		
		/// <summary>
		/// <p>Store the list ID for <em>this</em> element.</p>
		/// </summary>
		/// <param name="value">Text to store
		/// </param>
		internal void SetListId(string value)
		{
			if (value == null) value = "";
			names.CipherName = value;
			// Setting the list ID puts the full name back to the unset value so only one of the
			// two is sent.
			fullName = names.ModeName;
			SetDirty(true);
		} // SetListId
		
		
		/// <summary>
		/// <p>Store the full name for <em>this</em> element.</p>
		/// </summary>
		/// <param name="value">Full name
		/// </param>
		internal void SetFullName(string value)
		{
			if (value == null) value = "";
			// Setting the full name clears the list ID in the same way, the reverse of SetListId.
			names.CipherName = names.ModeName;
			fullName = value;
			SetDirty(true);
		} // SetFullName
		
		
		/// <summary>
		/// Hides the base GetKind; through this type it returns the list ID, through a ListItemBase
		/// reference the item kind.
		/// </summary>
		internal new string GetKind()
		{ // GetKind
			return names.CipherName;
		} // GetKind
		
		
		/// <summary>
		/// <p>Retrieve the full name for <em>this</em> element.</p>
		/// </summary>
		/// <returns>Full name of the item
		/// </returns>
		internal new string IsGated()
		{ // IsGated
			return fullName;
		} // IsGated
		
		
		/// <summary>
		/// <p>Parse the child elements from an xml string.</p>
		/// </summary>
		/// <param name="xml">xml string to parse
		/// </param>
		internal override void ParseXml(string xml)
		{ // ParseXml
			int start, end;
			// Both values are reset first, so an element missing from the xml reads back as unset.
			names.CipherName = names.ModeName;
			fullName = names.ModeName;
			if (! xml.Equals(""))
			{
				xml = xml.Trim();
				start = xml.IndexOf("<ListID>");
				if (start != - 1)
				{
					end = xml.IndexOf("</ListID>");
					if (end != - 1)
					{
						// The list ID is taken as is, while the full name is unescaped, matching
						// how BuildXml writes them.
						names.CipherName = ByteUtil.X(xml, start + 8, end);
					} // if
				} // if
				start = xml.IndexOf("<FullName>");
				if (start != - 1)
				{
					end = xml.IndexOf("</FullName>");
					if (end != - 1) fullName = XmlText.UnescapeXml(ByteUtil.X(xml, start + 10, end));
				} // if
			} // if
		} // ParseXml
		
		
		/// <summary>
		/// <p>Build the xml of the node, or an empty string on failure.</p>
		/// </summary>
		/// <returns>xml string; string.Empty on failure.
		/// </returns>
		internal override string BuildXmlSafe()
		{ // BuildXmlSafe
			string xml;
			try
			{
				xml = BuildXml();
			} // try
			catch (CryptoException)
			{
				xml = "";
			} // catch
			return xml;
		} // BuildXmlSafe
		
		
		/// <summary>
		/// <p>Checks for changes in this node.</p>
		/// </summary>
		/// <returns><c>true</c> there are changes, <c>false</c> there are no changes.
		/// </returns>
		internal override bool HasChanges()
		{ // HasChanges
			// A node counts as changed when either the list ID or the full name differs from the
			// unset value.
			return ! names.CipherName.Equals(names.ModeName) || ! fullName.Equals(names.ModeName);
		} // HasChanges
		
		
		internal override string BuildXml()
		{ // BuildXml
			string xml = "<" + GetDisplayName() + ">";
			// In restricted mode the full name takes priority when set; otherwise the list ID
			// does. Either way exactly one child is written, even if both are unset.
			if (IsRestricted())
			{
				if (! fullName.Equals(names.ModeName)) xml = xml + "<FullName>" + XmlText.EscapeXml(fullName) + "</FullName>";
				else xml = xml + "<ListID>" + names.CipherName + "</ListID>";
			} // if
			else
			{
				if (! names.CipherName.Equals(names.ModeName)) xml = xml + "<ListID>" + names.CipherName + "</ListID>";
				else xml = xml + "<FullName>" + XmlText.EscapeXml(fullName) + "</FullName>";
			} // else
			xml = xml + "</" + GetDisplayName() + ">";
			return xml;
		} // BuildXml
	} // ListReference
} // App.Networking
#pragma warning restore 1591
