/*
 * Holds the parts of an address as strings, plus a ship-to name and a default ship-to flag. It
 * reads them from an XML fragment and writes them back as a qbxml fragment. Setting text goes
 * through z or i(text, wrap), which clear every part and then copy the child elements into the
 * fields. Reading text goes through h, which calls xG and turns any exception into an empty
 * string. xG chooses which elements to write from the session version that iR reports and from the
 * fat, fau, fav and faw switches. ToXml wraps that fragment in the element named by GetXmlName.
 */
using System;
using System.Globalization;

namespace rqo240H
{
	/// <summary>
	/// The .NET ADO.NET MSQBooks data component: Address component.
	/// </summary>
	internal sealed class AddressField : QbField
	{
		/// <summary>
		/// HasValue, xt and xG call Equals, Length or Trim on these parts, so a null value stored
		/// here would throw there.
		/// </summary>
		private string   addr1;
		private string   addr2;
		private string   addr3;
		private string   addr4;
		private string   addr5;
		private string   city;
		private string   state;
		private string   postalCode;
		private string   country;
		private string   note;
		private string   defaultValue;
		private string   shipToName;

		/// <summary>
		/// hasShipToName is set by M even for an empty name, and hasDefaultShipTo by G even for
		/// false. These flags, not the stored values, decide whether Name and DefaultShipTo are
		/// written and whether HasValue counts them.
		/// </summary>
		private bool     hasShipToName;
		private bool     isDefaultShipTo;
		private bool     hasDefaultShipTo;

		/// <summary>
		/// These switches are read only by xG, y, b and xs. For example, fat true with fau false
		/// leaves Addr3 to Addr5, Country and Note out of the long form, and throws 211 when addr3
		/// is non-empty.
		/// </summary>
		internal bool    fat = false;
		internal bool    fau = false;
		internal bool    fav = false;
		internal bool    faw = false;			
	
		public AddressField(object parent, object owner)
		{
			this.ownerObject = owner;
			this.defaultValue = "";
			this.Clear();
			this.fat = false;
			this.fav = false;
			this.fau = false;
		}
		/// <summary>
		/// Clear resets every part and both ship-to flags. It leaves defaultValue and the four
		/// switches alone, so a reparse keeps the current output mode.
		/// </summary>
		private void Clear()
		{
			this.addr1 = "";
			this.addr2 = "";
			this.addr3 = "";
			this.addr4 = "";
			this.addr5 = "";
			this.city = "";
			this.state = "";
			this.postalCode = "";
			this.country = "";
			this.note = "";
			this.shipToName = "";
			this.hasShipToName = false;
			this.isDefaultShipTo = false;
			this.hasDefaultShipTo = false;
		}
		/// <summary>
		/// Seeds every address part and defaultValue with the same value. It always starts without
		/// a ship-to name, without a default ship-to flag and without an owner object.
		/// </summary>
		internal AddressField(object parent, string value, string name, string xmlName, int usage, int access, int kind) : base(parent, name, xmlName, usage, access, kind)
		{
			this.addr1 = value;
			this.addr2 = value;
			this.addr3 = value;
			this.addr4 = value;
			this.addr5 = value;
			this.note = value;
			this.city = value;
			this.state = value;
			this.postalCode = value;
			this.country = value;
			this.defaultValue = value;
			this.ownerObject = null;
			this.shipToName = "";
			this.hasShipToName = false;
			this.isDefaultShipTo = false;
			this.hasDefaultShipTo = false;
		}

		//user-accessible utils
		public void i(string value) {//set addr line 1
			addr1 = value;
			ExpandedXmlStreamParser.p(value);
		}
		public string s() {//get addr line 1
			string retS = addr1;
			return retS;
		}
		public void N(string value) {//set addr line 2
			addr2 = value;
			ExpandedXmlStreamParser.p(value);
		}
		public string G() {//get addr line 2
			string retS = addr2;
			return retS;
		}
		public void C(string value) {//set addr line 3
			addr3 = value;
			ExpandedXmlStreamParser.p(value);
		}
		public string V() {//get addr line 3
			string retS = addr3;
			return retS;
		}
		public void u(string value) {//set addr line 4
			addr4 = value;
			ExpandedXmlStreamParser.p(value);
		}
		public string J() {//get addr line 4
			string retS = addr4;
			return retS;
		}
		public void A(string value) {//set addr line 5
			addr5 = value;
			ExpandedXmlStreamParser.p(value);
		}
		public void y(string value) {//set city
			city = value;
			ExpandedXmlStreamParser.p(value);
		}
		public void b(string value) {//set state/prov/county
			state = value;
			ExpandedXmlStreamParser.p(value);
		}
		public void K(string value) {//set postal code
			postalCode = value;				
			ExpandedXmlStreamParser.p(value);
		}
		public void J(string value) {//set country
			country = value;
			ExpandedXmlStreamParser.p(value);
		}
        public void Q(string value) {//set note
			note = value;
			ExpandedXmlStreamParser.p(value);
		}		
		public void D(bool value) {
			this.fat = value;
		}
		public void s(bool value) {
			this.fau = value;			
		}
		public void V(bool value) {
			this.fav = value;
		}
		public bool y() {
			bool retB = this.fau;
			return retB;
		}
		public bool b() {
			bool retB = this.fav;
			return retB;
		}
		/// <summary>
		/// Because M also sets hasShipToName, M("") still makes xG write an empty Name element and
		/// makes HasValue return true.
		/// </summary>
		public void M(string value)  {//set the name for the shipping address
			shipToName = value;
			ExpandedXmlStreamParser.p(value);
			hasShipToName = true;
		}
		public string O() {//get the name for the shipping address
			string retS = shipToName;
			return retS;			
		}
		/// <summary>
		/// Once G has been called, DefaultShipTo is written in the long form as "true" or "false",
		/// even when the value is false.
		/// </summary>
		public void G(bool value) {//set the default shipping address flag
			isDefaultShipTo = value;			
			hasDefaultShipTo = true;
		}
		public bool F() {//is the default shipping address flag
			bool retB = isDefaultShipTo;
			return retB;			
		}
		public void p(bool value) {
			this.faw = value;			
		}	
        
		/// <summary>
		/// With wrap true the text is a run of sibling elements with no root of its own, for
		/// example "&lt;Addr1&gt;1 Main&lt;/Addr1&gt;&lt;City&gt;Town&lt;/City&gt;".
		/// </summary>
		public void z(string text)	    {//set from xml fragment
			this.i(text, true);
		}

		public void i(string text, bool wrap)	{//set from xml fragment
			// Clear runs first, so any part absent from the new text ends empty instead of keeping
			// its old value.
			this.Clear();
			this.ParseAddress(text, wrap);
		}
		public string h()		        {//get xml fragment
			// Exceptions from xG, including both 211 cases, become "" here. ToXml calls xG
			// directly and lets them through.
			try {
				return this.xG();
			} catch(Exception) {				
				return "";
			}
		}
		internal override void SetText(string value)		//parse address string
		{
			z(value);
		}
		internal override string GetText()
		{
			string retS = h();
			return retS;
		}
		internal void iH(string value)		        {
			z(value);
		}
		internal string z()
		{
			string retS = h();
			return retS;
		}
		internal void ii(string value)		        {
			z(value);
		}

		/// <summary>
		/// With wrap false the text must carry its own root, which "/[1]" selects before its
		/// children are read. Unknown child names are ignored. State, Province and County all fill
		/// the same field, so the last one in document order wins. Name goes through M and so sets
		/// hasShipToName. DefaultShipTo is compared with "true" in lower case, so any other text
		/// stores false but still marks the flag as present.
		/// </summary>
		private void ParseAddress(string text, bool wrap) {

			ExpandedXmlStreamParser parser = new ExpandedXmlStreamParser();
			
			try {					
				parser.Reset();
				parser.SetBuildDom(true);
				
				if (wrap)
				{
					parser.Parse("<Dummy>" + text + "</Dummy>");
					parser.SelectPath("/Dummy");
				}
				else
				{
					parser.Parse(text);				
					parser.SelectPath("/[1]");
				}
				ItemList nodes = parser.GetChildren();
            
				int count = nodes.Count;
				for(int index = 0; index < count; ++index) {
					ParsedElement node = (ParsedElement)nodes[index];
					string name = node.GetName();                    
					if(name.Equals("Addr1"))
						addr1 = node.GetText();
					else if(name.Equals("Addr2"))
						addr2 = node.GetText();
					else if(name.Equals("Addr3"))
						addr3 = node.GetText();
					else if(name.Equals("Addr4"))
						addr4 = node.GetText();
					else if(name.Equals("Addr5"))
						addr5 = node.GetText();
					else if(name.Equals("Note"))
						note = node.GetText();
					else if(name.Equals("City"))
						city = node.GetText();
					else if(name.Equals("State"))
						state = node.GetText();
					else if(name.Equals("Province"))
						state = node.GetText();					
					else if(name.Equals("County"))
						state = node.GetText();					
					else if(name.Equals("PostalCode"))
						postalCode = node.GetText();
					else if(name.Equals("Country"))
						country = node.GetText();
					else if(name.Equals("Name"))
						M(node.GetText());
					else if(name.Equals("DefaultShipTo"))
						G(node.GetText().ToLower(CultureInfo.InvariantCulture).Equals("true"));
				}
			} catch(ComponentException ex) {

				// Parser errors are thrown again as QbxmlException 901, carrying the source text.
				throw new QbxmlException(901, "Error parsing XML in Address: " + ex.GetErrorMessage(), text);
			} 
		}
		/// <summary>
		/// Returns true as soon as any text part is non-empty, so a country or postal code alone
		/// counts. It also returns true when a ship-to name or default flag has been set.
		/// </summary>
		internal override bool HasValue() {//check address has any value
			bool retB;
			bool check = !addr1.Equals("");
			if(check)
				retB = true;				
			else {
				check = !addr2.Equals("");
				if(check)
					retB = true;				
				else {
					check = !this.addr3.Equals("");
					if(check)
						retB = true;
					else {
						check = !addr4.Equals("");
						if(check)
							retB = true;					
						else {
							check = !addr5.Equals("");
							if(check)
								retB = true;						
							else {
								check = !note.Equals("");
								if(check)
									retB = true;					
								else {
									check = !city.Equals("");
									if(check)
										retB = true;					
									else {
										check = !state.Equals("");
										if(check)
											retB = true;					
										else {
											check = !postalCode.Equals("");
											if(check)
												retB = true;					
											else {
												check = !this.country.Equals("");
												if(check)
													retB = true;			
												else {
													check = this.hasShipToName;
													if(check)
														retB = true;
													else {
														check = this.hasDefaultShipTo;
														if(check)
															retB = true;
														else
															retB = false;
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			return retB;
		}       
		internal bool xt() {//check postal code is valid				
			// Accepts 5 or 9 digits, or 10 characters with a hyphen at index 5 and digits
			// elsewhere, after trimming. "12345-6789" passes; "1234-56789" fails at index 4 and
			// "12345 6789" fails at index 5. An empty code has length 0 and fails.
			string code = postalCode.Trim();
			int length = code.Length;
			if(length == 5 || length == 9) {
				for(int index = 0; index < length; index++) {					
					if(code[index] < '0' || code[index] > '9')
						return false;
				}
			} else if(length == 10) {
				for(int index = 0; index < length; index++) {						
					if(index == 5) {
						if(code[index] != '-')
							return false;
					} else if(code[index] < '0' || code[index] > '9')
						return false;
				}
			} else
				return false;
			return true;
		}
		internal bool xx() {//check state,province is valid
			// Only a non-empty state is required; its content is not checked.
			bool retB = this.state.Length > 0;
			return retB;
		}					
		/// <summary>
		/// Without a regional version or fau, this needs one of Addr1 to Addr3, a city, a state and
		/// a postal code that passes xt. With Addr1 "1 Main", City "Town" and State "ST", postal
		/// code "12345" gives true and "1234" gives false.
		/// </summary>
		internal bool xs() {//check address is for order filtering
			bool retB;
			bool check = base.HasRegionalVersion();
			if(check)
				retB = true;
			else {
				check = this.y();
				if(check)
					retB = true;
				else
					retB = ((!this.addr1.Equals("") || !this.addr2.Equals("") || !this.addr3.Equals("")) && (!this.city.Equals("") && this.xx()) && xt());
			}
			return retB;			
		}        
        public string Ed()
        {
            string retS = null;            
            return retS;
        }					
		internal string T(string element, string value)		        //returns qbxml fragment of <element>value</element>
		{
			string retS = e(element, value, true);
			return retS;
		}
		internal string e(string element, string value, bool allowEmpty)		//returns qbxml fragment of <element>value</element>
		{																		//or if allowEmpty is true also supports an empty element
			// Reading value.Length first means value must not be null. For example, e("Addr3", "",
			// false) returns "", while e("Addr3", "", true) returns "<Addr3>" + b("") +
			// "</Addr3>".
			string retS;
			// An empty value is dropped unless allowEmpty is set. The value goes through ExpandedXmlStreamParser.b
			// before it is wrapped.
			bool check = value.Length != 0 ? true : allowEmpty;
			if(!check)
				retS = "";			
			else
				retS = "<" + element + ">" + ExpandedXmlStreamParser.b(value) + "</" + element + ">";			
			return retS;
		}
		internal bool iR(string version)
		{
			// With no session from base.V(), every version test passes, so an address not attached
			// to a session writes all version-gated elements.
			bool retB;
			bool check = base.V() == null;
			if(check)
				retB = true;
			else
				retB = ((QbxmlSession) base.V()).IsVersionAtLeast(version);
			return retB;
		}
		internal string xG()			//returns qbxml fragment
		{
			string retS = "";
			// The state element is renamed only below version 7.0 with a regional version: to
			// Province when qbxmlVersion starts with "CA", otherwise to County. When fat is set
			// instead, a non-empty state throws 211 and an empty one keeps the name State.
			string stateElement = "State";
			
			bool check = iR("7.0") == false;
			if(check) {
				check = base.HasRegionalVersion();
				if(check) {
					check = base.V().qbxmlVersion.StartsWith("CA", StringComparison.Ordinal);
					if(check)
						stateElement = "Province";            
					else {
						check = this.fat == true;
						if(check) {
							check = state.Length > 0;
							if(check)
								throw new QbxmlException(211, "Address state/county is not allowed in UK, AU, or OZ Employee addresses.");
						} else
							stateElement = "County";
					}
				}
			}
			
			// Short form, used at version 6.0 or later with fav set: only Addr1 to Addr5 are
			// written. Addr1 and Addr2 are always written, even when empty; Addr3 to Addr5 are
			// dropped when empty only if faw is set.
			check = iR("6.0") == true && b();
			if(check) {
				retS += this.T("Addr1", addr1);
				retS += this.T("Addr2", addr2);
				retS += e("Addr3", this.addr3, !this.faw);                    
				retS += e("Addr4", addr4, !this.faw);
				retS += e("Addr5", addr5, !this.faw);                    
			} else {
				// Long form order: Name, Addr1 to Addr5, City, state, PostalCode, Country, Note,
				// DefaultShipTo. Addr4 needs version 2.0 and Addr5 needs 6.0. Addr5 and Note are
				// dropped when empty whatever faw says. City, the state element and PostalCode are
				// always written.
				check = addr3.Length > 0 && this.fat == true && fau == false;
				if(check)
					throw new QbxmlException(211, "Address line 3 is not allowed for this operation.");
				check = this.hasShipToName == true;
				if(check)
					retS += this.T("Name", this.shipToName);
				
				retS += this.T("Addr1", addr1);
				retS += this.T("Addr2", addr2);
				check = this.fat == true && fau == false;
				if(!check) {
					retS += e("Addr3", addr3, !this.faw);
					check = iR("2.0");
					if(check)
						retS += e("Addr4", addr4, !this.faw);
					check = iR("6.0");
					if(check)
						retS += e("Addr5", addr5, false);
				}
				retS += T("City", city);
				retS += T(stateElement, state);
				retS += T("PostalCode", postalCode);
				check = this.fat == false;
				if(check)
					retS += e("Country", country, !this.faw);

				check = iR("6.0") == true && this.fat == false;
				if(check)
					retS += e("Note", this.note, false);

				check = this.hasDefaultShipTo == true;
				if(check)
					retS += T("DefaultShipTo", isDefaultShipTo ? "true" : "false");
			}
			return retS;
		}
		internal override string ToXml()                               //for qbxml generation
		{
			// Unlike h, this lets the 211 exceptions from xG propagate to the caller.
			string retS = "<" + this.GetXmlName() + ">" + this.xG() + "</" + this.GetXmlName() + ">";
			return retS;
		}
		/// <summary>
		/// Supports only the Name and DefaultShipTo config properties. A read returns the value; a
		/// write returns "". Any other name throws ComponentException 202.
		/// </summary>
		public string Hj(string value)
		{
			// A read of DefaultShipTo concatenates F() to "", which gives "True" or "False".
			// ParseAddress lower-cases before comparing, so "True" written back through
			// ParseAddress reads as true.
			ConfigLine request = new ConfigLine(value);
			string result;

			bool check = request.IsNamed("Name");
			if(check) {
				check = request.IsRead();
				if(check)
					result = this.O();
				else {
					this.M(request.GetValue());
					result = "";
				}
			} else {
				check = request.IsNamed("DefaultShipTo");
				if(check) {
					check = request.IsRead();
					if(check)
						result = "" + this.F();
					else {
						this.G(request.GetBool());
						result = "";
					}
				} else
					throw new ComponentException(202, "Unknown config property name.");
			}
			return result;
		}
	}
}
